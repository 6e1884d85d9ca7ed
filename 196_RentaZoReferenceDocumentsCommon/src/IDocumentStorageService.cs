/*
 * Storage of one reference document: creating, reading and updating its rows, its preview and tag
 * data, and an edit session. BeginEditMode takes the document's last-modified time in UTC and
 * returns a bool; ExtendEditSession, EndEditMode and the OnEditSessionTimeout event belong to that
 * same session.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface IDocumentStorageService : IDisposable
	{
		bool IsLocalDocument { get; }
		bool StorageDocumentExists { get; }
		void CreateDocument(DocumentRow[] rows);
		DocumentRow[] RetrieveDocument();
		string GetPreviewFolder();
		TagDefinition TagDefinition { get; }
		ExternalPreviewInfo ExternalPreviewInfo { get; }
		uint GetContextHash(Segment segment);
		bool IsEditableForMe { get; }
		void UpdateDocumentInfo(List<string> keywords, string description);
		void SetAlignmentDocFinished(bool value);
		bool BeginEditMode(DateTime docLastModifiedUTC);
		void EndEditMode();
		DateTime EditModeStartTime { get; }
		RowTagBase SharpUpdateRow(DocumentRow row, String contextID, Segment precedingSrc, Segment followingSrc, Segment precedingTrg, Segment followingTrg);
        RowTagBase[][] ReplaceRows(StorageDiffRange[] diffs);
		event EditSessionTimeoutDelegate OnEditSessionTimeout;
        void ExtendEditSession();
    }
}
