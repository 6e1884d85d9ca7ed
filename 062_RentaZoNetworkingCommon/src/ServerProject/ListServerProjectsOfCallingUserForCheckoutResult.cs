using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The server projects the calling user is assigned to, in checkout form, with the package
    /// workflow that user may work with.
    /// </summary>
    [Serializable]
    public class ListServerProjectsOfCallingUserForCheckoutResult
    {
        private UserPackageWorkflowType currentUsersPackageWorkflowType;
        private List<ServerProjectInfoForCheckout> projects;

        public ListServerProjectsOfCallingUserForCheckoutResult() { }

        public ListServerProjectsOfCallingUserForCheckoutResult(UserPackageWorkflowType currentUsersPackageWorkflowType, List<ServerProjectInfoForCheckout> projects)
        {
            this.currentUsersPackageWorkflowType = currentUsersPackageWorkflowType;
            this.projects = projects;
        }

        public UserPackageWorkflowType CurrentUsersPackageWorkflowType => currentUsersPackageWorkflowType;
        public List<ServerProjectInfoForCheckout> Projects => projects;
    }
}
