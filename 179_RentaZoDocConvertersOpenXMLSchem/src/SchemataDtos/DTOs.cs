/*
 * Protobuf-net contract classes for a serializable snapshot of schema data. A SchemataDto holds
 * namespaces, and each NamespaceDto holds lists of elements, types, groups, attribute groups and
 * attributes. The integer ProtoMember tags, not the field names, identify each field in the
 * encoded data, so changing or reusing a tag breaks reading data already written. Every list
 * starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator.SchemataDtos
{
    [ProtoContract()]
    public class SchemataDto
    {
        [ProtoMember(1)]
        public List<NamespaceDto> Namespaces = new List<NamespaceDto>();
    }

    [ProtoContract()]
    public class NamespaceDto
    {
        [ProtoMember(1)]
        public string NamespaceUri;

        [ProtoMember(2)]
        public string LocalName;

        [ProtoMember(3)]
        public List<ElementDto> Elements = new List<ElementDto>();

        [ProtoMember(4)]
        public List<TypeDto> Types = new List<TypeDto>();

        [ProtoMember(5)]
        public List<GroupDto> Groups = new List<GroupDto>();

        [ProtoMember(6)]
        public List<AttributeGroupDto> AttributeGroups = new List<AttributeGroupDto>();

        [ProtoMember(7)]
        public List<AttributeDto> Attributes = new List<AttributeDto>();
    }

    [ProtoContract()]
    public class AttributeGroupDto
    {
        [ProtoMember(1)]
        public string Name;

        [ProtoMember(2)]
        public string Namespace;

        [ProtoMember(3)]
        public List<AttributeDto> Attributes = new List<AttributeDto>();

        /// <summary>
        /// Nested attribute groups are kept only as name strings, not as embedded AttributeGroupDto
        /// objects.
        /// </summary>
        [ProtoMember(4)]
        public List<string> AttributeGroups = new List<string>();
    }

    [ProtoContract()]
    public class AttributeDto
    {
        [ProtoMember(1)]
        public bool Referenced;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public string Namespace;

        // Type
        [ProtoMember(4)]
        public string Type;
    }

    [ProtoContract()]
    public class GroupDto
    {
        [ProtoMember(1)]
        public string Name;

        [ProtoMember(2)]
        public string Namespace;

        [ProtoMember(3)]
        public List<ElementDto> Elements = new List<ElementDto>();

        /// <summary>
        /// Groups nest recursively through this list of the same type.
        /// </summary>
        [ProtoMember(4)]
        public List<GroupDto> Groups = new List<GroupDto>();
    }

    [ProtoContract()]
    public class ElementDto
    {
        [ProtoMember(1)]
        public string Name;

        /// <summary>
        /// The element's type is kept as a name string rather than a link to a TypeDto.
        /// </summary>
        [ProtoMember(2)]
        public string TypeName;

        [ProtoMember(3)]
        public string Namespace;
    }
}
