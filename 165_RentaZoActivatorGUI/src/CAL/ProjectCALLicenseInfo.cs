using System;

namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// The server project a project licence (CAL) was taken for.
    /// </summary>
    public class ProjectCALLicenseInfo
    {
        public ProjectCALLicenseInfo(string serverUrl, Guid projectGuid, string projectName)
        {
            ServerUrl = serverUrl;
            ProjectGuid = projectGuid;
            ProjectName = projectName;
        }

        public string ServerUrl { get; }

        public Guid ProjectGuid { get; }

        public string ProjectName { get; }
    }
}
