/*
 * Opens read-only document cores from the project's storage and keeps each one so they can be
 * enumerated later. Every OpenDocument overload ends in the DocumentInfo one. After Dispose, both
 * opening and enumerating throw ObjectDisposedException.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Translation;
using RentaZo.Translation.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LogicAndData
{
    public class TranslationDocCoreReadonlyScope : IDisposable, IEnumerable<ReadOnlyDocumentCore>
    {
        private readonly ProjectDocument projectDoc;
        private bool disposed;
        private List<ReadOnlyDocumentCore> openDocs = new List<ReadOnlyDocumentCore>();

        public TranslationDocCoreReadonlyScope(ProjectDocument projectDoc)
        {
            this.projectDoc = projectDoc;
        }

        public ReadOnlyDocumentCore OpenDocument(ProjectTranslationDocumentInfo docInfo)
        {
            return OpenDocument(docInfo.DocumentInfo);
        }

        public ReadOnlyDocumentCore OpenDocument(Guid documentGuid)
        {
            // The GUID may name either a translation document or a view. The info found for it
            // goes through the same DocumentInfo path.
            return OpenDocument(projectDoc.GetTranslationDocumentOrViewInfo(documentGuid));
        }

        public ReadOnlyDocumentCore OpenDocument(DocumentInfo docInfo)
        {
            if (disposed) throw new ObjectDisposedException("This instance has already been disposed.");

            // For a view, each member GUID is resolved to its DocumentInfo through
            // projectDoc.TranslationInfos; an ordinary document passes null instead.
            ViewMemberDocumentContainer viewMembers = docInfo.IsView ? //if this is a virtual document generate the member data
                new ViewMemberDocumentContainer(docInfo.ViewInfo.MemberDocuments.Select(g => projectDoc.TranslationInfos[g].DocumentInfo).ToArray()) : //and KEEP the original DocumentInfo.ViewInfo!
                null;

            // All four storage loads receive the same docInfo and viewMembers, and each open gets
            // a new MajorVersionInfo.
            var docCore = projectDoc.StorageService.LoadDocument(docInfo, viewMembers).AsReadOnly(
                projectDoc.ProjectDirectory,
                projectDoc.StorageService.LoadTagDefinition(docInfo, viewMembers).GetSingle(),
                projectDoc.StorageService.LoadExternalPreviewInfo(docInfo, viewMembers).GetSingle(),
                new MajorVersionInfo(),
                projectDoc.StorageService.LoadDocumentLQAModel(docInfo, viewMembers)
                );
            // Earlier opens are not checked, so opening the same document twice loads it twice and
            // lists it twice.
            openDocs.Add(docCore);

            return docCore;
        }

        public void Dispose()
        {
            if (disposed) return;

            disposed = true;
        }

        public IEnumerator<ReadOnlyDocumentCore> GetEnumerator()
        {
            // Because this is an iterator, the disposed check runs on the first MoveNext, not when
            // GetEnumerator is called.
            if (disposed) throw new ObjectDisposedException("This instance has already been disposed.");

            foreach (var doc in openDocs)
                yield return doc;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
