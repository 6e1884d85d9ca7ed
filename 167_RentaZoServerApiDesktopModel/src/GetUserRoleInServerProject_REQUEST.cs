/*
 * Names a server project and a user by Guid to ask for the user's role in that project. Both
 * values are init-only and default to Guid.Empty through the parameterless constructor.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Retrieve the role of a user in the server project by assignment
        /// </summary>
        public record GetUserRoleInServerProject_REQUEST {
            
            public System.Guid serverProjectGuid { get; init; }
            
            public System.Guid userId { get; init; }
            
            public GetUserRoleInServerProject_REQUEST(System.Guid serverProjectGuid, System.Guid userId) {
                this.serverProjectGuid = serverProjectGuid;
                this.userId = userId;
            }
            
            public GetUserRoleInServerProject_REQUEST() : this(System.Guid.Empty, System.Guid.Empty) {
            }
            
            /// <summary>
            /// Yields serverProjectGuid then userId, the constructor's order, so var (project,
            /// user) = request; mirrors new GetUserRoleInServerProject_REQUEST(project, user).
            /// </summary>
            public void Deconstruct(out System.Guid serverProjectGuid, out System.Guid userId) {
                serverProjectGuid = this.serverProjectGuid;
                userId = this.userId;
            }
        }
    }
}
