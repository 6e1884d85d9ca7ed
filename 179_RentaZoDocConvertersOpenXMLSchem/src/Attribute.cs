/*
 * Parses one xs:attribute declaration from a forward-only schema reader into a small serializable
 * record of name, namespace, type and whether it is a reference. ReadAttribute expects the reader
 * on the attribute start tag. It reads either the ref attribute or the name and type pair, then
 * consumes child nodes up to the matching end tag. Prefixes are resolved through
 * SchemataCreator.Instance, so its prefix map and target namespace must be set before parsing.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class Attribute {
  private bool referenced;
  private string name;
  private string namespaceUri;
  private string type;

  public bool Referenced => this.referenced;

  public string Name => this.name;

  public string Namespace => this.namespaceUri;

  public string Type => this.type;

  private Attribute() {
  }

  internal Attribute(string name, string namespaceuri, string type, bool referenced) {
    this.name = name;
    this.namespaceUri = namespaceuri;
    this.type = type;
    this.referenced = referenced;
  }

  internal static Attribute ReadAttribute(XmlTextReader schema) {
    // Captured before MoveToAttribute, because once the reader sits on an attribute node
    // IsEmptyElement reports false.
    var isEmpty = schema.IsEmptyElement;
    var attribute = new Attribute();
    if (schema.MoveToAttribute("ref")) {
      attribute.referenced = true;
      // Example: ref "w:val" resolves prefix w through the prefix map and keeps the name val. An
      // unprefixed ref falls back to the target namespace. A ref attribute leaves the type null.
      if (schema.Value.IndexOf(':') >= 0) {
        var prefix = schema.Value.Substring(0, schema.Value.IndexOf(':'));
        attribute.namespaceUri = SchemataCreator.Instance.GetNamespaseURI(prefix);
        attribute.name = schema.Value.Substring(schema.Value.IndexOf(':') + 1);
      } else {
        attribute.name = schema.Value;
        attribute.namespaceUri = SchemataCreator.Instance.TargetNamespace;
      }
    } else {
      // A declaration lacking either name or type yields null, which the group reader turns into
      // NotHandledSchemaPartException. In this branch the namespace stays null.
      if (!schema.MoveToAttribute("name"))
        return null;
      var attributeName = schema.Value;
      if (!schema.MoveToAttribute("type"))
        return null;
      var attributeType = schema.Value;
      attribute.referenced = false;
      attribute.name = attributeName;
      attribute.type = attributeType;
    }
    if (isEmpty)
      return attribute;
    schema.Read();
    // Annotations are skipped and whitespace is ignored. Any other child throws. Skip already
    // moves past the annotation, which is why that path continues without the trailing Read.
    while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "attribute") {
      var nodeType = schema.NodeType;
      if (nodeType != XmlNodeType.Element) {
        switch (nodeType) {
          case XmlNodeType.Whitespace:
          case XmlNodeType.SignificantWhitespace:
            break;
          default:
            throw new NotHandledSchemaPartException();
        }
      } else {
        var localName = schema.LocalName;
        if (localName == "annotation") {
          schema.Skip();
          continue;
        } else {
          throw new NotHandledSchemaPartException();
        }
      }

      schema.Read();
    }

    return attribute;
  }
}
