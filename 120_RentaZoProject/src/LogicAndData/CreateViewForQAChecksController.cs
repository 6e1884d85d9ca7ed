/*
 * Turns QA results, grouped by language code, into one virtual view document per language and adds
 * the views to the project. Within each language, rows are sorted and each row becomes a RowOrigin
 * that points into a list of the distinct source documents. Segment counts and a dated name are
 * attached to each view. When a project document is given, each view is added to it and its
 * translation lists are rebuilt.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.MonolingualReview;

namespace RentaZo.Project.LogicAndData
{
    public class CreateViewForQAChecksController
    {
        internal static void Execute(Dictionary<string, List<QARunController.ErronousRowReference>> rowsWithErrorsAndWarnings, ProjectDocument projectDoc)
        {
            List<ProjectTranslationDocumentInfo> views = new List<ProjectTranslationDocumentInfo>();
            // With more than one language, each view name also carries the language's long name.
            bool multiLangCheck = rowsWithErrorsAndWarnings.Keys.Count > 1;
            foreach (string langcode in rowsWithErrorsAndWarnings.Keys)
            {
                List<Guid> documents = new List<Guid>();
                List<RowOrigin> newOrigins = new List<RowOrigin>();
                List<QARunController.ErronousRowReference> rowsWithErrorsAndWarningsInThisLanguage = rowsWithErrorsAndWarnings[langcode];
                // Sorts the caller's list in place, in descending order of source plain text
                // because r2 is compared with r1. The counting loop below therefore walks the same
                // sorted list.
                rowsWithErrorsAndWarningsInThisLanguage.Sort(delegate (QARunController.ErronousRowReference r1, QARunController.ErronousRowReference r2)
                {
                    return r2.Row.Source.FinalView.PlainText.CompareTo(r1.Row.Source.FinalView.PlainText);
                });
                foreach (QARunController.ErronousRowReference refRow in rowsWithErrorsAndWarningsInThisLanguage)
                {
                    // The document index is the document's position in first-seen order. For
                    // example, rows from documents A, B, A get indices 0, 1, 0. The index is cast
                    // to short for RowOrigin.
                    int docListIndex;
                    if (!documents.Contains(refRow.DocumentID))
                    {
                        documents.Add(refRow.DocumentID);
                        docListIndex = documents.Count - 1;
                    }
                    else
                    {
                        docListIndex = documents.IndexOf(refRow.DocumentID);
                    }
                    newOrigins.Add(new RowOrigin((short)docListIndex, refRow.RowIndex));
                }
                SegmentCounts counts = new SegmentCounts();
                foreach (QARunController.ErronousRowReference refRow in rowsWithErrorsAndWarnings[langcode])
                {
                    counts.AddRowInfo(refRow.Row);
                }
                string viewName;
                if (!multiLangCheck)
                {
                    viewName = string.Format(RentaZoResourceManager.Instance.GetQAString("QA.ConsistencyView.Name"), DateTime.Now);
                }
                else
                {
                    viewName = string.Format(RentaZoResourceManager.Instance.GetQAString("QA.ConsistencyView.Multilang.Name"), Language.GetLongName(langcode), DateTime.Now);
                }
                // The view references the distinct document list and the per-row origins. Its new
                // document info gets fresh GUIDs, a dated name, and NoSplitJoin set.
                ViewSource viewSource = new ViewSource(documents, newOrigins, false);
                DocumentInfo newVirtDoc = new DocumentInfo(new DocumentStaticInfo(Guid.NewGuid(), langcode, viewSource, Guid.NewGuid()), new DocumentDynamicInfo(viewName) { NoSplitJoin = true },
                    counts, new DocumentComments(), null, CoreStructures.DocumentAnalyzedSize.CreateNotAvailable());
                ProjectTranslationDocumentInfo newInfo = new ProjectTranslationDocumentInfo(newVirtDoc, new WorkflowInfo());
                views.Add(newInfo);
            }

            // With a null project document the views are built but not added anywhere.
            if (projectDoc != null)
            {
                foreach (ProjectTranslationDocumentInfo info in views)
                {
                    projectDoc.AddView(info);
                }
                projectDoc.DocumentControl.ReInitTranslationLists();
            }
        }
    }
}
