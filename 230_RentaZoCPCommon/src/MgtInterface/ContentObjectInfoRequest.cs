using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// Asks for the content objects of a connection. No caller in the code reads its members yet.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class ContentObjectInfoRequest
    {
    }
}
