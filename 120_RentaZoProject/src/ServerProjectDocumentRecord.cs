using System;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// (In no part; written from its callers: the server project's export controller base and both ServerProjectDocOperations,
	/// whose older code made the record by TranslationDocInfo.CreateNew and set its name, paths and counts.) The client-side
	/// record of a server project's document, built from the current document info's parts: the document's guid, target
	/// language and original path (DocumentStaticInfo), its name (DocumentDynamicInfo), its row count (SegmentCounts) and a new
	/// WorkflowInfo; the export path is the server's. The source language is the project's (the record holds none).
	/// </summary>
	internal static class ServerProjectDocumentRecord
	{
		public static ProjectTranslationDocumentInfo Create(Guid documentGuid, ServerProjectTranslationDocInfo serverDocInfo, int segmentCount)
		{
			RentaZo.CoreStructures.SegmentCounts segmentCounts = new RentaZo.CoreStructures.SegmentCounts();
			segmentCounts.SegmentsAll = segmentCount;
			ProjectTranslationDocumentInfo info = new ProjectTranslationDocumentInfo(new RentaZo.CoreStructures.DocumentInfo(
				new RentaZo.CoreStructures.DocumentStaticInfo(documentGuid, serverDocInfo.TargetLangCode, 0, null,
					Guid.NewGuid(), Guid.NewGuid(), serverDocInfo.OriginalPath, null, false, Guid.NewGuid(), Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
				new RentaZo.CoreStructures.DocumentDynamicInfo(serverDocInfo.Name), segmentCounts, null, null, null), new WorkflowInfo());
			info.ExportPath = serverDocInfo.ExportPath;
			return info;
		}
	}
}
