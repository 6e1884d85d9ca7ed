/*
 * Carries one schema type as a protobuf-net contract: scalar settings plus child lists that the
 * conversion extensions fill and read.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator.SchemataDtos;

[ProtoContract]
public class TypeDto
{
    /// <summary>
    /// The numbers identify fields on the wire, so renumbering breaks reading data serialized
    /// earlier.
    /// </summary>
    [ProtoMember(1)] public string Name;
    [ProtoMember(2)] public string ParentNamespaceURI;
    [ProtoMember(3)] public bool Simple;
    [ProtoMember(4)] public string BaseTypeName;
    [ProtoMember(5)] public string BaseTypeNamespaceIfDifferent;
    [ProtoMember(6)] public bool AnyAllowed;
    /// <summary>
    /// Lists start empty, so conversion can call ForEach without null checks.
    /// </summary>
    [ProtoMember(7)] public List<ElementDto> Elements = new();
    [ProtoMember(8)] public List<AttributeDto> Attributes = new();
    [ProtoMember(9)] public List<GroupDto> Groups = new();
    [ProtoMember(10)] public List<AttributeGroupDto> AttributeGroups = new();
}
