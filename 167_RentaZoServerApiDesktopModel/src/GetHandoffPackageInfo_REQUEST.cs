/*
 * Pairs a project Guid with a package Guid to ask for handoff package information. Both default to
 * Guid.Empty through the parameterless constructor, which chains to the two-argument one.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Gets information about a handoff folder.
        /// </summary>
        public record GetHandoffPackageInfo_REQUEST {
            
            public System.Guid projectGuid { get; init; }
            
            public System.Guid packageId { get; init; }
            
            public GetHandoffPackageInfo_REQUEST(System.Guid projectGuid, System.Guid packageId) {
                this.projectGuid = projectGuid;
                this.packageId = packageId;
            }
            
            public GetHandoffPackageInfo_REQUEST() : this(System.Guid.Empty, System.Guid.Empty) {
            }
            
            /// <summary>
            /// Returns projectGuid first and packageId second, the constructor's parameter order,
            /// so positional unpacking such as var (project, package) = request; stays consistent
            /// with construction.
            /// </summary>
            public void Deconstruct(out System.Guid projectGuid, out System.Guid packageId) {
                projectGuid = this.projectGuid;
                packageId = this.packageId;
            }
        }
    }
}
