/*
 * Sends a server project Guid together with an array of DocumentRoleId values to ask for
 * assignments in progress. The constructor, the init-only properties and Deconstruct all keep the
 * same order: project first, array second.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Retrieve assignments in progress for translators and / or reviewers
        /// </summary>
        public record GetPackageAssignmentsInProgress_REQUEST {
            
            public System.Guid serverProjectGuid { get; init; }
            
            /// <summary>
            /// Stored as the caller's array reference. Init blocks replacing the property, but
            /// elements can still be changed afterwards, and record equality matches only the same
            /// array instance. It is null after the parameterless constructor.
            /// </summary>
            public RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[] assignments { get; init; }
            
            public GetPackageAssignmentsInProgress_REQUEST(System.Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[] assignments) {
                this.serverProjectGuid = serverProjectGuid;
                this.assignments = assignments;
            }
            
            public GetPackageAssignmentsInProgress_REQUEST() : this(System.Guid.Empty, null) {
            }
            
            public void Deconstruct(out System.Guid serverProjectGuid, out RentaZo.Networking.Common.ServerProject.UserAssignment.DocumentRoleId[] assignments) {
                serverProjectGuid = this.serverProjectGuid;
                assignments = this.assignments;
            }
        }
    }
}
