using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Represents an XML element for which we need to make a translation of the text enclosed.
    /// </summary>
    public class TransUnitElement : ITransUnitObject, IComparable
    {
        public const string Att_Val = "val";

        string name;
        string type;
        string namespaceURI;
        bool isempty;
        bool isclose;
        bool isSimpleToken;
        public List<TransUnitAttribute> Attributes { get { return atts; } }
        public List<ITransUnitObject> Childs { get { return childs; } }
        List<TransUnitAttribute> atts = new List<TransUnitAttribute>();
        /// <summary>
        /// Contains TransUnitElement instances for child elements, or TransUnitTexts for text nodes.
        /// </summary>
        List<ITransUnitObject> childs = new List<ITransUnitObject>();

        public string Name { get { return name; } }
        public string LocalName
        {
            get
            {
                if (name.IndexOf(':') != -1)
                {
                    var local = name.Substring(name.IndexOf(':') + 1);
                    return local;
                }
                return name;
            }
        }
        public string Type { get { return type; } }
        public string NamespaceURI { get { return namespaceURI; } }
        public bool IsEmpty { get { return isempty; } }
        public bool IsClose { get { return isclose; } }
        public bool IsSimpleToken { get { return isSimpleToken; } }

        /// <summary>
        /// Creates a TransUnitElement corresponding to a parsed or converted token.
        /// </summary>
        /// <param name="name">Element name.</param>
        /// <param name="namespaceURI">Namespace URI for the element.</param>
        /// <param name="isempty">Is it an empty element?</param>
        /// <param name="type">Type of the element.</param>
        public TransUnitElement(string name, string namespaceURI, bool isempty = false, string type = null)
            : this(name, namespaceURI, isempty, false, false, type)
        { }

        /// <summary>
        /// Creates a TransUnitElement corresponding to a parsed or converted token.
        /// </summary>
        /// <param name="name">Element name.</param>
        /// <param name="namespaceURI">Namespace URI for the element.</param>
        /// <param name="isempty">Is it an empty element?</param>
        /// <param name="isclose">Is it a closing element?</param>
        /// <param name="isSimpleToken">Is it a simple token element?</param>
        /// <param name="type">Type of the element.</param>
        public TransUnitElement(string name, string namespaceURI, bool isempty, bool isclose, bool isSimpleToken, string type = null)
        {
            this.name = name;
            this.namespaceURI = namespaceURI;
            this.isempty = isempty;
            this.isclose = isclose;
            this.isSimpleToken = isSimpleToken;
            this.type = type;
        }
        public void AddAttribute(TransUnitAttribute a)
        {
            atts.Add(a);
        }
        /// <summary>
        /// Adds the given element to the end of the child list.
        /// </summary>
        public void AddElement(TransUnitElement e)
        {
            childs.Add(e);
        }
        /// <summary>
        /// Adds the given element to the beginning of the child list.
        /// </summary>
        public void AddElementToBeginning(TransUnitElement e)
        {
            childs.Insert(0, e);
        }

        /// <summary>
        /// Writes this element into the given XML file that is aimed as an in-translated document.
        /// </summary>
        /// <param name="rentazo_trans">XML file aimed as an in-translated document.</param>
        /// <param name="ConvertedTagNames">Names of inline tags in transform attribute form.</param>
        public void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames)
        {
            // Inline tags listed in transform form are written as raw markup with their own names
            // and attributes. The "struct-" prefix is stripped before the lookup, so structural
            // and inline variants match the same entry.
            if (ConvertedTagNames.Contains(GetInlineName(LocalName)))
            {
                if (this.isclose)
                {
                    rentazo_trans.WriteRaw("</" + this.name + ">");
                }
                else
                {
                    rentazo_trans.WriteRaw("<" + this.name);

                    foreach (TransUnitAttribute att in this.atts)
                    {
                        rentazo_trans.WriteRaw(" " + att.Name + "=\"");
                        // WriteRaw does no escaping, so the value is escaped here by hand; "&" is
                        // replaced first so the entities added after it are not escaped again.
                        rentazo_trans.WriteRaw(att.Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;"));
                        rentazo_trans.WriteRaw("\"");
                    }
                    if (this.isempty) rentazo_trans.WriteRaw("/");
                    rentazo_trans.WriteRaw(">");
                }
            }
            else if (LocalName == "fld" || LocalName == "struct-fld")
            {
                bool hasAtt = false;
                // The "oc" default is always overwritten, because a missing fldtype throws before
                // it could be used.
                ExplodedTagPairingType type = ExplodedTagPairingType.oc;
                foreach (TransUnitAttribute att in this.atts)
                {
                    if (att.Name == Att_Fldtype)
                    {
                        hasAtt = true;
                        if (att.Value == ExplodedTagPairingType.oc.ToString())
                        {
                            type = ExplodedTagPairingType.oc;
                        }
                        else if (att.Value == ExplodedTagPairingType.o.ToString())
                        {
                            type = ExplodedTagPairingType.o;
                        }
                        else if (att.Value == ExplodedTagPairingType.c.ToString())
                        {
                            type = ExplodedTagPairingType.c;
                        }
                        else
                        {
                            throw new Exception("Unexpected value.");
                        }
                    }
                }
                if (!hasAtt)
                {
                    throw new Exception("Fldtype attribute missing.");
                }
                switch (type)
                {
                    case ExplodedTagPairingType.c:
                        // A "c" marker closes the element opened by the earlier "o" marker, so the
                        // writer must still have that element open.
                        rentazo_trans.WriteEndElement();
                        break;
                    case ExplodedTagPairingType.o:
                    case ExplodedTagPairingType.oc:
                        // The whole native form, children included, goes into the val attribute so
                        // it can be restored after translation.
                        string val = ToString();
                        // Everything up to the last colon is dropped; names without a colon are
                        // kept whole, because LastIndexOf returns -1 and the substring starts at
                        // 0.
                        string newName = this.name.Substring(this.name.LastIndexOf(':') + 1);

                        rentazo_trans.WriteStartElement(newName);
                        rentazo_trans.WriteAttributeString(Att_Val, val);
                        if (type == ExplodedTagPairingType.oc)
                        {
                            rentazo_trans.WriteEndElement();
                        }
                        break;
                    default:
                        throw new Exception("Unexpected type.");
                }
            }
            else
            {
                string val = ToString();

                string newName = name.Substring(name.LastIndexOf(':') + 1);

                if (this.isclose)
                {
                    rentazo_trans.WriteEndElement();

                }
                else
                {
                    rentazo_trans.WriteStartElement(newName);
                    rentazo_trans.WriteAttributeString(Att_Val, val);
                    // A simple token that is neither a close nor empty stays open in the writer, so
                    // later content nests inside it until a matching close token calls WriteEndElement.
                    if (!isSimpleToken || isempty)
                    {
                        rentazo_trans.WriteEndElement();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the native OpenXML form of this element.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<");
            if (this.IsClose)
                sb.Append("/");
            sb.Append(name);
            foreach (TransUnitAttribute att in this.atts)
            {
                // The escaping order keeps "&" first for the same reason as in SaveConvertedForm.
                sb.Append(" " + att.Name + "=\"" + att.Value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;") + "\"");
            }
            if (isempty)
                sb.Append("/");
            sb.Append(">");
            // Children and an end tag are written only for a full element; for tokens, empty
            // elements and close markers the tag itself is the whole form.
            if (!this.isempty && !this.isclose && !this.isSimpleToken)
            {
                foreach (ITransUnitObject child in this.childs)
                {
                    sb.Append(child.ToString());
                }
                sb.Append("</" + name + ">");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Explodes tags if necessary.
        /// </summary>
        public List<ITransUnitObject> GetExplodedTagForm()
        {
            List<ITransUnitObject> list = new List<ITransUnitObject>();
            switch (this.LocalName)
            {
                case "fld":
                    if (ContainsText)
                    {
                        // A field with text is split into three pieces so the text between the
                        // markers can be translated; the fldtype attribute records which piece
                        // each marker is.
                        atts.Add(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.o.ToString()));

                        // The exploded form keeps only the text of the last child, so that child
                        // must be an a:t holding exactly one text node; anything else aborts the
                        // explosion rather than losing content.
                        if (!(childs[childs.Count - 1] is TransUnitElement) || (childs[childs.Count - 1] as TransUnitElement).LocalName != "t")
                        {
                            throw new Exception("a:t tag missing.");
                        }
                        TransUnitText text = null;
                        if ((childs[childs.Count - 1] as TransUnitElement).childs.Count == 1 && (childs[childs.Count - 1] as TransUnitElement).childs[0] is TransUnitText)
                        {
                            text = (childs[childs.Count - 1] as TransUnitElement).childs[0] as TransUnitText;
                        }
                        if (text == null)
                        {
                            throw new Exception("Text missing from fld tag.");
                        }
                        list.Add(this);
                        list.Add(text);
                        // The a:t child is dropped from this element because its text now travels
                        // separately in the list; GetImplodedTagForm rebuilds an a:t around the
                        // following text when the field is rejoined.
                        childs.RemoveAt(childs.Count - 1);
                        // The closing marker is a close simple token carrying fldtype "c"; the
                        // output order is always this element with fldtype "o", then the text,
                        // then this marker.
                        TransUnitElement ending = new TransUnitElement("fld", null, false, true, true, null);
                        ending.AddAttribute(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.c.ToString()));
                        list.Add(ending);
                    }
                    else
                    {
                        // A field without text stays whole and is marked "oc" so rejoining knows
                        // it has no partner marker.
                        atts.Add(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.oc.ToString()));
                        list.Add(this);
                    }
                    break;
                default:
                    list.Add(this);
                    break;
            }
            return list;
        }

        /// <summary>
        /// Implodes tags if necessary. Returns a list of warnings to be displayed.
        /// </summary>
        public List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<ErrorWarningDescription> warningIDs)
        {
            // warningIDs stays null unless a misplaced field is found, so callers must check it
            // for null and not only for an empty list.
            warningIDs = null;
            if (LocalName != "fld")
            {
                return list;
            }
            // If this element is not in the list, counter ends equal to list.Count; the bounds
            // checks below then treat it as having no following text, and the "c" branch would
            // remove at an index past the end.
            int counter = 0;
            for (; counter < list.Count; counter++)
            {
                if (list[counter] == this)
                    break;
            }
            bool hasAttr = false;
            ExplodedTagPairingType type = ExplodedTagPairingType.c;
            TransUnitAttribute attToRemove = null;
            foreach (TransUnitAttribute att in this.atts)
            {
                if (att.Name == Att_Fldtype)
                {
                    hasAttr = true;
                    if (att.Value == ExplodedTagPairingType.c.ToString())
                    {
                        type = ExplodedTagPairingType.c;
                    }
                    else if (att.Value == ExplodedTagPairingType.o.ToString())
                    {
                        type = ExplodedTagPairingType.o;
                    }
                    else if (att.Value == ExplodedTagPairingType.oc.ToString())
                    {
                        type = ExplodedTagPairingType.oc;
                    }
                    else
                    {
                        throw new Exception("Unexpected value.");
                    }
                    attToRemove = att;
                }
            }
            if (!hasAttr)
            {
                throw new Exception("FLDTYPE att missing.");
            }
            // The fldtype attribute exists only in the exploded form, so it is removed before the
            // element is written back in native form.
            atts.Remove(attToRemove);
            switch (type)
            {
                case ExplodedTagPairingType.oc:
                    warningIDs = null;
                    return list;
                case ExplodedTagPairingType.o:
                    //We are starting the fld element. Therefore implode till we encounter a "c" fldtype fld element.
                    {
                        // An empty text stands in when no text follows the opening marker, so the
                        // rebuilt a:t is never empty of children.
                        TransUnitText text = new TransUnitText("");
                        if (counter < list.Count - 1 && list[counter + 1] is TransUnitText)
                        {
                            //There is the rest of the implosion.
                            text = list[counter + 1] as TransUnitText;
                        }
                        TransUnitElement t = new TransUnitElement("a:t", null, false, false, false, null);
                        t.childs.Add(text);
                        childs.Add(t);

                        //First check if there are corrupt start or end markers for the fld element.
                        bool warning = false;
                        // No text right after the "o" marker means the field was split apart
                        // during translation, which is reported as a misplaced field.
                        if (counter >= list.Count - 1 || !(list[counter + 1] is TransUnitText))
                        {
                            warning = true;
                        }
                        if (!warning)
                        {
                            //Check if the o fldtype fld element is followed by a c fldtype fld element.
                            if (counter >= list.Count - 2
                                || !(list[counter + 2] is TransUnitElement)
                                || (list[counter + 2] as TransUnitElement).LocalName != "fld"
                                )
                            {
                                warning = true;
                            }
                            else
                            {
                                TransUnitElement elem = list[counter + 2] as TransUnitElement;
                                foreach (TransUnitAttribute att in elem.atts)
                                {
                                    if (att.Name == Att_Fldtype)
                                    {
                                        if (att.Value != ExplodedTagPairingType.c.ToString())
                                        {
                                            warning = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (warning)
                        {
                            warningIDs = new List<ErrorWarningDescription>();
                            warningIDs.Add(
                                new ErrorWarningDescription(FldMissPlaceWarningCode, new ErrorWarningData()));
                        }

                        // The text is removed first, so the closing marker moves to counter + 1
                        // and is found by the check that follows.
                        if (counter < list.Count - 1 && list[counter + 1] is TransUnitText)
                        {
                            list.RemoveAt(counter + 1);
                        }
                        if (counter < list.Count - 1 && (list[counter + 1] is TransUnitElement) && (list[counter + 1] as TransUnitElement).LocalName == "fld")
                        {
                            TransUnitElement elem = list[counter + 1] as TransUnitElement;
                            foreach (TransUnitAttribute att in elem.atts)
                            {
                                if (att.Name == Att_Fldtype)
                                {
                                    // Only a "c" marker is removed; any other fld that follows
                                    // stays in the list.
                                    if (att.Value == ExplodedTagPairingType.c.ToString())
                                    {
                                        list.RemoveAt(counter + 1);
                                    }
                                }
                            }
                        }

                    }
                    return list;
                // A "c" marker reached by itself has no opening marker before it, so it is dropped
                // and a misplaced warning is returned.
                case ExplodedTagPairingType.c:
                    warningIDs = new List<ErrorWarningDescription>();
                    warningIDs.Add(
                        new ErrorWarningDescription(
                            FldMissPlaceWarningCode, new ErrorWarningData()));
                    list.RemoveAt(counter);
                    return list;
                default:
                    throw new Exception("Unexpected type.");
            }
        }
        /// <summary>
        /// How the original a:fld xml tag will be exploded into pieces
        /// </summary>
        public enum ExplodedTagPairingType { o, c, oc }
        /// <summary>
        /// Name of the attribute for a:fld exploded tags
        /// </summary>
        public const string Att_Fldtype = "fldtype";
        /// <summary>
        /// Warning code for field tag missplaced warnings
        /// </summary>
        public const int FldMissPlaceWarningCode = 1001;

        /// <summary>
        /// Adds the given transform type to this tag as an attribute.
        /// </summary>
        /// <param name="type">Transform type to include.</param>
        public void AddTransformAttribute(ExITagType type)
        {
            AddTransformAttribute(type, "transform");
        }
        /// <summary>
        /// Adds the given transform type to this tag as an attribute.
        /// </summary>
        /// <param name="type">Transform type to include.</param>
        /// <param name="attname">Name of the attribute to include.</param>
        public void AddTransformAttribute(ExITagType type, string attname)
        {
            switch (type)
            {
                case ExITagType.Close:
                    this.AddAttribute(new TransUnitAttribute(attname, null, "close"));
                    break;
                case ExITagType.Open:
                    this.AddAttribute(new TransUnitAttribute(attname, null, "open"));
                    break;
                case ExITagType.OpenClose:
                    this.AddAttribute(new TransUnitAttribute(attname, null, "openclose"));
                    break;
                default:
                    throw new Exception("Unexpected transform type.");
            }
        }

        /// <summary>
        /// Renames the tag.
        /// </summary>
        /// <param name="name">New name of the tag.</param>
        public void RenameTag(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Is there text content in this element or any subelement?
        /// </summary>
        public bool ContainsText
        {
            get
            {
                foreach (ITransUnitObject o in childs)
                {
                    if (o.ContainsText)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes the tags to be removed and lifts all elements: recursively, throws away all elements which are in the first list, and changes
        /// all elements which are in the second list to simple tokens. Returns a element list instead of this, in case the whole element should
        /// be replaced with something else.
        /// </summary>
        /// <param name="tagNamesToLiftAndRemove"></param>
        /// <param name="tagNamesToLiftAndPreserve"></param>
        /// <param name="processStoppingTags"></param>
        public List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLiftAndRemove, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags)
        {
            List<ITransUnitObject> l = new List<ITransUnitObject>();

            // An element named in processStoppingTags is returned untouched, children included,
            // and nothing below it is lifted.
            if (processStoppingTags.Contains(LocalName))
            {
                l.Add(this);
                return l;
            }

            //Go inside
            foreach (ITransUnitObject obj in childs)
            {
                l.AddRange(obj.RemoveAndLiftTags(tagNamesToLiftAndRemove, tagNamesToLiftAndPreserve, processStoppingTags));
            }

            //Check lifting tags
            if (tagNamesToLiftAndRemove.Contains(name))
            {
                //This element is removed, but its childs have been lifted.
                return l;
            }
            else if (tagNamesToLiftAndPreserve.Contains(name))
            {
                //This element should be preserved as a simple token.
                if (l.Count == 0)
                {
                    if (this.isSimpleToken)
                    {
                        List<ITransUnitObject> l2 = new List<ITransUnitObject>();
                        l2.Add(this);
                        return l2;
                    }
                    else
                    {
                        isempty = true;
                        List<ITransUnitObject> l3 = new List<ITransUnitObject>();
                        l3.Add(this);
                        return l3;
                    }
                }
                else
                {
                    // The element becomes an open marker followed by its lifted content and a
                    // matching close marker, so its span survives in flat form.
                    this.isSimpleToken = true;
                    childs.Clear();

                    List<ITransUnitObject> l2 = new List<ITransUnitObject>();
                    l2.Add(this);
                    l2.AddRange(l);
                    l2.Add(
                        new TransUnitElement(name, null, false, true, true, null)
                        );
                    return l2;
                }
            }
            else
            {
                // Lifted content replaces the children, so removed descendants vanish and their
                // content moves up one level.
                childs.Clear();
                childs.AddRange(l);
                List<ITransUnitObject> l2 = new List<ITransUnitObject>();
                l2.Add(this);
                return l2;
            }
        }

        /// <summary>
        /// Inserts end markers for range containing tags.
        /// </summary>
        public void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags)
        {
            if (processStoppingTags.Contains(LocalName))
            {
                return;
            }

            //Go inside.
            for (int i = 0; i < childs.Count; i++)
            {
                childs[i].InsertEndRangeIndicators(rangeParents, rangetags, processStoppingTags);
            }

            //Check if this is a range parent
            if (rangeParents.Contains(LocalName))
            {
                List<string> tags = new List<string>();
                foreach (ITransUnitObject child in childs)
                {
                    if (child is TransUnitElement && rangetags.Contains((child as TransUnitElement).LocalName))
                    {
                        tags.Add((child as TransUnitElement).LocalName);
                    }
                }
                // End indicators are appended in reverse order of the range tags, so ranges close
                // innermost first. Example: tags A, B give BRangeEndIndicator, then
                // ARangeEndIndicator.
                for (int i = tags.Count - 1; i >= 0; i--)
                {
                    childs.Add(
                        new TransUnitElement(tags[i] + "RangeEndIndicator", null, true, false, true, null)
                        );
                }
            }
        }

        /// <summary>
        /// Is this node the kind of node whose content could be imported?
        /// </summary>
        public bool IsImportableContent
        {
            get
            {
                return !NonImportedTags.Contains(name);
            }
        }

        /// <summary>
        /// All element and attribute names with : namespace separators have to be changed to another symbol, so that we do not
        /// break the structure of the file when we write it out as xml.
        /// </summary>
        public void RemoveNamespaceSeparator()
        {
            //Change element separators.
            int index = name.IndexOf(":");
            // Only the first colon is replaced. RestoreNamespaceSeparator turns back the first
            // underscore, so a name that already had an underscore before its colon does not
            // round-trip.
            if (index >= 0)
            {
                name = name.Remove(index, 1);
                name = name.Insert(index, "_");
            }

            //Change namespaces in att names
            foreach (TransUnitAttribute att in atts)
            {
                att.RemoveNamespaceSeparator();
            }

            //Change namespaces in childs
            foreach (ITransUnitObject child in childs)
            {
                child.RemoveNamespaceSeparator();
            }
        }
        /// <summary>
        /// The original separator should be restored.
        /// </summary>
        public void RestoreNamespaceSeparator()
        {
            //Change element separators.
            int index = name.IndexOf("_");
            if (index >= 0)
            {
                name = name.Remove(index, 1);
                name = name.Insert(index, ":");
            }

            //Change namespaces in att names
            foreach (TransUnitAttribute att in atts)
            {
                att.RestoreNamespaceSeparator();
            }

            //Change namespaces in childs
            foreach (ITransUnitObject child in childs)
            {
                child.RestoreNamespaceSeparator();
            }
        }

        /// <summary>
        /// Returns a tag list, where every tag that has children is turned into a start and end markers.
        /// </summary>
        /// <param name="noFlatTagnames">Names of tags that should not be flattened out.</param>
        public List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames)
        {
            if (isSimpleToken || isempty || noFlatTagnames.Contains(LocalName))
            {
                List<ITransUnitObject> l = new List<ITransUnitObject>();
                l.Add(this);
                return l;
            }
            List<ITransUnitObject> retv = new List<ITransUnitObject>();
            // The opening marker is a cloned simple token with no children; the children follow it
            // in the flat list as separate entries.
            TransUnitElement opening = this.Clone() as TransUnitElement;
            opening.childs.Clear();
            opening.isSimpleToken = true;
            retv.Add(opening);
            foreach (ITransUnitObject child in childs)
            {
                retv.AddRange(child.FlattenStructure(noFlatTagnames));
            }
            TransUnitElement closing = new TransUnitElement(name, null, false, true, true, null);
            // A w:sdt without an id gets a "withoutId" flag on its closing marker, because the
            // close marker has no attributes of its own to identify it by.
            if(opening.Name == "w:sdt")
            {
                if(!opening.HasAttribute("id"))
                {
                    closing.Attributes.Add(new TransUnitAttribute("withoutId", "", "true"));
                }
            }
            retv.Add(closing);
            return retv;
        }

        /// <summary>
        /// Returns the XML char encoded contents of the element.
        /// </summary>
        /// <param name="changeNamespaceSeparator">Should namespace separators from OpenXML be changed?</param>
        /// <returns></returns>
        public string GetXmlValue(bool changeNamespaceSeparator)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('<');
            if (isclose)
            {
                sb.Append('/');
            }

            //Add element name
            var xmlName = name;
            if (changeNamespaceSeparator)
            {
                //Change element separators.
                int separatorIndex = xmlName.IndexOf(":");
                if (separatorIndex >= 0)
                {
                    xmlName = xmlName.Remove(separatorIndex, 1);
                    xmlName = xmlName.Insert(separatorIndex, "_");
                }
            }
            sb.Append(xmlName);

            foreach (TransUnitAttribute att in atts)
            {
                sb.Append(att.GetXmlValue(changeNamespaceSeparator));
            }
            if (isempty)
            {
                sb.Append('/');
            }

            sb.Append('>');

            if (!isempty && !isclose && !isSimpleToken)
            {
                foreach (ITransUnitObject child in childs)
                {
                    sb.Append(child.GetXmlValue(changeNamespaceSeparator));
                }

                // The end tag uses the same name as the start tag.
                sb.Append("</" + xmlName + ">");
            }
            return sb.ToString();
        }

        public string GetXmlValue()
        {
            return GetXmlValue(false);
        }

        /// <summary>
        /// Removes the namespace information from the given tag.
        /// </summary>
        /// <param name="removedNamespaces"></param>
        public void LooseNamespace(RemovedNamespaceBag removedNamespaces)
        {
            RemovedNamespaceElement removedNamespace = null;
            //Add namespace for tag
            if (Name.IndexOf("mq:") != 0)
            {
                int index = name.LastIndexOf(":");
                // Close tags are stripped of their prefix but not recorded, so each element's
                // namespace is recorded once, from its opening tag.
                if (!IsClose && index != -1)
                {
                    string prefix = name.Substring(0, index);
                    removedNamespace = new RemovedNamespaceElement(new RemovedNamespaceObject(LocalName, NamespaceURI, prefix));
                    removedNamespaces.RemoveNamespaceFromTag(removedNamespace);
                }
                //Remove namespaces from name
                name = LocalName;
            }

            //Pass this along all tags
            foreach (ITransUnitObject child in childs)
            {
                child.LooseNamespace(removedNamespaces);
            }

            foreach (TransUnitAttribute att in atts)
            {
                // Attributes run after the rename, so they receive the element's local name and
                // the namespace record made for it, which is null for close tags and unprefixed
                // names.
                att.LooseNamespace(removedNamespaces, removedNamespace, LocalName);
            }
        }

        /// <summary>
        /// Adds back removed namespace information to tag
        /// </summary>
        /// <param name="removedNamespaces"></param>
        public void RegainNamespace(RemovedNamespaceBag removedNamespaces)
        {
            string currentTagName = Name;

            // Only this element is handled; unlike LooseNamespace, children are not visited here.
            string nameSpace = removedNamespaces.GetNamespaceForTag(currentTagName);
            if (nameSpace != null)
            {
                RenameTag(string.Format("{0}:{1}", nameSpace, currentTagName));
            }

            foreach (TransUnitAttribute attribute in Attributes)
            {
                attribute.RegainNamespace(removedNamespaces, currentTagName);
            }
        }

        /// <summary>
        /// Writes this element into the given XML file in the simple xml transfer format where the namespace separator is changes to _.
        /// </summary>
        public void WriteSimpleXmlForm(XmlTextWriter dest, IDictionary<string, string> namespacesInOriginScope = null)
        {
            WriteSimpleXmlForm(dest, false, namespacesInOriginScope);
        }

        /// <summary>
        /// Writes this element into the given XML file in the simple xml transfer format where the namespace separator is changes to _.
        /// </summary>
        public void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator, IDictionary<string, string> namespacesInOriginScope = null)
        {
            if (isSimpleToken)
            {
                string tag = GetXmlValue(changeNamespaceSeparator);
                xml.WriteRaw(tag);
            }
            else
            {
                var xmlName = Name;
                if (changeNamespaceSeparator)
                {
                    //Change element separators.
                    int separatorIndex = xmlName.IndexOf(":");
                    if (separatorIndex >= 0)
                    {
                        xmlName = xmlName.Remove(separatorIndex, 1);
                        xmlName = xmlName.Insert(separatorIndex, "_");
                    }
                }

                // Prefixes in the original scope that the writer cannot resolve yet are declared
                // as xmlns attributes on this element. Existing declarations are not duplicated,
                // and they are added to the front of the list.
                if (namespacesInOriginScope != null)
                {
                    var prefixes = new HashSet<string>();
                    foreach (var n in namespacesInOriginScope)
                    {
                        if (!prefixes.Contains(n.Key) && xml.LookupPrefix(n.Value) == null)
                        {
                            prefixes.Add(n.Key);
                        }
                    }

                    foreach (var p in prefixes)
                    {
                        var nsDefiningAttName = "xmlns:" + p;
                        if (!this.atts.Any(x => x.Name == nsDefiningAttName))
                        {
                            this.atts.Insert(0, new TransUnitAttribute("xmlns:" + p, null, namespacesInOriginScope[p]));
                        }
                    }
                }

                xml.WriteStartElement(xmlName);

                foreach (TransUnitAttribute att in Attributes)
                {
                    att.WriteSimpleXmlForm(xml, changeNamespaceSeparator);
                }

                // Empty elements end with WriteEndElement and so come out self-closing. Other
                // elements use WriteFullEndElement, so a separate end tag is written even when
                // there are no children.
                if (IsEmpty)
                {
                    xml.WriteEndElement();
                    return;
                }
                foreach (ITransUnitObject obj in Childs)
                {
                    (obj as ITransUnitObject).WriteSimpleXmlForm(xml, changeNamespaceSeparator);
                }

                xml.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Recreates the original element from the converted form that is in the given XML file.
        /// </summary>
        /// <param name="xmlr">XML file aimed as a trans unit XML.</param>
        public static TransUnitElement LoadConvertedForm(XmlTextReader xmlr, bool issimple)
        {
            // The converted form has no namespaces, so the namespace URI is set to an empty string
            // and the element type to null.
            TransUnitElement te = new TransUnitElement(xmlr.Name,
                "", //Tag loosing makes everything nameless
                xmlr.IsEmptyElement,
                xmlr.NodeType == XmlNodeType.EndElement,
                issimple,
                null);

            while (xmlr.MoveToNextAttribute()) // Read the attributes.
            {
                TransUnitAttribute tatt = new TransUnitAttribute(xmlr.Name,
                    "",
                    xmlr.Value);

                te.atts.Add(tatt);
            }

            // MoveToElement brings the reader back from the last attribute, so IsEmptyElement and
            // Read act on the element itself.
            xmlr.MoveToElement();

            // A simple token leaves the reader on its own node; the caller must advance it.
            if (issimple)
            {
                //Done here.
                return te;
            }

            if (xmlr.IsEmptyElement)
            {
                xmlr.Read();
                return te;
            }

            xmlr.Read();

            while (!xmlr.EOF)
            {
                // Reading stops at the first end tag with this name. Each nested element reads
                // through its own end tag, so a same-named child cannot end the parent early.
                if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.Name == te.name)
                {
                    xmlr.Read();
                    return te;
                }
                else
                {
                    switch (xmlr.NodeType)
                    {
                        case XmlNodeType.Element:
                            TransUnitElement te2 = TransUnitElement.LoadConvertedForm(xmlr, false);
                            te.childs.Add(te2);
                            break;
                        case XmlNodeType.Text:
                            TransUnitText ttext = new TransUnitText(xmlr.Value);
                            te.childs.Add(ttext);
                            xmlr.Read();
                            break;
                        default:
                            throw new Exception("Unexpected nodetype!");
                    }
                }
            }
            return te;
        }

        /// <summary>
        /// Writes an element into the given XmlTextWriter that reverts it to original state.
        /// </summary>
        /// <param name="dest">Object that represents rentazo-trans.xml.</param>
        public void SaveRevertedForm(XmlTextWriter dest, string parentname)
        {
            if (isclose)
            {
                dest.WriteEndElement();
                return;
            }
            dest.WriteStartElement(name);
            foreach (TransUnitAttribute att in atts)
            {
                dest.WriteAttributeString(att.Name, att.Value);
            }

            if (isempty)
            {
                dest.WriteEndElement();
                return;
            }

            foreach (ITransUnitObject child in childs)
            {
                child.SaveRevertedForm(dest, name);
            }

            // A simple token leaves its element open; the matching close token ends it later in
            // the sequence.
            if (!isSimpleToken)
            {
                dest.WriteEndElement();
            }
        }

        /// <summary>
        /// Adds the given text to this element (at the end of the childs array).
        /// </summary>
        public void AddText(TransUnitText t)
        {
            childs.Add(t);
        }

        /// <summary>
        /// Gets the cleaned form of this element without annotations and spellchecking related attributes.
        /// Returns null if this elment is to be fully removed.
        /// </summary>
        public ITransUnitObject GetCleanedForm()
        {
            TransUnitElement te = this.Clone() as TransUnitElement;

            //If type is null, then everything else in this element is null, hence unknown. We have to assume, that all 
            //attributes could be RentaZo analysis related.
            //also check namespace:
            if (te.type == null || te.type == "http://schemas.openxmlformats.org/drawingml/2006/main:CT_TextCharacterProperties" || te.type == ":")
            {
                for (int i = te.atts.Count - 1; i >= 0; i--)
                {
                    if (AttNamesToClear.Contains(te.atts[i].Name))
                    {
                        te.atts.RemoveAt(i);
                    }
                }
            }

            for (int i = te.childs.Count - 1; i >= 0; i--)
            {
                ITransUnitObject mto = te.childs[i].GetCleanedForm();

                //From the text character properties, remove languages of right-to-left scripts
                if (te.type == "http://schemas.openxmlformats.org/drawingml/2006/main:CT_TextCharacterProperties" && te.childs[i] is TransUnitElement && (te.childs[i] as TransUnitElement).LocalName == "rtl")
                {
                    mto = null;
                }

                if (mto == null)
                {
                    te.childs.RemoveAt(i);
                }
                else
                {
                    te.childs[i] = mto;
                }
            }
            // An element left with no attributes and no children is removed, unless it is flagged
            // empty, which keeps self-closing tags.
            if (te.atts.Count == 0 && te.childs.Count == 0 && !te.isempty)
            {
                return null;
            }
            return te;
        }

        /// <summary>
        /// Gets the simple text value of this element by going down the childs recursively, and 
        /// concatenating the character contents of every element and text.
        /// </summary>
        public string GetMergedSimpleText()
        {
            StringBuilder sb = new StringBuilder();

            foreach (ITransUnitObject child in childs)
            {
                sb.Append(child.GetMergedSimpleText());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates a deep copy of this object. Objects pointed by this object's atts and childs
        /// objects are also copied.
        /// </summary>
        public ITransUnitObject Clone()
        {
            TransUnitElement teClone = new TransUnitElement(this.name, this.namespaceURI, this.isempty, this.isclose, this.isSimpleToken, this.type);
            foreach (TransUnitAttribute att in this.atts)
            {
                teClone.atts.Add(att.Clone());
            }
            foreach (ITransUnitObject o in this.childs)
            {
                teClone.childs.Add(o.Clone());
            }
            return teClone;
        }

        /// <summary>
        /// Returns 0 if this element is equal to the given one, 1 otherwise.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is TransUnitElement))
            {
                return 1;
            }
            TransUnitElement tue = obj as TransUnitElement;
            if (tue.Name != this.name)
            {
                return 1;
            }
            if (this.childs.Count != tue.childs.Count)
            {
                return 1;
            }
            for(int i=0; i < this.childs.Count; i++)
            {
                if (this.childs[i].CompareTo(tue.childs[i]) != 0)
                {
                    return 1;
                }
            }
            if (this.atts.Count != tue.atts.Count)
            {
                return 1;
            }
            for (int i = 0; i < this.atts.Count; i++)
            {
                if (this.atts[i].CompareTo(tue.atts[i]) != 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Changes the name of this tag to structural tag.
        /// </summary>
        public void ChangeNameToStructural()
        {
            // With no colon, IndexOf gives -1, so ns is empty and the name just gets "struct-" in
            // front.
            string ns = name.Substring(0, name.IndexOf(':') + 1);
            string tagname = name.Substring(name.IndexOf(':') + 1);
            name = ns + "struct-" + tagname;
        }

        /// <summary>
        /// Removes the prefix conversion that was made in ChangeNameToStructural.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetInlineName(string name)
        {
            // Every occurrence of "struct-" is removed, not only a leading prefix.
            return name.Replace("struct-", "");
        }

        /// <summary>
        /// Gives back the value of the given attribute on this tag.
        /// </summary>
        /// <param name="attname">Name of the attribute.</param>
        /// <returns>The value of the attribute.</returns>
        public string GetAttributeValue(string attname)
        {
            return GetAttributeValue(attname, false);
        }
        /// <summary>
        /// Gives back the value of the given attribute on this tag.
        /// </summary>
        /// <param name="attname">Name of the attribute.</param>
        /// <param name="localname">Should only the local name of the attribute matched?</param>
        /// <returns>The value of the attribute.</returns>
        public string GetAttributeValue(string attname, bool localname)
        {
            foreach (TransUnitAttribute att in atts)
            {
                // The non-short-circuit "&" gives the same result as "&&" here; it just always
                // evaluates LocalName.
                if ((att.Name == attname && !localname) || (att.LocalName == attname & localname))
                {
                    return att.Value;
                }
            }
            throw new ApplicationException("Attribute not found.");
        }

        /// <summary>
        /// Adds a prefix to the name.
        /// </summary>
        /// <param name="prefix">Prefix to be added.</param>
        public void Prefix(string prefix)
        {
            this.name = prefix + ":" + this.name;
        }

        /// <summary>
        /// Changes the value of the attribute, that has the given local name.
        /// </summary>
        /// <param name="localname">Local name of the attribute.</param>
        /// <param name="value">New value of the attribute.</param>
        public void ChangeAttribute(string localname, string value)
        {
            for (int i = 0; i < atts.Count; i++)
            {
                // Despite the parameter name, this matches the full attribute name, prefix
                // included.
                if (atts[i].Name == localname)
                {
                    atts[i] = new TransUnitAttribute(atts[i].Name, null, value);
                    return;
                }
            }
            throw new Exception("The given attribute can not be found.");
        }
        public void AddLanguage(string langcode)
        {
            if (this.LocalName == "fld")
            {
                return;
            }
            if (this.LocalName == "rPr")
            {
                bool hasLang = false;
                foreach (TransUnitAttribute att in this.Attributes)
                {
                    // The existence test ignores case, but ChangeAttribute matches the exact name
                    // "lang", so an attribute named "Lang" makes it throw.
                    if (att.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "lang")
                    {
                        hasLang = true;
                        break;
                    }
                }
                if (hasLang)
                {
                    this.ChangeAttribute("lang", langcode);
                }
                else
                {
                    this.AddAttribute(new TransUnitAttribute("lang", null, langcode));
                }
            }
            foreach (ITransUnitObject o in this.childs)
            {
                o.AddLanguage(langcode);
            }
        }
        /// <summary>
        /// Removes prefix that was added during ChangeNameToStructural.
        /// </summary>
        public void RevertNameFromStructural()
        {
            this.name = GetInlineName(name);
        }
        /// <summary>
        /// For each attributes of the element, makes their XML escape sequence from their character values.
        /// </summary>
        public void EscapeAttributeValues()
        {
            foreach (TransUnitAttribute att in this.atts)
            {
                att.EscapeValue();
            }
        }

        /// <summary>
        /// Gives back the transform type of this element.
        /// </summary>
        /// <returns>Transform type of this element.</returns>
        public ExITagType GetTransformType()
        {
            return GetTransformType("transform");
        }
        /// <summary>
        /// Gives back the transform type of this element.
        /// </summary>
        /// <param name="attname">Name of the transform attribute. Should be a local attribute name.</param>
        /// <returns>Transform type of this element.</returns>
        public ExITagType GetTransformType(string attname)
        {
            foreach (TransUnitAttribute att in atts)
            {
                if (att.Name == attname)
                {
                    switch (att.Value)
                    {
                        // Both the short fldtype values and the long transform values are
                        // accepted. "oc" is not listed, so it throws.
                        case "o":
                        case "open":
                            return ExITagType.Open;
                        case "c":
                        case "close":
                            return ExITagType.Close;
                        case "openclose":
                            return ExITagType.OpenClose;
                        default:
                            throw new Exception("Unexpected type.");
                    }
                }
            }
            throw new ApplicationException("This tag has no transform attribute.");
        }
        /// <summary>
        /// Changes the type of this tag.
        /// </summary>
        /// <param name="iTagType">New type value.</param>
        public void ChangeType(ExITagType iTagType)
        {
            switch (iTagType)
            {
                case ExITagType.Close:
                    this.isclose = true;
                    this.isempty = false;
                    this.isSimpleToken = true;
                    break;
                case ExITagType.Open:
                    this.isclose = false;
                    this.isempty = false;
                    this.isSimpleToken = true;
                    break;
                case ExITagType.OpenClose:
                    this.isclose = false;
                    this.isempty = true;
                    this.isSimpleToken = true;
                    break;
                default:
                    // Unknown types leave the flags unchanged and raise no error.
                    return;
            }
        }

        /// <summary>
        /// Loads the TransUnitElement containing the given XML tag, which is typically a namespace declaration.
        /// </summary>
        /// <param name="xml"></param>
        public static ITransUnitObject ReadFromStream(XmlTextReader xml)
        {
            if (xml.NodeType != XmlNodeType.Element && xml.NodeType != XmlNodeType.Text
                && xml.NodeType != XmlNodeType.Whitespace && xml.NodeType != XmlNodeType.SignificantWhitespace)
            {
                throw new Exception("Unexpected nodetype.");
            }
            if (xml.NodeType != XmlNodeType.Element)
            {
                return new TransUnitText(xml.Value);
            }
            else
            {
                TransUnitElement te = new TransUnitElement(xml.Name, null, xml.IsEmptyElement, null);
                while (xml.MoveToNextAttribute()) // Read the attributes.
                {
                    TransUnitAttribute tatt = new TransUnitAttribute(xml.Name, null, xml.Value);
                    te.AddAttribute(tatt);
                }

                xml.MoveToElement();

                // An empty element leaves the reader on itself, and the caller advances it.
                if (xml.IsEmptyElement)
                {
                    return te;
                }

                xml.Read();

                // The loop stops at the end tag matching this name. Its EndElement case steps over
                // the end tags of child elements, which the recursive call leaves the reader on.
                while (xml.NodeType != XmlNodeType.EndElement || xml.Name != te.Name)
                {
                    switch (xml.NodeType)
                    {
                        case XmlNodeType.Element:
                            TransUnitElement te2 = TransUnitElement.ReadFromStream(xml) as TransUnitElement;
                            te.AddElement(te2);
                            // The recursive call leaves the reader on the child's end tag, or on
                            // the child itself if it was empty, so one Read moves past it.
                            xml.Read();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                            TransUnitText ttext = new TransUnitText(xml.Value);
                            te.AddText(ttext);
                            xml.Read();
                            break;
                        case XmlNodeType.EndElement:
                            xml.Read();
                            break;
                        default:
                            throw new Exception("Unexpected nodetype!");
                    }
                }
                return te;
            }
        }

        /// <summary>
        /// Gets the reference to a child element, that stands in this tag, or in any of its child elements.
        /// </summary>
        /// <param name="childName">Local name of the child to get from this tag element.</param>
        /// <returns>Reference to the child that is needed.</returns>
        public TransUnitElement GetChildReference(string childName)
        {
            foreach (ITransUnitObject child in childs)
            {
                if (child is TransUnitElement)
                {
                    TransUnitElement elem = child as TransUnitElement;
                    if (elem.LocalName == childName)
                    {
                        return elem;
                    }
                    else
                    {
                        TransUnitElement r = elem.GetChildReference(childName);
                        if (r != null)
                        {
                            return r;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the given reference from the tree (could occur in any child).
        /// Returns true if the reference was found and removed.
        /// </summary>
        /// <param name="toRemove">Reference to be removed from the unit structure.</param>
        public bool RemoveChildReference(TransUnitElement toRemove)
        {
            //in reverse order; probably the child being removed was just added to childs in diff
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                ITransUnitObject child = childs[i];
                if (child is TransUnitElement)
                {
                    TransUnitElement elem = child as TransUnitElement;
                    if (elem == toRemove)
                    {
                        childs.RemoveAt(i);
                        return true;
                    }
                    else
                    {
                        bool removed = elem.RemoveChildReference(toRemove);
                        if (removed)
                        {
                            return removed;
                        }
                    }
                }
            }
            return false;
        }
        public bool HasAttribute(string attname, bool treatLocal = false)
        {
            foreach (TransUnitAttribute att in atts)
            {
                if (att.Name == attname || (treatLocal && att.LocalName == attname))
                {
                    return true;
                }
            }
            return false;
        }
        public void RemoveAttribute(string attname, bool treatAsLocal = false)
        {
            for (int i = 0; i < atts.Count; i++)
            {
                if (atts[i].Name == attname || (treatAsLocal && atts[i].LocalName == attname))
                {
                    atts.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Sorts the atts array in the order of the attribute names.
        /// </summary>
        public void SortAttributes()
        {
            // OrderBy is a stable sort, so attributes sharing a local name keep their relative
            // order.
            this.atts = atts.OrderBy(
                a => a.LocalName
                ).ToList();
        }

        /// <summary>
        /// Returns true, if this element has a child with the given name.
        /// </summary>
        /// <param name="tagname">Name of the child.</param>
        public bool HasChild(string tagname)
        {
            foreach (ITransUnitObject child in this.childs)
            {
                if (child is TransUnitElement && (child as TransUnitElement).name == tagname)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true, if this element has a child or grandchild with the given name.
        /// </summary>
        /// <param name="tagname">Name of the child.</param>
        /// <param name="checkInChildren">If true, searches for the child in the grandchildren as well.</param>
        public bool HasChild(string tagname, bool checkInChildren = false)
        {
            foreach (ITransUnitObject child in this.childs)
            {
                if (child is TransUnitElement)
                {
                    if ((child as TransUnitElement).name == tagname)
                    {
                        return true;
                    }

                    if (checkInChildren && (child as TransUnitElement).Childs.Count > 0)
                    {
                        // The recursive call drops checkInChildren, so the search goes at most two
                        // levels deep.
                        var foundInChilds = (child as TransUnitElement).HasChild(tagname);
                        if (foundInChilds)
                        {
                            return foundInChilds;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns first child or grandchild of this element with the given name.
        /// </summary>
        /// <param name="tagname">Name of the child.</param>
        /// <param name="checkInChildren">If true, searches for the child in the grandchildren as well.</param>
        public TransUnitElement GetChildElement(string tagname, bool checkInChildren = false)
        {
            foreach (ITransUnitObject child in this.childs)
            {
                if (child is TransUnitElement)
                {
                    if ((child as TransUnitElement).name == tagname)
                    {
                        return (child as TransUnitElement);
                    }

                    if (checkInChildren && (child as TransUnitElement).Childs.Count > 0)
                    {
                        // As in HasChild, the nested call searches only one more level.
                        var foundInChilds = (child as TransUnitElement).GetChildElement(tagname);
                        if (foundInChilds != null)
                        {
                            return foundInChilds;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every text node from the tag tree, except those that are inside the specified element tags.
        /// </summary>
        /// <param name="textContainingTagnames"></param>
        public void RemoveTexts(string[] textContainingTagnames)
        {
            List<string> leaveoutTagnames = new List<string>(textContainingTagnames);

            // The filter is matched against the local name; text inside listed tags, and
            // everything below them, is kept.
            if (leaveoutTagnames.Contains(LocalName))
            {
                return;
            }

            for (int i = this.childs.Count - 1; i >= 0; i--)
            {
                if (this.childs[i] is TransUnitText)
                {
                    this.childs.RemoveAt(i);
                }
                else if (this.childs[i] is TransUnitElement)
                {
                    (this.childs[i] as TransUnitElement).RemoveTexts(textContainingTagnames);
                }
            }
        }

        /// <summary>
        /// Moves the attribute with the given local name to the end of the attribute list. Used for handling a problem with tabRel in paragraph properties.
        /// </summary>
        public bool moveAttributeToTheEnd(string attLocalName)
        {
            if (this.HasAttribute(attLocalName, true))
            {
                string val = this.GetAttributeValue(attLocalName, true);
                this.RemoveAttribute(attLocalName, true);
                // The attribute comes back with a "w:" prefix whatever prefix it had before.
                this.AddAttribute(new TransUnitAttribute("w:" + attLocalName, null, val));
                return true;
            }
            else
            {
                return false;
            }
        }

        static string[] NonImportedTags = new string[]{
            "b","i","underline-sng","underline-none","rtl-on","rtl-off"};

        static string[] AttNamesToClear = new string[]{
            "lang","smtClean","altLang","dirty","err","smtId","noProof"
        };
    }
}
