using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Server project listing result.
    /// 
    /// Contains information about which package workflow the calling logged in user can work with,
    /// and a list of server projects in the server's store, the calling user is assigned to.
    /// </summary>
    [Serializable()]
    public class ListServerProjectOfCallingUserForCheckoutResult
    {
        /// <summary>
        /// Gets the info about type of the package workflow the logged in user can work with.
        /// </summary>
        public readonly UserPackageWorkflowType CurrentUsersPackageWorklfowType;
        /// <summary>
        /// Gets the list of assigned server projects.
        /// </summary>
        public readonly ServerProjectInfoCollecion Projects;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListServerProjectOfCallingUserForCheckoutResult"/> class.
        /// </summary>
        /// <param name="currentUsersPackageWorklfowType">Gets the info about type of the package workflow the logged in user can work with.</param>
        /// <param name="projects">Contains the list of assigned server projects.</param>
        public ListServerProjectOfCallingUserForCheckoutResult(UserPackageWorkflowType currentUsersPackageWorklfowType, ServerProjectInfoCollecion projects)
        {
            // The workflow type and the project list are set once here; both fields are readonly,
            // so a changed listing needs a new instance.
            this.CurrentUsersPackageWorklfowType = currentUsersPackageWorklfowType;
            // The collection is stored as passed, with no null check or copy, so the caller's
            // instance is what gets serialized.
            this.Projects                        = projects;
        }
    }
}
