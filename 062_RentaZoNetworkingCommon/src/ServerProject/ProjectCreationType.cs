namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// How a project came to be created; values are fixed numbers so stored and sent data keep
    /// their meaning.
    /// </summary>
    public enum ProjectCreationType
    {
        /// <summary>
        /// Default of the creationType parameters in IServerProjectManager.
        /// </summary>
        FromScratch = 0,
        PublishProject = 1,
        HandoffPackage = 2,
        SdlPackage = 3,
        TransitPackage = 4,
        WorldserverPackage = 5,
        ProjectTemplate = 6,
        CloneProject = 7,
        ProjectTemplateTranslateWithRentaZo = 8,
    }
}
