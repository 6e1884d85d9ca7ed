/*
 * Carries the three values a client sends to request bytes of a handoff package: two Guid
 * identifiers and a long offset. All three are init-only, so an instance stays fixed once it is
 * built.
 */
namespace RentaZo.Server.Api.Desktop.Model
{
    using RentaZo.Networking.Common.ServerProject;
    using System;

    #pragma warning disable 1591

    namespace Networking.Common.ServerProject {
        
        
        /// <summary>
        /// Gets part of data of a handoff package for a specific project.
        /// </summary>
        public record GetHandoffPackageBytes_REQUEST {
            
            public System.Guid projectId { get; init; }
            
            public System.Guid packageId { get; init; }
            
            /// <summary>
            /// Held as a long rather than an int, so offsets past about 2.1 billion fit. The
            /// parameterless constructor leaves it at 0.
            /// </summary>
            public long offset { get; init; }
            
            public GetHandoffPackageBytes_REQUEST(System.Guid projectId, System.Guid packageId, long offset) {
                this.projectId = projectId;
                this.packageId = packageId;
                this.offset = offset;
            }
            
            public GetHandoffPackageBytes_REQUEST() : this(System.Guid.Empty, System.Guid.Empty, 0L) {
            }
            
            /// <summary>
            /// Unpacks in declaration order, so var (p, k, o) = request; yields the project Guid,
            /// the package Guid and the offset.
            /// </summary>
            public void Deconstruct(out System.Guid projectId, out System.Guid packageId, out long offset) {
                projectId = this.projectId;
                packageId = this.packageId;
                offset = this.offset;
            }
        }
    }
}
