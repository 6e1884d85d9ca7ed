/*
 * Plain project descriptor with settable properties, built either empty or from a
 * ServerProjectInfo.
 */
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    public class ProjectData
    {
        /// <summary>
        /// Leaves every property null, and ID at Guid.Empty, for callers that fill the properties
        /// afterwards.
        /// </summary>
        public ProjectData()
        {
        }

        /// <summary>
        /// Copies eight values from serverProjectInfo, with Name going to ProjectName and Guid
        /// going to ID; a null argument throws NullReferenceException.
        /// </summary>
        public ProjectData(ServerProjectInfo serverProjectInfo)
        {
            ProjectName = serverProjectInfo.Name;
            ID = serverProjectInfo.Guid;
            ClientID = serverProjectInfo.ClientID;
            ProjectID = serverProjectInfo.ProjectID;
            Subject = serverProjectInfo.Subject;
            Domain = serverProjectInfo.Domain;
            SourceLangCode = serverProjectInfo.SourceLangCode;
            TargetLangCodes = serverProjectInfo.TargetLangCodes;
        }

        public string ProjectName { get; set; }
        public System.Guid ID { get; set; }
        public string ClientID { get; set; }
        public string ProjectID { get; set; }
        public string Domain { get; set; }
        public string Subject { get; set; }
        public string SourceLangCode { get; set; }
        public string[] TargetLangCodes { get; set; }
    }
}
