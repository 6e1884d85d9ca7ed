/*
 * Serializable two-level severity for delivery problems; with no explicit values, Warning is 0 and
 * Error is 1.
 */
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.CustomerPortal
{
    [SerializableAttribute()]
    public enum ProjectDeliverErrorSeverity
    {
        Warning,
        Error,
    }
}
