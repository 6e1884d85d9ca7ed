/*
 * Holds a delivery error's severity and type in read-only fields that only the constructor sets;
 * the Serializable attribute lets runtime serializers include it.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.CustomerPortal
{
    [Serializable]
    public class ProjectDeliverError
    {
        public readonly ProjectDeliverErrorSeverity Severity;
        public readonly ProjectDeliverErrorType Type;

        public ProjectDeliverError(
            ProjectDeliverErrorSeverity severity,
            ProjectDeliverErrorType type)
        {
            this.Severity = severity;
            this.Type = type;
        }
    }
}
