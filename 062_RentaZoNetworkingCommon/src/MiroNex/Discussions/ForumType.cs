/*
 * The forum kinds, generic, project and termbase, numbered 0 to 2.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{

    [DataContract]
    public enum ForumType
    {
        [EnumMember]
        Generic = 0,

        [EnumMember]
        Projects = 1,

        [EnumMember]
        TermBases = 2
    }
}
