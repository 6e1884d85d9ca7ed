/*
 * Represents an xs:group model group as serializable tables of member elements and nested groups
 * keyed by name. It answers whether a tag may appear in the group, what type name a tag has, and
 * how to dump the group's content. ReadGroup flattens sequence, choice and annotation wrappers,
 * collecting every element and group inside them regardless of depth. Validation and type lookup
 * check direct elements first, then hand each nested group to Schemata, which recurses back into
 * other Group instances. Dumping uses a static list shared by all instances to keep recursive
 * groups from expanding forever.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator;

[Serializable]
internal class Group {
  /// <summary>
  /// Static and shared by every Group. It holds "name:namespace" keys of groups whose dump is
  /// currently in progress further up the call stack.
  /// </summary>
  private static readonly List<string> published = [];
  private readonly string name;
  private readonly string namespaceUri;
  private readonly Hashtable elements = [];
  private readonly Hashtable groupes = [];

  public string Name => this.name;

  public string Namespace => this.namespaceUri;

  public ICollection Elements => this.elements.Values;

  public ICollection Groups => this.groupes.Values;

  internal Group(string name, string namespaceuri) {
    this.name = name;
    this.namespaceUri = namespaceuri;
  }


  internal static Group ReadGroup(XmlTextReader schema) {
    var isEmpty = schema.IsEmptyElement;
    if (schema.MoveToAttribute("name")) {
      var groupName = schema.Value;
      var group = new Group(groupName, SchemataCreator.Instance.TargetNamespace);
      if (isEmpty)
        return group;
      schema.Read();
      while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "group") {
        var nodeType = schema.NodeType;
        switch (nodeType) {
          case XmlNodeType.Element:
            switch (schema.LocalName) {
              // Wrapper tags are passed over without Skip, so their child elements are read by
              // this same loop. Their end tags are let through by the EndElement case below, and
              // only the group end tag stops the loop.
              case "sequence":
                break;
              case "choice":
                break;
              case "annotation":
                break;
              case "group":
                // A nested group consumes its own content through its end tag, so the loop's Read
                // then moves past it.
                var subGroup = ReadGroup(schema);
                if (subGroup == null)
                  throw new NotHandledSchemaPartException();
                group.AddGroup(subGroup);
                break;
              case "element":
                var element = Element.ReadElement(schema);
                if (element == null)
                  throw new NotHandledSchemaPartException();
                group.AddElement(element);
                break;
              default:
                throw new NotHandledSchemaPartException();
            }
            break;
          case XmlNodeType.Whitespace:
          case XmlNodeType.SignificantWhitespace:
          case XmlNodeType.EndElement:
            break;
          default:
            throw new NotHandledSchemaPartException();
        }

        schema.Read();
      }

      return group;
    }
    // A group element with neither name nor ref yields null, which the caller turns into
    // NotHandledSchemaPartException.
    if (!schema.MoveToAttribute("ref"))
      return null;
    var nsName = Common.GetNS_Name(schema.Value);
    // Inside a ref, choice and annotation children are skipped whole, so their elements are not
    // collected.
    var referencedGroup = new Group(nsName[1], nsName[0]);
    if (isEmpty)
      return referencedGroup;
    schema.Read();
    while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "group") {
      var nodeType = schema.NodeType;
      switch (nodeType) {
        case XmlNodeType.Element:
          var localName = schema.LocalName;
          if (localName == "choice" || localName == "annotation") {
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

    return referencedGroup;
  }

  /// <summary>
  /// Unlike AddGroup, a repeated element name throws instead of being ignored. This also happens
  /// when two wrapper branches declare the same element.
  /// </summary>
  internal void AddElement(Element e) {
    if (this.elements.ContainsKey(e.Name))
      throw new Exception("Allready defined name.");
    this.elements.Add(e.Name, e);
  }

  internal void AddGroup(Group g) {
    if (this.groupes.ContainsKey(g.Name))
      return;
    this.groupes.Add(g.Name, g);
  }


  /// <summary>
  /// A direct match succeeds only if the element's namespace equals actns, and a mismatch returns
  /// false without searching nested groups. Otherwise each nested group is tried through Schemata,
  /// in Hashtable order, until one accepts the tag.
  /// </summary>
  internal bool Validate(string actns, string acttag, Schemata schemata) {
    var flag = false;
    if (!this.elements.ContainsKey(acttag))
      flag = true;
    if (!flag)
      return !((this.elements[acttag] as Element).Namespace != actns);

    foreach (DictionaryEntry entry in this.groupes) {
      if (schemata.ValidateTag(actns, acttag, entry.Value as Group))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Looks for the supplied tag in the current schema tree,
  /// to find out that the tag is allowed to be in an
  /// extension namespace.
  /// </summary>
  internal bool ValidateTagInExtensionNs(string acttag) {
    // Matches by name only, ignoring namespace, and descends through nested groups directly rather
    // than through Schemata.
    foreach (Element t in this.elements.Values)
      if (t.Name == acttag)
        return true;

    foreach (Group t in this.groupes.Values)
      if (t.ValidateTagInExtensionNs(acttag))
        return true;

    return false;
  }

  internal ValidatorReturnStruct FindTypeNameForTag(
    string actns,
    string acttag,
    Schemata schemata) {
    var returnStruct = new ValidatorReturnStruct {
      Result = null,
      Valid = false
    };
    var flag = false;
    if (!this.elements.ContainsKey(acttag))
      flag = true;
    if (!flag) {
      var element = this.elements[acttag] as Element;
      // A direct match in the wrong namespace throws rather than returning Valid false.
      if (element.Namespace != actns)
        throw new Exception("Namespaces do not match.");
      // A null type name means the member is a ref. Its type is taken from the global declaration
      // of the same name in Schemata.
      if (element.TypeName == null) {
        var typeNameForTag = schemata.FindTypeNameForTag(element.Namespace, element.Name, null, null);
        return typeNameForTag;
      }
      returnStruct.Valid = true;
      returnStruct.Result = element.TypeName;
      return returnStruct;
    }
    // Nested groups are searched through Schemata. The first result that is valid and non-null
    // wins; otherwise the result is invalid with a null Result.
    foreach (DictionaryEntry entry in this.groupes) {
      var tagInGroupe = schemata.FindTypeNameForTag(actns, acttag, entry.Value as Group);
      if (tagInGroupe.Valid && tagInGroupe.Result != null) {
        returnStruct.Valid = true;
        returnStruct.Result = tagInGroupe.Result;
        return returnStruct;
      }
    }
    returnStruct.Valid = false;
    returnStruct.Result = null;
    return returnStruct;
  }

  internal void Dump(XmlTextWriter dest, Schemata schemata) {
    // If this group is already being dumped higher up the stack, only a bare GroupeRec with the
    // name is written, which ends the recursion for self-referencing groups.
    if (Group.published.Contains(this.name + ":" + this.namespaceUri)) {
      dest.WriteStartElement("GroupeRec");
      dest.WriteAttributeString("name", this.name);
      dest.WriteEndElement();
    } else {
      dest.WriteStartElement("GroupeRec");
      dest.WriteAttributeString("name", this.name);
      Group.published.Add(this.name + ":" + this.namespaceUri);
      foreach (DictionaryEntry entry in this.elements) {
        var element = entry.Value as Element;
        element.Dump(dest, schemata);
      }
      foreach (DictionaryEntry entry in this.groupes) {
        var group = entry.Value as Group;
        schemata.DumpGroup(group.Namespace, group.Name, dest);
      }
      // The key is removed once the subtree is written, so later uses of the same group elsewhere
      // expand fully again. A failed removal means the shared list is out of step and throws.
      if (!Group.published.Remove(this.name + ":" + this.namespaceUri))
        throw new Exception();
      dest.WriteEndElement();
    }
  }
}
