/*
 * Empty base type for all primary relation references. Its KnownType list lets the serializer
 * carry each listed subclass where this type is declared.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    [KnownType(typeof(ProjectReference))]
    [KnownType(typeof(DocumentReference))]
    [KnownType(typeof(DocumentRowReference))]
    [KnownType(typeof(LQAReference))]
    [KnownType(typeof(TermbaseReference))]
    [KnownType(typeof(TBEntryReference))]
    [KnownType(typeof(TBTermReference))]
    public class PrimaryRelationReference
    {
    }
}
