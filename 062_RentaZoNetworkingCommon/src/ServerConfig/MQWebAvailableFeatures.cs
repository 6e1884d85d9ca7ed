/*
 * Serializable set of five read-only flags, all set by the one constructor in its parameter order.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
    [Serializable]
    public class MQWebAvailableFeatures
    {
        public readonly bool isUserNormalPMInAnyProject;
        public readonly bool isQTermActivated;
        public readonly bool isUserAssignedToAnyProject;
        public readonly bool isCPWebActivated;
        /// <summary>
        /// Optional on deserialization, so data without this field leaves it false; the other four
        /// fields carry no such mark.
        /// </summary>
        [OptionalField]
        public readonly bool isOnlyMemberOfExternalUserGroup;

        public MQWebAvailableFeatures(bool isUserNormalPMInAnyProject, bool isQTermActivated, bool isUserAssignedToAnyProject, bool isCPWebActivated, bool isOnlyMemberOfExternalUserGroup)
        {
            this.isUserNormalPMInAnyProject = isUserNormalPMInAnyProject;
            this.isQTermActivated = isQTermActivated;
            this.isUserAssignedToAnyProject = isUserAssignedToAnyProject;
            this.isCPWebActivated = isCPWebActivated;
            this.isOnlyMemberOfExternalUserGroup = isOnlyMemberOfExternalUserGroup;
        }
    }
}
