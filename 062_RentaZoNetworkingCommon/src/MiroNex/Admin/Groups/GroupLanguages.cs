/*
 * Wraps the replacement language-pair array that UpdateGroupLanguages sends for a group.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;
    using Common;

    

    [DataContract]
    public class GroupLanguages
    {
        [DataMember]
        public Common.LanguagePair[] LanguagePairs;
    }
}
