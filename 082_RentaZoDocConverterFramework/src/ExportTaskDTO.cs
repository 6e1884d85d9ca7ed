/*
 * Holds an export task's state in a JSON-serializable shape. The tag definition is skipped by the
 * serializer and carried as compact-saved bytes instead.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Newtonsoft.Json;

namespace RentaZo.DocConverterFramework;

public class ExportTaskDTO
{
	public ExportTask.ExportStatus Status { get; set; }

	public Exception ExportError { get; set; }

	[JsonIgnore]
	public TagDefinition TagDefinition;

	public byte[] TagDefinitionBytes;

	public ReadOnlyRowCollection RowsCopy { get; set; }

	public string FilterName { get; set; }

	public string TargetPath { get; set; }

	public string SkeletonDir { get; set; }

	public DocumentExportInfo DocumentExportInfo { get; set; }

	public ExportTask.SourceExportModes SourceExportMode { get; set; }

	public ExportUnfinishedDocumentOptions UnfinishedDocumentOptions { get; set; }

	/// <summary>
	/// Needs TagDefinition to be set beforehand, since its CompactSave is called directly.
	/// TagDefinitionBytes receives a copy of the written buffer.
	/// </summary>
	public void SetNonMappedFields(ReadOnlyRowCollection rows)
	{
		RowsCopy = rows;
		Bridarix.Utils.Serialization.ByteBuffer byteBuffer = new Bridarix.Utils.Serialization.ByteBuffer(84975);
		TagDefinition.CompactSave(byteBuffer);
		TagDefinitionBytes = byteBuffer.GetRawBufferCopy();
	}
}
