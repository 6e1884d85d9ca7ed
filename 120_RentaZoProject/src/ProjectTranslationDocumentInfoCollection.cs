using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Translation;

namespace RentaZo.Project
{
	/// <summary>
	/// Linear-scan lookups over an observable list of project documents; every lookup walks the
	/// whole collection, and the by-id lookups return null rather than throwing when nothing
	/// matches.
	/// </summary>
	public class ProjectTranslationDocumentInfoCollection : ObservableCollection<ProjectTranslationDocumentInfo>
	{

		public ProjectTranslationDocumentInfo this[Guid id]
		{
			get { return GetTrDocInfoByGuid(id); }
		}

		public ProjectTranslationDocumentInfo this[string lang, Guid id]
		{
			get { return GetTrDocInfoByLangAndLangGroupGuid(lang, id); }
		}

		/// <summary>
		/// Keeps input order and yields a null entry for each guid not found, so the array length
		/// always equals the number of guids given.
		/// </summary>
		public ProjectTranslationDocumentInfo[] this[IEnumerable<Guid> docGuids]
		{
			get
			{
				return docGuids.Select(g => this[g]).ToArray();
			}
		}

		public ProjectTranslationDocumentInfo GetTrDocInfoByGuid(Guid id)
		{
			foreach (ProjectTranslationDocumentInfo ptdi in this)
			{
				if (ptdi.DocumentGuid == id)
					return ptdi;
			}
			return null;
		}

		public ProjectTranslationDocumentInfo GetTrDocInfoByLangAndLangGroupGuid(string lang, Guid id)
		{
			foreach (ProjectTranslationDocumentInfo ptdi in this)
			{
				// Matches on target language plus the language-independent group id, so one group
				// id picks out the copy of a document for a single target language.
				if ((ptdi.TargetLangCode == lang) && (ptdi.DocumentInfo.StaticInfo.LangIndependentGroupId == id))
					return ptdi;
			}
			return null;
		}

		/// <summary>
		/// Gets the number of translation infos (documents) in the current project.
		/// </summary>
		public int GetTranslationInfoCountForLang(Language lang)
		{
			// A null language counts every document, not zero.
			return GetTranslationInfoCountForLang(lang == null ? null : lang.LangCode);
		}

		/// <summary>
		/// Gets the number of translation infos (documents) in the current project.
		/// </summary>
		/// <param name="langCode">If not null, collects only infos for this language. 
		/// Otherwise collects all</param>
		/// <returns></returns>
		public int GetTranslationInfoCountForLang(string langCode)
		{
			int result = 0;
			foreach (ProjectTranslationDocumentInfo info in this)
			{
				// Language codes are compared with case-sensitive string equality.
				if (langCode == null || info.TargetLangCode.Equals(langCode))
					result++;
			}

			return result;
		}

		public bool Contains(Guid guid, out string name, out string langCode)
		{
			name = null;
			langCode = null;

			foreach (ProjectTranslationDocumentInfo ptdi in this)
			{
				if (ptdi.DocumentGuid.Equals(guid))
				{
					name = ptdi.Name;
					langCode = ptdi.TargetLangCode;
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Gets the translation info in this collection with the specified language.
        /// </summary>
        /// <param name="langCode"></param>
        /// <returns></returns>
        public IEnumerable<ProjectTranslationDocumentInfo> FilterForTargetLang(string langCode)
        {
            // Unlike the counting overload, null or empty is rejected here; the check runs only
            // when enumeration starts, because this is an iterator.
            if (string.IsNullOrEmpty(langCode))
                throw new ArgumentNullException("langCode");

            foreach (ProjectTranslationDocumentInfo info in this)
            {
                if (info.TargetLangCode == langCode)
                    yield return info;
            }
        }

        /// <summary>
        /// Regardless of the document guid, checks if this collection holds a document with
        /// the BirthId of the parent of the given document.
        /// This is more like checking if the document looks like an embedded child, rather than if it is an embedded child.
        /// </summary>
        /// <param name="ptdi"></param>
        /// <returns></returns>
        public bool IsEmbeddedDocument(ProjectTranslationDocumentInfo ptdi)
        {
            var parentDocBirthId = ptdi.DocumentInfo.StaticInfo.ParentDocumentBirthId;
            // A child whose ParentDocumentBirthId is Guid.Empty is never treated as embedded, even
            // if some document has an empty BirthId.
            return !parentDocBirthId.Equals(Guid.Empty)
                && this.Any(possibleParent => possibleParent.DocumentInfo.StaticInfo.BirthId == ptdi.DocumentInfo.StaticInfo.ParentDocumentBirthId);
        }


        /// <summary>
        /// Regardless of the document guid, returns the document in this collection
        /// with the BirthId of the ParentDocumentBirthId of the given document.
        /// This is more like checking if the document *has* a parent, rather than if it *is* an embedded child
        /// or if it literally has a particular document as a parent.
        /// </summary>
        /// <param name="ptdi"></param>
        /// <returns></returns>
        public ProjectTranslationDocumentInfo GetParentDocument(ProjectTranslationDocumentInfo ptdi)
        {
            // If two documents share the parent's BirthId, for example the same parent added once
            // per target language, the first one is returned; there is no Guid.Empty guard here,
            // unlike IsEmbeddedDocument.
            return this.FirstOrDefault(possibleParent => possibleParent.DocumentInfo.StaticInfo.BirthId == ptdi.DocumentInfo.StaticInfo.ParentDocumentBirthId);
        }

        /// <summary>
        /// Regardless of the document guid, returns whether a document exists in this collection
        /// that has the BirthId of the given document, as its ParentDocumentBirthId.
        /// This is more like checking if a document has a contained embedded child, rather than if a document is an embedded child,
        /// or if it literally has a particular document as a parent.
        /// </summary>
        /// <param name="ptdi"></param>
        /// <returns></returns>
        public bool HasChildDocuments(ProjectTranslationDocumentInfo ptdi)
        {
            // Children of every target language count, since only BirthId links are compared.
            return this.Any(possibleChild => possibleChild.DocumentInfo.StaticInfo.ParentDocumentBirthId == ptdi.DocumentInfo.StaticInfo.BirthId);
        }

        /// <summary>
        /// Regardless of the document guid, returns the documents in this collection
        /// that have the BirthId of the given document as their ParentDocumentBirthId.
        /// </summary>
        /// <param name="ptdi"></param>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<ProjectTranslationDocumentInfo> GetChildDocuments(ProjectTranslationDocumentInfo ptdi)
        {
            return this.Where(possibleChild => possibleChild.DocumentInfo.StaticInfo.ParentDocumentBirthId == ptdi.DocumentInfo.StaticInfo.BirthId);
        }



        /// <summary>
        /// Enumerates the given docs and their direct child docs ONCE each, every doc followed by its children.
        /// </summary>
        /// <param name="docs">The documents whose children are added.</param>
        /// <returns></returns>
        public IEnumerable<ProjectTranslationDocumentInfo> WithChildDocuments(IEnumerable<ProjectTranslationDocumentInfo> docs)
        {
            // Deduplicates by DocumentGuid across both parents and children, so a child listed in
            // docs after its parent is yielded only once, in the position after its parent.
            var documentsEnumerated = new HashSet<Guid>();
            foreach (ProjectTranslationDocumentInfo d in docs)
            {
                if (documentsEnumerated.Add(d.DocumentGuid))
                    yield return d;

                // Children are still walked when the parent itself was already yielded, so each
                // parent's children are included.
                var childDocs = GetChildDocuments(d);
                foreach (var c in childDocs)
                {
                    if (documentsEnumerated.Add(c.DocumentGuid))
                        yield return c;
                }
            }
        }


        public string GetLongestCommonSourcePath()
        {
            // Returns an empty string for an empty collection; documents with no FullPath are
            // skipped.
            if (!this.Any())
                return string.Empty;

            string[] paths = this
                .Where(t => !string.IsNullOrEmpty(t.FullPath))
                .Select(t => IOHelper.GetDirectoryName(getFullSourcePath(t)))
                .ToArray();

            return Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(paths);
        }

        private string getFullSourcePath(ProjectTranslationDocumentInfo ptdi)
        {
            // For a document inside a package that is not embedded, FullPath names the package, so
            // the document name is appended before the directory is taken; e.g. FullPath
            // "C:\p\a.pkg" and Name "x.docx" give directory "C:\p\a.pkg".
            if (!ptdi.DocumentInfo.IsInPackage || ptdi.DocumentInfo.IsEmbedded)
                return ptdi.FullPath;
            else
                return ptdi.FullPath + @"\" + ptdi.Name;
        }


	}
}
