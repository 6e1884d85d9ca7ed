/*
 * Holds the outcome of importing one source path: its status, any exception, and a map from
 * strings to target-language GUIDs.
 */
using System;
using System.Collections.Generic;
using static RentaZo.DocConverterFramework.Sdk.ImportTask;

namespace RentaZo.Project.TranslationDocImportExport
{
	public class ImportResult
	{
		public string SourcePath;
		public ImportStatus ImportStatus;
		public Exception ImportException;
		public Dictionary<string, Guid> TargetLangGuidMapping = new Dictionary<string, Guid>();

		public ImportResult()
		{
		}
	}
}
