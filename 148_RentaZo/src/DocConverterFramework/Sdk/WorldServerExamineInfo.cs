/*
 * Result of examining a WorldServer source: whether it is zipped, its split mode and its file
 * information. The fields are readonly, but the referenced list itself can still change.
 */
using RentaZo.DocConverters.WorldServer.Common;
using System.Collections.Generic;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class WorldServerExamineInfo
	{
		public readonly bool IsZipped;

		public readonly DocumentSplitMode SplitDocuments;

		public readonly List<WorldServerFileInformation> FileInformation;

		public WorldServerExamineInfo(bool isZipped, DocumentSplitMode splitDocuments, List<WorldServerFileInformation> fileInformation)
		{
			IsZipped = isZipped;
			SplitDocuments = splitDocuments;
			FileInformation = fileInformation;
		}
	}
}
