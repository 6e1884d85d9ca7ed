/*
 * Holds everything one XML namespace declares across the loaded schemas: global elements, types,
 * groups, attribute groups and attributes, each in a Hashtable keyed by local name. It answers
 * validation, type lookup and dump requests for that namespace. Schema readers fill it through the
 * Add methods, where the first definition of a name wins, while AddData merges another instance
 * and throws on any clash. Lookups delegate to the stored Type and Group objects and pass the
 * Schemata along, so searches can cross into other namespaces through it. IsExtension marks any
 * URI outside the built-in standard list, which enables the looser extension lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class Namespace {
  /// <summary>
  /// Any namespace URI not in this list counts as an extension through IsExtension. The comparison
  /// is an exact, case-sensitive string match.
  /// </summary>
  internal static List<string> StandardNamespaceURIs =
  [
    "http://www.w3.org/2001/XMLSchema",
    "http://schemas.openxmlformats.org/drawingml/2006/chart",
    "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing",
    "http://schemas.openxmlformats.org/drawingml/2006/diagram",
    "http://schemas.openxmlformats.org/drawingml/2006/lockedCanvas",
    "http://schemas.openxmlformats.org/drawingml/2006/main",
    "http://schemas.openxmlformats.org/drawingml/2006/picture",
    "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing",
    "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing",
    "http://schemas.openxmlformats.org/officeDocument/2006/bibliography",
    "http://schemas.openxmlformats.org/officeDocument/2006/characteristics",
    "http://schemas.openxmlformats.org/officeDocument/2006/customXml",
    "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties",
    "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes",
    "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties",
    "http://schemas.openxmlformats.org/officeDocument/2006/math",
    "http://schemas.openxmlformats.org/officeDocument/2006/relationships",
    "http://schemas.openxmlformats.org/officeDocument/2006/sharedTypes",
    "http://schemas.openxmlformats.org/presentationml/2006/main",
    "http://schemas.openxmlformats.org/schemaLibrary/2006/main",
    "http://schemas.openxmlformats.org/spreadsheetml/2006/main",
    "http://schemas.openxmlformats.org/wordprocessingml/2006/main",
    "http://schemas.openxmlformats.org/package/2006/metadata/core-properties",
    "http://schemas.openxmlformats.org/package/2006/digital-signature",
    "http://schemas.openxmlformats.org/package/2006/relationships",
    "http://schemas.openxmlformats.org/package/2006/content-types",
    "urn:schemas-microsoft-com:vml",
    "urn:schemas-microsoft-com:office:office",
    "urn:schemas-microsoft-com:office:word",
    "urn:schemas-microsoft-com:office:excel",
    "urn:schemas-microsoft-com:office:powerpoint"
  ];
  private readonly string namespaceUri;
  private readonly string localName;
  /// <summary>
  /// All five tables are keyed by local name only, so each name can be defined once per namespace
  /// and category.
  /// </summary>
  private readonly Hashtable elements = new();
  private readonly Hashtable types = new();
  private readonly Hashtable groups = new();
  private readonly Hashtable attributeGroups = new();
  private readonly Hashtable attributes = new();

  public ICollection Elements => this.elements.Values;

  public ICollection Types => this.types.Values;

  public ICollection Groups => this.groups.Values;

  public ICollection AttributeGroups => this.attributeGroups.Values;

  public ICollection Attributes => this.attributes.Values;

  public string NamespaceURI => this.namespaceUri;

  public string LocalName => this.localName;

  public bool IsExtension => !Namespace.StandardNamespaceURIs.Contains(this.namespaceUri);

  public Namespace(string namespaceuri, string localname) {
    this.namespaceUri = namespaceuri;
    this.localName = localname;
  }

  /// <summary>
  /// A repeated type name is ignored. Only a type actually added gets this namespace recorded as
  /// its ParentNamespaceURI.
  /// </summary>
  internal void AddType(Type t) {
    if (this.types.ContainsKey(t.Name))
      return;
    this.types.Add(t.Name, t);
    t.ParentNamespaceURI = this.NamespaceURI;
  }

  internal void AddGroup(Group g) {
    if (this.groups.ContainsKey(g.Name))
      return;
    this.groups.Add(g.Name, g);
  }

  /// <summary>
  /// Merges another namespace's declarations into this one. Unlike the Add methods, a name already
  /// present in any table throws NotHandledSchemaPartException. A clash midway leaves the earlier
  /// tables already merged. Merged types do not get ParentNamespaceURI set here.
  /// </summary>
  internal void AddData(Namespace ns) {
    foreach (Type type in ns.types.Values) {
      if (this.types.ContainsKey(type.Name))
        throw new NotHandledSchemaPartException();
      this.types.Add(type.Name, type);
    }
    foreach (Group group in ns.groups.Values) {
      if (this.groups.ContainsKey(group.Name))
        throw new NotHandledSchemaPartException();
      this.groups.Add(group.Name, group);
    }
    foreach (Element element in ns.elements.Values) {
      if (this.elements.ContainsKey(element.Name))
        throw new NotHandledSchemaPartException();
      this.elements.Add(element.Name, element);
    }
    foreach (AttributeGroup attributeGroup in ns.attributeGroups.Values) {
      if (this.attributeGroups.ContainsKey(attributeGroup.Name))
        throw new NotHandledSchemaPartException();
      this.attributeGroups.Add(attributeGroup.Name, attributeGroup);
    }
    foreach (Attribute attribute in ns.attributes.Values) {
      if (this.attributes.ContainsKey(attribute.Name))
        throw new NotHandledSchemaPartException();
      this.attributes.Add(attribute.Name, attribute);
    }
  }

  internal void AddAttributeGroup(AttributeGroup ag) {
    if (this.attributeGroups.ContainsKey(ag.Name))
      return;
    this.attributeGroups.Add(ag.Name, ag);
  }

  internal void AddElement(Element e) {
    if (this.elements.ContainsKey(e.Name))
      return;
    this.elements.Add(e.Name, e);
  }

  internal void AddAttribute(Attribute a) {
    if (this.attributes.ContainsKey(a.Name))
      return;
    this.attributes.Add(a.Name, a);
  }

  /// <summary>
  /// Looks up a top-level element only. Valid is true whenever the element exists, even though
  /// Result is null for a ref element and empty for an untyped one.
  /// </summary>
  internal ValidatorReturnStruct GetType(string ename) {
    var returnStruct = new ValidatorReturnStruct {
      Result = null,
      Valid = false
    };
    if (!this.elements.ContainsKey(ename)) {
      returnStruct.Valid = false;
      return returnStruct;
    }
    var element = this.elements[ename] as Element;
    returnStruct.Valid = true;
    returnStruct.Result = element.TypeName;
    return returnStruct;
  }

  /// <summary>
  /// Asks the named type whether actns:acttag is allowed as its child. An unknown type name throws
  /// instead of returning false.
  /// </summary>
  internal bool ValidateTag(
    string typename,
    string actns,
    string acttag,
    Schemata schemata) {
    if (!this.types.ContainsKey(typename))
      throw new Exception("Type is not found in the namespace.");
    return (this.types[typename] as Type).Validate(actns, acttag, schemata);
  }

  /// <summary>
  /// Finds the supplied element tag in the current namespace,
  /// to find out that the tag is allowed to be in an
  /// extension namespace.
  /// </summary>
  internal bool ValidateTagInExtensionNs(
    string acttag,
    Schemata schemata) {
    if (!this.IsExtension)
      throw new Exception("This validator is for only extension namespaces.");
    foreach (Element element in this.elements.Values) {
      if (element.Name == acttag)
        return true;
    }
    foreach (Group group in this.groups.Values) {
      if (group.ValidateTagInExtensionNs(acttag))
        return true;
    }
    foreach (Type type in this.types.Values) {
      if (type.Validate(this.namespaceUri, acttag, schemata))
        return true;
    }
    throw new Exception("Element is not found in the extension namespace.");
  }

  /// <summary>
  /// The final flag tells the type whether the tag comes from a different namespace than this one.
  /// </summary>
  internal ValidatorReturnStruct FindTypeNameForTag(
    string nsname,
    string ename,
    string parentname,
    Schemata schemata) {
    if (!this.types.ContainsKey(parentname))
      throw new Exception("Unknown type");
    return (this.types[parentname] as Type).FindTypeNameForTag(nsname, ename, schemata, nsname != this.namespaceUri);
  }

  internal bool ValidateTagInGroup(
    string actns,
    string acttag,
    string groupname,
    Schemata schemata) {
    if (!this.groups.ContainsKey(groupname))
      throw new Exception("Unknown groupe.");
    return (this.groups[groupname] as Group).Validate(actns, acttag, schemata);
  }

  /// <summary>
  /// Same pattern as ValidateTagInGroup: an unknown group name throws, otherwise the group does the
  /// search.
  /// </summary>
  internal ValidatorReturnStruct FindTypeNameForTagInGroup(
    string nsname,
    string ename,
    string groupname,
    Schemata schemata) {
    if (!this.groups.ContainsKey(groupname))
      throw new Exception("Unknown groupe.");
    return (this.groups[groupname] as Group).FindTypeNameForTag(nsname, ename, schemata);
  }

  /// <summary>
  /// Built-in base types are written as a leaf basetype element. Any other name must be a type of
  /// this namespace, or an exception is thrown.
  /// </summary>
  internal void DumpType(string typename, XmlTextWriter dest, Schemata schemata) {
    if (Type.IsBaseType(typename)) {
      dest.WriteStartElement("basetype");
      dest.WriteAttributeString("name", typename);
      dest.WriteEndElement();
    } else {
      if (!this.types.ContainsKey(typename))
        throw new Exception();
      (this.types[typename] as Type).Dump(dest, schemata);
    }
  }

  /// <summary>
  /// The group's Dump guards against recursion through its shared in-progress list.
  /// </summary>
  internal void DumpGroup(string name, XmlTextWriter dest, Schemata schemata) {
    if (!this.groups.ContainsKey(name))
      throw new Exception();
    (this.groups[name] as Group).Dump(dest, schemata);
  }

  /// <summary>
  /// A global element declaration wins. Otherwise each type's content is searched in Hashtable
  /// order, which is unspecified, so with several matches the chosen one is not fixed. A tag found
  /// nowhere throws.
  /// </summary>
  internal string FindTypeNameForTag(string ename, Schemata schemata) {
    if (this.elements.ContainsKey(ename))
      return (this.elements[ename] as Element).TypeName;

    foreach (DictionaryEntry entry in this.types) {
      var type = entry.Value as Type;
      var typeNameForTag = type.FindTypeNameForTag(this.namespaceUri, ename, schemata, false);
      if (typeNameForTag.Valid)
        return typeNameForTag.Result;
    }
    throw new Exception("Something is wrong!");
  }

  /// <summary>
  /// Searches in four stages and returns at the first hit: the global element of that name, then
  /// the content of each global element's type, then each group, then, for extension namespaces
  /// only, each type directly. If all stages fail it throws.
  /// </summary>
  internal ValidatorReturnStruct FindTypeNameForTagWithExtensiveSearch(
    string ename,
    Schemata schemata,
    Hashtable namespaces) {
    var returnStruct = new ValidatorReturnStruct {
      Result = null,
      Valid = false
    };

    if (this.elements.ContainsKey(ename)) {
      returnStruct.Valid = true;
      returnStruct.Result = (this.elements[ename] as Element).TypeName;
      return returnStruct;
    }

    foreach (Element element in this.elements.Values) {
      if (element.Name == ename) {
        returnStruct.Valid = true;
        returnStruct.Result = element.TypeName;
        return returnStruct;
      }

      // A ref element has a null TypeName and an element without a type attribute an empty one;
      // both are skipped. The type's namespace is everything before the last colon.
      if (string.IsNullOrEmpty(element.TypeName))
        continue;
      var key = element.TypeName.Substring(0, element.TypeName.LastIndexOf(':'));
      ValidatorReturnStruct tagWithExtensiveSearch;
      // A type in another namespace is searched through the caller's namespaces table, keyed by
      // URI. This assumes that namespace has been loaded.
      if (key != this.namespaceUri) {
        var parentname = element.TypeName.Substring(element.TypeName.LastIndexOf(':') + 1);
        tagWithExtensiveSearch = (namespaces[key] as Namespace).FindTypeNameForTag(key, ename, parentname, schemata);
      } else
        tagWithExtensiveSearch = this.FindTypeNameForTag(this.namespaceUri, ename, element.TypeName.Replace(this.namespaceUri + ":", ""), schemata);

      if (tagWithExtensiveSearch.Valid) {
        returnStruct.Result = tagWithExtensiveSearch.Result;
        returnStruct.Valid = true;
        return returnStruct;
      }
    }

    // Group results count only when valid and non-null, so a matched member with no type does not
    // stop the search.
    foreach (Group group in this.groups.Values) {
      var tagInGroup = this.FindTypeNameForTagInGroup(this.namespaceUri, ename, group.Name, schemata);
      if (tagInGroup.Valid && tagInGroup.Result != null) {
        returnStruct.Valid = true;
        returnStruct.Result = tagInGroup.Result;
        return returnStruct;
      }
    }

    // Only extension namespaces fall back to searching every type's content model directly.
    if (this.IsExtension) {
      foreach (DictionaryEntry entry in this.types) {
        var type = entry.Value as Type;
        var typeNameForTag = type.FindTypeNameForTag(this.namespaceUri, ename, schemata, false);
        if (typeNameForTag.Valid)
          return typeNameForTag;
      }
    }
    throw new Exception("Unknown type.");
  }

  /// <summary>
  /// Nested serializable exception for unknown elements, with a protected constructor for
  /// deserialization.
  /// </summary>
  [Serializable]
  public class UnknownElementException : Exception {
    public UnknownElementException() {
    }

    protected UnknownElementException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
      : base(info, context) {
    }
  }
}
