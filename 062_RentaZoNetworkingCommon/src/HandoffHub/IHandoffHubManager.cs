using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.HandoffHub
{
    /// <summary>
    /// Server-side operations for creating handoff packages and letting a client list and download
    /// them.
    /// </summary>
    public interface IHandoffHubManager
    {
        /// <summary>
        /// Creates the handoff of the project.
        /// </summary>
        void CreateHandoff(Guid projectGuid);

        /// <summary>
        /// List base packages for GUI download.
        /// </summary>
        List<BaseHandoffPackageInfo> ListBasePackagesOfCallingUser(Guid projectGuid);

        /// <summary>
        /// List handoff packages for GUI download.
        /// </summary>
        List<HandoffOnServerInfo> ListMissingHandoffPackagesOfCallingUser(Guid projectGuid, byte userRole);

        /// <summary>
        /// Get the file size
        /// </summary>
        long GetFileSize(Guid serverProjectGuid, string fileName);

        /// <summary>
        /// Reads up to count bytes of the file starting at offset into the caller's buffer, so
        /// large packages can be fetched in chunks; the return value is taken as the number of
        /// bytes read.
        /// </summary>
        int GetFileBytes(Guid serverProjectGuid, string fileName, ref byte[] buffer, long offset, int count);

        /// <summary>
        /// Same chunked read, but the server supplies the buffer, so the caller needs no
        /// preallocated array to send across the call.
        /// </summary>
        int GetFileBytes2(Guid serverProjectGuid, string fileName, out byte[] buffer, long offset, int count);
    }
}
