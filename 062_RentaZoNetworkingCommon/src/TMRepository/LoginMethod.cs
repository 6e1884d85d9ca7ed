/*
 * Two repository login modes, Integrated 0 and Default 1 by implicit numbering.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.TMRepository
{
    public enum LoginMethod
    {
        Integrated,
        Default,
    }
}
