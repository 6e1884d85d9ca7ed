/*
 * Reads an xs:element declaration into a serializable name, type and namespace triple, and writes
 * it back out as part of the schema dump. A named declaration resolves its type attribute into
 * "namespaceURI:localName" form. A ref declaration keeps a null type name and takes its name and
 * namespace from the reference. ReadElement consumes the reader through the element's end tag,
 * skips annotation and unique children, and throws on anything else, including inline type
 * definitions. Dump splits the stored type name at its last colon and asks Schemata to write the
 * type's tree beneath the element.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class Element {
  private readonly string name;
  private readonly string typeName;
  private readonly string namespaceUri;

  public string Name => this.name;

  public string TypeName => this.typeName;

  public string Namespace => this.namespaceUri;

  internal Element(string name, string typename, string namespaceuri) {
    this.name = name;
    this.typeName = typename;
    this.namespaceUri = namespaceuri;
  }

  internal static Element ReadElement(XmlTextReader schema) {
    var isEmpty = schema.IsEmptyElement;
    // Stays empty when the declaration has no type attribute. Dump then writes no type content,
    // and the extensive search in Namespace skips the element.
    var elementTypeName = "";
    if (schema.MoveToAttribute("name")) {
      var elementName = schema.Value;
      schema.MoveToElement();
      if (schema.MoveToAttribute("type")) {
        if (schema.Value.Contains(":")) {
          var typePrefix = schema.Value.Substring(0, schema.Value.IndexOf(':'));
          // Example: type "w:CT_Body" with w mapped to URI U becomes "U:CT_Body". An unprefixed
          // type is qualified with the target namespace.
          elementTypeName = schema.Value.Replace(typePrefix + ":", SchemataCreator.Instance.GetNamespaseURI(typePrefix) + ":");
        } else {
          elementTypeName = SchemataCreator.Instance.TargetNamespace + ":" + schema.Value;
        }
      }
      // The element's own namespace is always the target namespace, even when its type comes from
      // another namespace.
      var element = new Element(elementName, elementTypeName, SchemataCreator.Instance.TargetNamespace);
      if (isEmpty)
        return element;
      schema.Read();
      while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "element") {
        var nodeType = schema.NodeType;
        switch (nodeType) {
          case XmlNodeType.Element:
            var localName = schema.LocalName;
            if (localName == "unique" || localName == "annotation") {
              schema.Skip();
              continue;
            }
            throw new NotHandledSchemaPartException();
          case XmlNodeType.Whitespace:
          case XmlNodeType.SignificantWhitespace:
            break;
          default:
            throw new NotHandledSchemaPartException();
        }

        schema.Read();
      }

      return element;
    }
    if (!schema.MoveToAttribute("ref"))
      throw new NotHandledSchemaPartException();
    string refName;
    string ns_URI;
    if (schema.Value.Contains(":")) {
      var prefix = schema.Value.Substring(0, schema.Value.IndexOf(':'));
      refName = schema.Value.Replace(prefix + ":", "");
      ns_URI = SchemataCreator.Instance.GetNamespaseURI(prefix);
    } else {
      refName = schema.Value;
      ns_URI = SchemataCreator.Instance.TargetNamespace;
    }
    // A null type name marks a reference. Group.FindTypeNameForTag relies on this to look the type
    // up from the global element declaration instead.
    var referencedElement = new Element(refName, null, ns_URI);
    if (isEmpty)
      return referencedElement;
    schema.Read();
    while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "element") {
      var nodeType = schema.NodeType;
      switch (nodeType) {
        case XmlNodeType.Element:
          if (!(schema.LocalName == "annotation"))
            throw new NotHandledSchemaPartException();
          schema.Skip();
          continue;
        case XmlNodeType.Whitespace:
        case XmlNodeType.SignificantWhitespace:
          break;
        default:
          throw new NotHandledSchemaPartException();
      }

      schema.Read();
    }

    return referencedElement;
  }

  internal void Dump(XmlTextWriter dest, Schemata schemata) {
    dest.WriteStartElement("element");
    dest.WriteAttributeString("name", this.name);
    dest.WriteAttributeString("typename", this.typeName.Substring(this.typeName.LastIndexOf(':') + 1));
    dest.WriteAttributeString("namespace", this.namespaceUri);
    dest.WriteAttributeString("typenamespace", this.typeName.Substring(0, Math.Max(0, this.typeName.LastIndexOf(':'))));
    // Recurses into the type's content, so the output nests each element's full type tree inside
    // it. An element declared without a type has no content to write.
    if (this.typeName.Length > 0)
      schemata.DumpType(this.typeName, dest);
    dest.WriteEndElement();
  }

  /// <summary>
  /// Two elements are equal only when name, namespace and type name all match, and a null argument
  /// gives false.
  /// </summary>
  public bool ElementEquals(Element e) {
    return e != null && this.Name == e.Name && this.Namespace == e.Namespace && this.TypeName == e.TypeName;
  }
}
