/*
 * Converts a read-only translation document into a new bilingual reference document with a fresh
 * ID. The name and target language come from the document info, and the source language and
 * keywords come from the caller. Each row becomes a BiLingRowData carrying source, target and a
 * tag. The tag holds the row ID, non-inline comments, context ID, structural tag labels, leading
 * and trailing whitespace, modification time, confirmation status and user name.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Translation;

namespace RentaZo.Project
{
    public static class AddTranslationDocToLiveDocsHelper
    {
        /// <summary>
        /// The keywords list is stored on the result by reference assignment. Rows are emitted in
        /// index order from 0 to doc.Rows.Count - 1.
        /// </summary>
        public static BiLingDocumentCore CreateBilingDocument(ReadOnlyDocumentCore doc, string sourceLangCode, List<string> keywords, string defaultUserName)
        {
            DocumentInfo dInfo = doc.DocumentInfo;
            RefDocInfo refDocInfo = new RefDocInfo();
            refDocInfo.ID = Guid.NewGuid();
            refDocInfo.Name = dInfo.Name;
            refDocInfo.SourceLangCode = sourceLangCode;
            refDocInfo.TargetLangCode = dInfo.TargetLangCode;
            refDocInfo.DocType = RefDocType.Bilingual;
            refDocInfo.KeyWords = keywords;
            bool isView = dInfo.IsView;
            // For a view, the extension field holds the fixed text ".View document.". Otherwise
            // Path.GetExtension of SourceFilePath is used: "a.docx" gives ".docx", and a path
            // without an extension gives an empty string.
            if (!isView)
                refDocInfo.OriginalExtension = System.IO.Path.GetExtension(dInfo.SourceFilePath);
            else
                refDocInfo.OriginalExtension = ".View document.";
            // This is read once before the loop, so every row whose own last-modified stamp is the
            // minimum value gets this same UTC time.
            DateTime defaultModificationTime = DateTime.UtcNow;
            List<BiLingRowData> rows = new List<BiLingRowData>();
            int rowCount = doc.Rows.Count;
            for (int rowIdx = 0; rowIdx < rowCount; ++rowIdx)
            {
                TranslationRow tr = doc[rowIdx];
                DateTime rowLastModDTZ = defaultModificationTime;
                if (!tr.Decoration.LastModified.IsMinTimeStamp)
                    rowLastModDTZ = tr.Decoration.LastModified.AsUtcDateTime();

                BiLingRowStatusValues rowState = BiLingRowStatusValues.NotConfirmed;
                // Only translation states 3000 and 3200 give Confirmed. The value 5000 and every
                // other value leave the row NotConfirmed.
                if (tr.Decoration.TranslationState == 3000 || tr.Decoration.TranslationState == 3200)
                {
                    rowState = BiLingRowStatusValues.Confirmed;
                }
                else if (tr.Decoration.TranslationState == 5000)
                {
                    rowState = BiLingRowStatusValues.NotConfirmed;
                }
                // A row whose translator commit user name is null or empty is credited to
                // defaultUserName.
                string userName = tr.Decoration.GetTranslatorCommitUserName();
                if (String.IsNullOrEmpty(userName))
                    userName = defaultUserName;
                // The constructor receives NotConfirmed as status, but the object initializer runs
                // afterwards and sets Status to rowState and UserName to the resolved name.
                BiLingRowTag bt = new BiLingRowTag(tr.Meta.RowID, tr.Decoration.AllNotInlineCommentsAsString(false), tr.Meta.ContextId, rowLastModDTZ, null, BiLingRowStatusValues.NotConfirmed, tr.Meta.FirstStructuralTagLabel, tr.Meta.LastStructuralTagLabel, tr.Meta.StartingWhitespaces, tr.Meta.EndingWhitespaces) { Status = rowState, UserName = userName };
                rows.Add(new BiLingRowData(tr.Source, tr.Target, bt));
            }
            return new BiLingDocumentCore(refDocInfo, rows);
        }
    }
}
