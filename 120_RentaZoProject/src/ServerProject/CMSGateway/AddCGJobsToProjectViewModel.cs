using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// The jobs of one CMS Gateway connection that can be added to a server project, limited to the project's languages
    /// (written from its caller, ImportContentFromCGClientJob; no part holds it).
    /// </summary>
    public class AddCGJobsToProjectViewModel : ViewModelBase
    {
        public AddCGJobsToProjectViewModel(string serverUrl, ServerProjectInfo projectInfo, CGConnectionInfo connectionInfo)
        {
            Summary = ConnectionInfoHelper.CreateInlinesCollectionForConnectionInfo(
                connectionInfo.Name,
                connectionInfo.Connector == null ? string.Empty : connectionInfo.Connector.Name,
                connectionInfo.ClientName,
                connectionInfo.ClientClientId,
                Language.GetLongName(projectInfo.SourceLangCode),
                string.Join(", ", (projectInfo.TargetLangCodes ?? new string[0]).Select(code => Language.GetLongName(code)))).ToList();
            Jobs = new CGJobListWithFiltersViewModel(serverUrl, new LanguageFilter(projectInfo.SourceLangCode, projectInfo.TargetLangCodes));
            Jobs.RefreshJobs(connectionInfo.Id, null);
        }

        /// <summary>
        /// The connection and the project's languages, as runs for a text block.
        /// </summary>
        public List<Inline> Summary { get; }

        public CGJobListWithFiltersViewModel Jobs { get; }
    }
}
