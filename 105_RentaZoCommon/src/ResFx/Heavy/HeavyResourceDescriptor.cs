/*
 * Holds a read-only description of a resource: its related guid and name, a tag and a user name,
 * all set once in the constructor.
 */
using System;

namespace RentaZo.Common.ResFx.Heavy
{
    public class HeavyResourceDescriptor
    {
        public readonly Guid RelatedResourceGuid;
        public readonly string RelatedResourceName;
        public readonly LifecycleManagedResourceTag Tag;
        public readonly string UserName;

        public HeavyResourceDescriptor(Guid relatedResourceGuid, string relatedResourceName, LifecycleManagedResourceTag tag, string userName)
        {
            RelatedResourceGuid = relatedResourceGuid;
            RelatedResourceName = relatedResourceName;
            Tag = tag;
            UserName = userName;
        }
        public override string ToString()
        {
            // Null names print as empty text, and the guid is left out of the output.
            return $"RelatedResourceName: {RelatedResourceName ?? ""}, Tag: {Tag}, UserName: {UserName ?? ""}";
        }
    }
}
