using RentaZo.ApplicationFramework;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// The environment a monolingual review document opens in: its session, the project's review corpus,
    /// the project folder and the host's services.
    /// </summary>
    public class MRDocumentEnvironment : DocumentEnvironmentBase
    {
        public MRSessionInfo SessionInfo { get; }
        public ProjectMRCorpusManager MRCorpusManager { get; }
        public string ProjectDirectory { get; }
        public IMRAppService AppServices { get; }

        public MRDocumentEnvironment(MRSessionInfo sessionInfo, ProjectMRCorpusManager mrCorpusManager, string projectDirectory, IMRAppService appServices)
        {
            SessionInfo = sessionInfo;
            MRCorpusManager = mrCorpusManager;
            ProjectDirectory = projectDirectory;
            AppServices = appServices;
        }
    }
}
