/*
 * Holds the comparison result in the form used after download: documents to remove, new and
 * changed content to import, and documents to skip. Its public array fields can be reassigned
 * freely.
 */
using RentaZo.CoreStructures;
using System;
using System.Linq;

namespace RentaZo.Project.ContentSource {
    public class DocActions {
        public Guid[] RemovableDocs;
        public NewContentInfo[] NewContent;
        public ChangedContentInfo[] ChangedContent;
        public Guid[] SkippedDocs;

        public DocActions(Guid[] removableDocs, NewContentInfo[] newContent, ChangedContentInfo[] changedContent, Guid[] skippedDocs) {
            RemovableDocs = removableDocs;
            NewContent = newContent;
            ChangedContent = changedContent;
            SkippedDocs = skippedDocs;
        }

        /// <summary>
        /// Produces one tab-indented line per array, with items joined by semicolons, for logging.
        /// A null array makes the Select call throw.
        /// </summary>
        public override string ToString() {
            return String.Format("RemovableDocs: {0}\r\n\tNewContent: {1}\r\n\tChangedContent: {2}\r\n\tSkippedDocs: {3}", 
                String.Join(";", this.RemovableDocs.Select(d => d.ToString()).ToArray()),
                String.Join(";", this.NewContent.Select(d => d.ToString()).ToArray()),
                String.Join(";", this.ChangedContent.Select(d => d.ToString()).ToArray()),
                String.Join(";", this.SkippedDocs.Select(d => d.ToString()).ToArray())
            );
        }
    }
}
