using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The translation documents of a server project.
    /// </summary>
    [Serializable]
    public class ServerProjectTranslationDocInfoCollection2 : List<ServerProjectTranslationDocInfo2>
    {
        public ServerProjectTranslationDocInfoCollection2()
        {
        }

        /// <summary>A null source gives an empty collection.</summary>
        public ServerProjectTranslationDocInfoCollection2(IEnumerable<ServerProjectTranslationDocInfo2> docInfos)
        {
            if (docInfos != null)
                AddRange(docInfos);
        }

        /// <summary>The document with this guid (null when the collection has none), as for local projects.</summary>
        public ServerProjectTranslationDocInfo2 this[Guid documentGuid] => this.FirstOrDefault(d => d.DocumentGuid == documentGuid);

        /// <summary>The guids of every document.</summary>
        public Guid[] GetDocGuids() => this.Select(d => d.DocumentGuid).ToArray();

        /// <summary>Whether the document names a parent (by birth id) that is in the collection: an embedded document.</summary>
        public bool IsEmbeddedDocument(ServerProjectTranslationDocInfo2 doc)
        {
            Guid parentBirthId = doc.DocumentInfo.StaticInfo.ParentDocumentBirthId;
            return parentBirthId != Guid.Empty && this.Any(p => p.DocumentInfo.StaticInfo.BirthId == parentBirthId);
        }

        /// <summary>The document whose birth id is the given document's parent birth id (null: none).</summary>
        public ServerProjectTranslationDocInfo2 GetParentDocument(ServerProjectTranslationDocInfo2 doc)
        {
            // A parent stands once per target language; a top-level document (no parent birth id) has none.
            Guid parentBirthId = doc.DocumentInfo.StaticInfo.ParentDocumentBirthId;
            return parentBirthId == Guid.Empty ? null : this.FirstOrDefault(p => p.DocumentInfo.StaticInfo.BirthId == parentBirthId);
        }

        /// <summary>Whether a document of the collection has the given document's birth id as its parent birth id.</summary>
        public bool HasChildDocuments(ServerProjectTranslationDocInfo2 doc) => GetChildDocuments(doc).Any();

        /// <summary>The documents (of every target language) whose parent birth id is the given document's birth id.</summary>
        public IEnumerable<ServerProjectTranslationDocInfo2> GetChildDocuments(ServerProjectTranslationDocInfo2 doc)
        {
            return this.Where(c => c.DocumentInfo.StaticInfo.ParentDocumentBirthId == doc.DocumentInfo.StaticInfo.BirthId);
        }

        /// <summary>The given documents, each followed by its child documents, every document once.</summary>
        public IEnumerable<ServerProjectTranslationDocInfo2> WithChildDocuments(IEnumerable<ServerProjectTranslationDocInfo2> docs)
        {
            var enumerated = new HashSet<Guid>();
            foreach (ServerProjectTranslationDocInfo2 d in docs)
            {
                if (enumerated.Add(d.DocumentGuid))
                    yield return d;
                foreach (ServerProjectTranslationDocInfo2 c in GetChildDocuments(d))
                {
                    if (enumerated.Add(c.DocumentGuid))
                        yield return c;
                }
            }
        }

        /// <summary>The deepest folder that holds every document's source (empty for no documents), as for local projects:
        /// a document inside a (not embedded) package counts as a file in the package's folder.</summary>
        public string GetLongestCommonSourcePath()
        {
            if (Count == 0)
                return string.Empty;
            return Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(this
                .Where(d => !string.IsNullOrEmpty(d.FullPath))
                .Select(d => Bridarix.Utils.IOHelper.GetDirectoryName(!d.DocumentInfo.IsInPackage || d.DocumentInfo.IsEmbedded ? d.FullPath : d.FullPath + @"\" + d.Name))
                .ToArray());
        }
    }
}
