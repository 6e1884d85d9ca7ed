/*
 * Empty data contract with no members, declared in a fixed XML namespace.
 */
using System.ServiceModel;

namespace RentaZo.Security.WCF
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://vendor.example/rentazo/v1")]
    public class NotAuthenticatedFault
    {
        public NotAuthenticatedFault()
        {
        }
    }
}
