using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;

namespace RentaZo.Translation.Versioning
{
    /// <summary>
    /// Describes a block of rows that differ between two versions; Length counts the old rows, so
    /// OldRows must not be null.
    /// </summary>
    public struct DocumentRowDiffRange
    {
        public uint RowIdxInOriginal;
        public int? RowIdxInFinalIfMoved;
        public TranslationRow[] OldRows;
        public TranslationRow[] NewRows;

        public uint Length => (uint)OldRows.Length;
    }

    /// <summary>
    /// provides serialize and deserialize functionality for version, snapshot and state files of a document.
    /// </summary>
    public class ExtendedDocumentInfo
    {
        /// <summary>
        /// StaticInfo of a document such as id, internalGuid, remotedocumentid.
        /// </summary>
        public DocumentStaticInfo StaticInfo;
        /// <summary>
        /// description if a document such as: Name, Description, Comment
        /// </summary>
        public DocumentDynamicInfo DynamicInfo;

        /// <summary>
        /// translation statistics of a document
        /// </summary>
        public SegmentCounts StatusCounts;

        /// <summary>
        /// Major version information of the associated document.
        /// Saves the version history of a document.
        /// </summary>
        public MajorVersionInfo DocVersion;

        /// <summary>
        /// Starts with an empty comment set so documents built from DocumentInfo never carry null
        /// comments.
        /// </summary>
        public DocumentComments Comments = new DocumentComments();

        /// <summary>
        /// Save a document in a file <c>fileName</c> in extended format.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="clientToServer">file from client</param>
        public void Save(string fileName, bool clientToServer)
        {
            // The serializer comes from the shared dependency container; GetService returns null
            // if none is registered, which fails at the Serialize call.
            var versionHistorySerializer = MSDependencyContainer.Instance.ServiceProvider.GetService<IVersionHistorySerializer>();

            // FileMode.Create truncates an existing file, so a failed serialization leaves a
            // partial or empty file behind.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                versionHistorySerializer.Serialize(this, stream, clientToServer);
            }
        }

        public ExtendedDocumentInfo(DocumentInfo docinfo, MajorVersionInfo docVersion)
        {
            this.StaticInfo = docinfo.StaticInfo;
            this.DynamicInfo = docinfo.DynamicInfo;
            this.StatusCounts = docinfo.SegmentStatistics;
            this.DocVersion = docVersion;
        }

        /// <summary>
        /// Deserialize a document from a file <c>fileName</c>.
        /// </summary>
        /// <param name="fileName">The file path from where the document is to be loaded</param>
        /// <param name="docGuid">The document guid </param>
        /// <param name="fromServer">data fromserver</param>
        public ExtendedDocumentInfo(string fileName, Guid docGuid, bool fromServer = false)
        {
            var serializer = MSDependencyContainer.Instance.ServiceProvider.GetService<IVersionHistorySerializer>();
            // FileShare.None keeps other handles from opening the file while it is being read.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // Every field, Comments included, is copied from the deserialized instance,
                // replacing the default empty comments.
                var extendedDocument = serializer.Deserialize(stream, docGuid, fromServer);
                StaticInfo = extendedDocument.StaticInfo;
                DynamicInfo = extendedDocument.DynamicInfo;
                StatusCounts = extendedDocument.StatusCounts;
                DocVersion = extendedDocument.DocVersion;
                Comments = extendedDocument.Comments;
            }
        }
    }
}
