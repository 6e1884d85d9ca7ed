/*
 * Reads an xs:attributeGroup into a serializable holder of attributes keyed by name plus a list of
 * nested group references. The group is either a named definition in the target namespace or a ref
 * to one defined elsewhere. ReadAttributeGroup expects the reader on the attributeGroup start tag
 * and consumes through its end tag, handing each attribute child to Attribute.ReadAttribute. Any
 * unexpected node throws NotHandledSchemaPartException. Nested groups are only recorded as
 * "namespaceURI:name" strings and are not resolved here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class AttributeGroup {
  private readonly string name;
  private readonly string namespaceURI;
  /// <summary>
  /// Keyed by attribute name, so two attributes with the same local name from different namespaces
  /// cannot both be stored.
  /// </summary>
  private readonly Hashtable attributes = [];
  private readonly List<string> attributeGroups = [];

  public string Name => this.name;

  public string Namespace => this.namespaceURI;

  public ICollection Attributes => this.attributes.Values;

  public List<string> AttributeGroups => this.attributeGroups;

  internal AttributeGroup(string name, string namespaceURI) {
    this.name = name;
    this.namespaceURI = namespaceURI;
  }

  internal static AttributeGroup ReadAttributeGroup(XmlTextReader schema) {
    // Read before MoveToAttribute leaves the element node, since the flag is only meaningful on
    // the element itself.
    var isEmpty = schema.IsEmptyElement;
    if (schema.MoveToAttribute("name")) {
      var groupName = schema.Value;
      var attributeGroup = new AttributeGroup(groupName, SchemataCreator.Instance.TargetNamespace);
      if (isEmpty)
        return attributeGroup;
      schema.Read();
      while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "attributeGroup") {
        var nodeType = schema.NodeType;
        switch (nodeType) {
          case XmlNodeType.Element:
            switch (schema.LocalName) {
              case "attributeGroup":
                // A nested group may only be an empty ref. Its resolved reference is stored as URI
                // and name joined by a colon. The URI usually contains colons itself, so readers
                // of this string must split at the last colon.
                if (!schema.IsEmptyElement)
                  throw new NotHandledSchemaPartException();
                if (!schema.MoveToAttribute("ref"))
                  throw new NotHandledSchemaPartException();
                var reference = Common.GetNS_Name(schema.Value);
                attributeGroup.attributeGroups.Add(reference[0] + ":" + reference[1]);
                break;
              case "attribute":
                var attribute = Attribute.ReadAttribute(schema);
                if (attribute == null)
                  throw new NotHandledSchemaPartException();
                attributeGroup.AddAttribute(attribute);
                break;
              default:
                throw new NotHandledSchemaPartException();
            }
            break;
          case XmlNodeType.Whitespace:
          case XmlNodeType.SignificantWhitespace:
            break;
          default:
            throw new NotHandledSchemaPartException();
        }

        schema.Read();
      }

      return attributeGroup;
    }

    // Without name or ref the declaration is unsupported and throws, unlike
    // Attribute.ReadAttribute which returns null.
    if (!schema.MoveToAttribute("ref"))
      throw new NotHandledSchemaPartException();
    var nsName = Common.GetNS_Name(schema.Value);
    // The placeholder takes its name and namespace from the reference. Only attribute children are
    // accepted inside it; annotations and nested groups throw here.
    var referencedGroup = new AttributeGroup(nsName[1], nsName[0]);
    if (isEmpty)
      return referencedGroup;
    schema.Read();
    while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "attributeGroup") {
      var nodeType = schema.NodeType;
      switch (nodeType) {
        case XmlNodeType.Element:
          if (!(schema.LocalName == "attribute"))
            throw new NotHandledSchemaPartException();
          var attribute = Attribute.ReadAttribute(schema);
          if (attribute == null)
            throw new NotHandledSchemaPartException();
          referencedGroup.AddAttribute(attribute);
          break;
        case XmlNodeType.Whitespace:
        case XmlNodeType.SignificantWhitespace:
          break;
        default:
          throw new NotHandledSchemaPartException();
      }

      schema.Read();
    }

    return referencedGroup;
  }

  /// <summary>
  /// A duplicate name is silently ignored, so the first attribute read under that name is kept.
  /// </summary>
  internal void AddAttribute(Attribute a) {
    if (this.attributes.ContainsKey(a.Name))
      return;
    this.attributes.Add(a.Name, a);
  }
}
