/*
 * Bundles the context a translation document is opened with: its document info, project, project
 * directory, view member container and five lookup providers (corpus, TM, TB, match-patch and
 * Muse). Everything is supplied once through the constructor, and only the Muse provider has a
 * public setter, so it alone can be swapped later.
 */
using RentaZo.ApplicationFramework;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
    public class TranslationDocumentEnvironment : DocumentEnvironmentBase
    {
        // If anything is added here which is only valid for new-style projects, and which
        // should be available in old ones, then they should be left/set to null when an old
        // project is opened.

        // Document info
        public DocumentInfo DocumentInfo { get; private set; }

        public IProjectContext Project { get; private set; }

        public ICorpusLookupProvider CorpusLookupProvider { get; private set; }

        public ITMLookupProvider TMLookupProvider { get; private set; }

        public ITBLookupProvider TBLookupProvider { get; private set; }

        public IMatchPatchLookupProvider MatchPatchLookupProvider { get; private set; }

        /// <summary>
        /// Unlike the other providers this one can be replaced after construction, so a value read
        /// earlier may no longer be the current provider.
        /// </summary>
        public IMuseLookupProvider MuseLookupProvider { get; set; }

        public string ProjectDirectory { get; private set; }

        public ViewMemberDocumentContainer ViewsMemberDocuments { get; private set; }

        /// <summary>
        /// Stores each argument as given with no null checks, so any property may be null
        /// afterwards.
        /// </summary>
        public TranslationDocumentEnvironment(DocumentInfo documentInfo, IProjectContext project, ICorpusLookupProvider corpusLookupProvider, ITMLookupProvider tmLookupProvider, ITBLookupProvider tbLookupProvider, IMatchPatchLookupProvider matchPatchLookupProvider, IMuseLookupProvider museLookupProvider, string projectDirectory, ViewMemberDocumentContainer viewsMemberDocuments)
        {
            this.DocumentInfo = documentInfo;
            this.Project = project;
            this.CorpusLookupProvider = corpusLookupProvider;
            this.TMLookupProvider = tmLookupProvider;
            this.TBLookupProvider = tbLookupProvider;
            this.MatchPatchLookupProvider = matchPatchLookupProvider;
            this.MuseLookupProvider = museLookupProvider;
            this.ProjectDirectory = projectDirectory;
            this.ViewsMemberDocuments = viewsMemberDocuments;
        }
    }

}
