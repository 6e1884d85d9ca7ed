/*
 * Extension methods that read, modify and store the telemetry aspect kept in an import task's
 * options.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework;

public static class DocumentImportTelemetryAspectHelper
{
	/// <summary>
	/// A default aspect is used when none is stored, and writing it back makes the update stick
	/// either way.
	/// </summary>
	public static void UpdateDocumentImportTelemetryAspect(this ImportTask importTask, Action<DocumentImportTelemetryAspect> updateFunc)
	{
		DocumentImportTelemetryAspect documentImportTelemetryAspect = importTask.GetDocumentImportTelemetryAspect();
		updateFunc(documentImportTelemetryAspect);
		importTask.ImportOptions.SetAspect((object)documentImportTelemetryAspect);
	}

	public static DocumentImportTelemetryAspect GetDocumentImportTelemetryAspect(this ImportTask importTask)
	{
		return importTask.ImportOptions.GetAspect<DocumentImportTelemetryAspect>() ?? new DocumentImportTelemetryAspect();
	}

	public static void UpdateTelemetryDataFromEmbeddingTask(this ImportTask embeddedTask, ImportTask embeddingTask)
	{
		// Only the local-project flag is copied from the embedding task.
		embeddedTask.IsLocalProjectTranslationDocImport = embeddingTask.IsLocalProjectTranslationDocImport;
	}
}
