/*
 * Identifies one document within one project by two Guids for an import filter configuration
 * request. The record supplies value equality over both Guids, so two requests with the same pair
 * compare equal.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Get the import filter configuration for this document.
        /// </summary>
        public record GetImportFilterConfiguration_REQUEST {
            
            public System.Guid projectGuid { get; init; }
            
            public System.Guid documentGuid { get; init; }
            
            public GetImportFilterConfiguration_REQUEST(System.Guid projectGuid, System.Guid documentGuid) {
                this.projectGuid = projectGuid;
                this.documentGuid = documentGuid;
            }
            
            /// <summary>
            /// Chains to the two-argument constructor with Guid.Empty for both, so new
            /// GetImportFilterConfiguration_REQUEST { projectGuid = p } leaves documentGuid empty
            /// unless it is set too.
            /// </summary>
            public GetImportFilterConfiguration_REQUEST() : this(System.Guid.Empty, System.Guid.Empty) {
            }
            
            public void Deconstruct(out System.Guid projectGuid, out System.Guid documentGuid) {
                projectGuid = this.projectGuid;
                documentGuid = this.documentGuid;
            }
        }
    }
}
