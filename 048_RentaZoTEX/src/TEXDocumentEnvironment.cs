namespace RentaZo.TEX
{
using RentaZo.ApplicationFramework;

/// <summary>The environment a term extraction document opens in: the project folder, the session (null
/// for a new one) and the host's services (written from its callers, TermExtractionController and
/// TEXControl).</summary>
public class TEXDocumentEnvironment : DocumentEnvironmentBase
{
    public TEXDocumentEnvironment(string projectDirectory, TEXSessionInfo sessionInfo, ITEXAppService appServices)
    {
        ProjectDirectory = projectDirectory;
        SessionInfo = sessionInfo;
        AppServices = appServices;
    }

    public string ProjectDirectory { get; }

    public TEXSessionInfo SessionInfo { get; }

    public ITEXAppService AppServices { get; }
}
}
