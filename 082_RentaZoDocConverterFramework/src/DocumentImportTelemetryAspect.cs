using System;

namespace RentaZo.DocConverterFramework;

/// <summary>
/// Telemetry details recorded for one document import; ImportSource starts as "unknown" until a
/// caller sets it.
/// </summary>
public class DocumentImportTelemetryAspect
{
	public Guid ProjectGuid { get; set; }

	public string ImportSource { get; set; } = "unknown";

	public string DefaultFilterName { get; set; }

	public string FileExtensionOverride { get; set; }

	public string ServerUrl { get; set; }

	public bool IsInternalTask { get; set; }

	// 120's TransPDFDocumentImportJob marks the bilingual files of a translated PDF.
	public bool FromPdfTransPDFImport { get; set; }
}
