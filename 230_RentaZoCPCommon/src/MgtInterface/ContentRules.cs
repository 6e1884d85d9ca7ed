using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// Which of a connection's files are content: a file is included when its path matches an
    /// include mask and no exclude mask (wildcards * and ?).
    /// Written from its callers (ConnectionPropertiesForm, the content rules tab); no part holds it.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class ContentRules
    {
        [DataMember]
        public string[] IncludeMasks { get; set; }
        [DataMember]
        public string[] ExcludeMasks { get; set; }
    }

    /// <summary>
    /// The rules a new connection starts with: every file included.
    /// </summary>
    public static class BasicContentRules
    {
        public static ContentRules GetDefaultContentRules()
        {
            return new ContentRules { IncludeMasks = new[] { "*" }, ExcludeMasks = new string[0] };
        }
    }
}
