/*
 * Converts the schema model into protobuf-serializable DTOs and back, with one ToDto overload per
 * model class and a matching To… method per DTO. Conversion recurses down the tree: a schemata
 * holds namespaces, a namespace holds elements, types, groups, attributes and attribute groups,
 * and types and groups hold further children. Going to DTOs, each model collection is read through
 * Cast<>, so an item of any other runtime type throws InvalidCastException. Going back, each model
 * object is built from constructor arguments, and its children are attached through its Add
 * methods in list order.
 */
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using System.Linq;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator.SchemataDtos;
internal static class SchemataDtoConversionExtensions
{
    public static SchemataDto ToDto(this Schemata schemata) => new()
    {
        Namespaces = schemata.Namespaces.Cast<Namespace>().Select(ToDto!).ToList()!,
    };

    public static Schemata ToSchemata(this SchemataDto schemata)
    {
        Schemata res = new();
        // Each namespace is rebuilt in full, with all its contents, before it is added to the
        // result.
        schemata.Namespaces.ForEach(x => res.AddNamespace(ToNamespace(x)));
        return res;
    }

    public static NamespaceDto ToDto(this Namespace ns) => new()
    {
        LocalName = ns.LocalName,
        NamespaceUri = ns.NamespaceURI,
        Elements = ns.Elements.Cast<Element>().Select(ToDto!).ToList()!,
        Types = ns.Types.Cast<Type>().Select(ToDto!).ToList()!,
        Groups = ns.Groups.Cast<Group>().Select(ToDto!).ToList()!,
        Attributes = ns.Attributes.Cast<RentaZo.DocConverters.OpenXML.SchemataCreator.Attribute>().Select(ToDto!).ToList(),
        AttributeGroups = ns.AttributeGroups.Cast<AttributeGroup>().Select(ToDto!).ToList()!,
    };

    public static Namespace ToNamespace(this NamespaceDto ns)
    {
        // The constructor takes the URI first and the local name second, the reverse of the order
        // the DTO assigns them in ToDto.
        Namespace res = new(ns.NamespaceUri, ns.LocalName);
        ns.Elements.ForEach(x => res.AddElement(x.ToElement()));
        ns.Types.ForEach(x => res.AddType(x.ToType()));
        ns.Groups.ForEach(x => res.AddGroup(x.ToGroup()));
        ns.Attributes.ForEach(x => res.AddAttribute(x.ToAttribute()));
        ns.AttributeGroups.ForEach(x => res.AddAttributeGroup(x.ToAttributeGroup()));
        return res;
    }

    public static ElementDto ToDto(this Element elem) => new()
    {
        Name = elem.Name,
        TypeName = elem.TypeName,
        Namespace = elem.Namespace,
    };

    public static Element ToElement(this ElementDto elem) => new(elem.Name, elem.TypeName, elem.Namespace);

    public static TypeDto ToDto(this Type type) => new()
    {
        Name = type.Name,
        ParentNamespaceURI = type.ParentNamespaceURI,
        AnyAllowed = type.AnyAllowed,
        BaseTypeName = type.BaseTypeName!,
        Elements = type.Elements.Cast<Element>().Select(ToDto!).ToList()!,
        Groups = type.Groups.Cast<Group>().Select(ToDto!).ToList()!,
        AttributeGroups = type.AttributeGroups.Cast<AttributeGroup>().Select(ToDto!).ToList()!,
        Attributes = type.Attributes.Cast<Attribute>().Select(ToDto!).ToList()!,
        Simple = type.Simple,
        BaseTypeNamespaceIfDifferent = type.BaseTypeNamespaceIfDifferent!,
    };

    public static Type ToType(this TypeDto type) {
        // BaseTypeName and BaseTypeNamespaceIfDifferent may be null; the ! does not check them, so
        // a null passes straight into the constructor.
        Type res = new(type.Name, type.ParentNamespaceURI, type.Simple, type.BaseTypeName!, type.BaseTypeNamespaceIfDifferent!, type.AnyAllowed);
        type.Elements.ForEach(x => res.AddElement(x.ToElement()));
        type.Groups.ForEach(x => res.AddGroup(x.ToGroup()));
        type.AttributeGroups.ForEach(x => res.AddAttributeGroup(x.ToAttributeGroup()));
        type.Attributes.ForEach(x => res.AddAttribute(x.ToAttribute()));
        return res;
    }

    public static GroupDto ToDto(this Group grp) => new()
    {
        Name = grp.Name,
        Namespace = grp.Namespace,
        Elements = grp.Elements.Cast<Element>().Select(ToDto!).ToList()!,
        Groups = grp.Groups.Cast<Group>().Select(ToDto!).ToList()!
    };

    public static Group ToGroup(this GroupDto grp)
    {
        Group res = new(grp.Name, grp.Namespace);
        grp.Elements.ForEach(x => res.AddElement(x.ToElement()));
        // Nested groups recurse through ToGroup, one call per group, so a GroupDto tree of any
        // depth is rebuilt with its structure kept.
        grp.Groups.ForEach(x => res.AddGroup(x.ToGroup()));
        return res;
    }

    public static AttributeDto ToDto(this RentaZo.DocConverters.OpenXML.SchemataCreator.Attribute attr) => new()
    {
        Name = attr.Name,
        Namespace = attr.Namespace,
        Referenced = attr.Referenced,
        Type = attr.Type,
    };

    /// <summary>
    /// The constructor is positional: Type comes before Referenced here, although ToDto assigns
    /// Referenced first.
    /// </summary>
    public static RentaZo.DocConverters.OpenXML.SchemataCreator.Attribute ToAttribute(this AttributeDto attr) => new(attr.Name, attr.Namespace, attr.Type, attr.Referenced);
    
    public static AttributeGroupDto ToDto(this AttributeGroup attrGrp) => new()
    {
        Name = attrGrp.Name,
        Namespace = attrGrp.Namespace,
        AttributeGroups = attrGrp.AttributeGroups!,
        Attributes = attrGrp.Attributes.Cast<RentaZo.DocConverters.OpenXML.SchemataCreator.Attribute>().Select(ToDto!).ToList()!,
    };

    public static AttributeGroup ToAttributeGroup(this AttributeGroupDto attrGrp)
    {
        AttributeGroup res = new(attrGrp.Name, attrGrp.Namespace);
        attrGrp.Attributes.ForEach(x => res.AddAttribute(x.ToAttribute()));
        // Entries are appended unchanged, in list order, to the collection of the new group.
        attrGrp.AttributeGroups.ForEach(res.AttributeGroups.Add);
        return res;
    }
}
