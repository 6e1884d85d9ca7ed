/*
 * Models one XML element of a translation unit as a mutable tree node: a name that may carry a
 * prefix, three flags (empty, close token, simple token), an attribute list and a child list that
 * holds elements and text. Trees are built by ReadFromStream or LoadConvertedForm, reshaped in
 * place by recursive methods that flatten, lift, clean, rename or prefix nodes, and written out by
 * SaveConvertedForm, SaveRevertedForm, WriteSimpleXmlForm or the string builders. The flags decide
 * what each writer emits: a simple token writes only its own start or end tag and leaves the
 * pairing to a later close token, and an empty element writes a self-closing tag. Field tags go
 * through GetExplodedTagForm, which adds a fldtype attribute, and later GetImplodedTagForm, which
 * reads that attribute and removes it, so the second expects the first to have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using RentaZo.DocConverterFramework.Sdk;
using System.Globalization;

namespace RentaZo.DocConverters.OpenXML.Common.Legacy
{
    public class TransUnitElement : ITransUnitObject, IComparable
    {
        #region support for exploded tags
        
        /// <summary>
        /// Attribute name that SaveConvertedForm uses to carry the whole serialized tag (from
        /// ToString) on each converted element.
        /// </summary>
        public const string Att_Val = "val";
        /// <summary>
        /// Attribute added to fld elements by GetExplodedTagForm and consumed by
        /// GetImplodedTagForm; its value is the ToString name of an ExplodedTagPairingType.
        /// </summary>
        public const string Att_Fldtype = "fldtype";
        
        /// <summary>
        /// Placed in warningIDs by GetImplodedTagForm when an exploded fld group is out of the
        /// expected open, text, close order, or when a lone close part is dropped.
        /// </summary>
        public const int FldMissPlaceWarningCode = 1001;
        /// <summary>
        /// o marks an opening fld part, c a closing part, and oc a self-contained field; the enum
        /// member names themselves are the attribute values compared against.
        /// </summary>
        public enum ExplodedTagPairingType { o, c, oc }
        #endregion
        /// <summary>
        /// Full name including any prefix, for example "a:fld"; RenameTag, Prefix, LooseNamespace
        /// and the structural and separator methods all change it in place.
        /// </summary>
        private string name;        
        private string type;
        private string namespaceURI;
        /// <summary>
        /// When set, writers emit a self-closing tag and skip the children.
        /// </summary>
        private bool isempty;
        /// <summary>
        /// Marks a stand-alone end tag; writers emit only "&lt;/name&gt;" or WriteEndElement for
        /// it.
        /// </summary>
        private bool isclose;
        /// <summary>
        /// Marks a node that writes only its own start tag and not its children or end tag, so a
        /// matching close-token node must follow later in the same output stream.
        /// </summary>
        private bool isSimpleToken;
        
        public List<TransUnitAttribute> Attributes
        {
            get
            {
                return this.atts;
            }
        }

        public List<ITransUnitObject> Childs
        {
            get
            {
                return this.childs;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Everything after the first ':', or the whole name when there is none; "mq:struct-pict"
        /// gives "struct-pict".
        /// </summary>
        public string LocalName
        {
            get 
            {
                if (this.name.IndexOf(':') != -1)
                {
                    return this.name.Substring(this.name.IndexOf(':') + 1);
                }
                else
                {
                    return this.name;
                }
            }
        }

        public string Type
        {
            get
            {
                return this.type;
            }
        }

        public string NamespaceURI
        {
            get
            {
                return this.namespaceURI;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this.isempty;
            }            
        }

        public bool IsClose
        {
            get
            {
                return this.isclose;
            }            
        }
        public bool IsSimpleToken
        {
            get
            {
                return this.isSimpleToken;
            }
        }
        private List<TransUnitAttribute> atts = new List<TransUnitAttribute>();
        private List<ITransUnitObject> childs = new List<ITransUnitObject>();


        /// <summary>
        /// Shorthand for an ordinary element: neither a close token nor a simple token.
        /// </summary>
        public TransUnitElement(string name, string namespaceURI, bool isempty, string type)
            : this(name, namespaceURI, isempty, false, false, type)
        {
            
        }

        public TransUnitElement(string name, string namespaceURI, bool isempty, bool isclose, bool isSimpleToken, string type)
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
            this.atts.Add(a);
        }
        
        public void AddElement(TransUnitElement e)
        {
            this.childs.Add(e);
        }


        /// <summary>
        /// Writes the node in the converted form. Local names listed in ConvertedTagNames (with any
        /// "struct-" removed) are written back verbatim as raw markup; fld elements are written as
        /// a placeholder whose val attribute holds the full serialized tag, paired by their
        /// fldtype; any other element is written the same way, paired by its close and simple-token
        /// flags.
        /// </summary>
        public void SaveConvertedForm(XmlTextWriter rentazo_trans, string[] ConvertedTagNames)
        {
            // Raw branch: only the tag itself is written, never the children, and attribute values
            // escape &, < and " before being placed between quotes.
            if (ConvertedTagNames.Contains(GetInlineName(this.LocalName)))
            {
                if (this.isclose)
                {
                    rentazo_trans.WriteRaw("</" + this.name + ">");
                }
                else
                {
                    rentazo_trans.WriteRaw("<" + this.name);
                    foreach (TransUnitAttribute a in atts)
                    {
                        rentazo_trans.WriteRaw(" " + a.Name + "=\"");
                        rentazo_trans.WriteRaw(a.Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;"));
                        rentazo_trans.WriteRaw("\"");
                    }
                    if (this.isempty)
                    {
                        rentazo_trans.WriteRaw("/");
                    }
                    rentazo_trans.WriteRaw(">");
                }
            }
            else 
            {
                // struct-fld is included because ChangeNameToStructural turns fld into struct-fld,
                // and both must be handled by the same pairing logic.
                if (this.LocalName == "fld" || this.LocalName == "struct-fld")
                {
                    var foundpair = false;
                    var foundexplodedtype = ExplodedTagPairingType.oc;
                    // Every fldtype attribute is checked in order and the last one wins; an
                    // unknown value throws instead of falling back to oc.
                    foreach (TransUnitAttribute att in atts)
                    {
                        if (att.Name == Att_Fldtype)
                        {
                            foundpair = true;
                            if (att.Value == ExplodedTagPairingType.oc.ToString())
                            {
                                foundexplodedtype = ExplodedTagPairingType.oc;
                            }
                            else if (att.Value == ExplodedTagPairingType.o.ToString())
                            {
                                foundexplodedtype = ExplodedTagPairingType.o;
                            }
                            else  if (att.Value == ExplodedTagPairingType.c.ToString())
                            {
                                foundexplodedtype = ExplodedTagPairingType.c;
                            }
                            else
                            {
                                throw new Exception("Unexpected value.");
                            }
                        }
                    }
                    if (!foundpair)
                    {
                        throw new Exception("Fldtype attribute missing.");
                    }
                    switch (foundexplodedtype)
                    {
                        // A c part closes the placeholder that an earlier o part left open on the
                        // writer.
                        case ExplodedTagPairingType.c:
                            rentazo_trans.WriteEndElement();
                            break;
                        case ExplodedTagPairingType.o:
                        case ExplodedTagPairingType.oc:
                            {
                                // val is the complete markup of this node, including its own
                                // fldtype attribute and children; the element name is the text
                                // after the last ':', so "a:fld" is written as "fld".
                                string val = ToString();
                                string plainName = this.name.Substring(this.name.LastIndexOf(':') + 1);
                                rentazo_trans.WriteStartElement(plainName);
                                rentazo_trans.WriteAttributeString(Att_Val, val);
                                // oc is closed at once; o stays open so that the text and the
                                // later c part are nested inside it.
                                if (foundexplodedtype == ExplodedTagPairingType.oc)
                                {
                                    rentazo_trans.WriteEndElement();
                                }
                                break;
                            }
                        default:
                            throw new Exception("Unexpected type.");

                    }
                }
                else
                {
                    // Non-field elements follow the same placeholder scheme: close tokens end the
                    // element that is open on the writer, and other nodes open a new one.
                    string val = ToString();
                    string plainName = this.name.Substring(this.name.LastIndexOf(':') + 1);
                    if (this.isclose)
                    {
                        rentazo_trans.WriteEndElement();
                    }
                    else
                    {
                        rentazo_trans.WriteStartElement(plainName);
                        rentazo_trans.WriteAttributeString(Att_Val, val);
                        // An open simple token is left open for its later close token, while an
                        // empty simple token is closed straight away.
                        if (isSimpleToken && !isempty)
                        {
                            return;
                        }
                        rentazo_trans.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the markup recursively: the start tag, or the end tag for close tokens, and for
        /// ordinary elements the children's ToString output followed by the end tag.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<");
            if (isclose)
            {
                sb.Append("/");
            }
            sb.Append(name);
            foreach (TransUnitAttribute att in atts)
            {
                // & is replaced first so that the &quot; and &lt; entities added next are not
                // escaped a second time.
                sb.Append(" " + att.Name + "=\"" + att.Value.Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;") + "\"");
            }
            if (isempty)
            {
                sb.Append("/");
            }
            sb.Append(">");
            if (isempty || isclose || isSimpleToken)
            {
                return sb.ToString();
            }
            foreach (ITransUnitObject o in childs)
            {
                sb.Append(o.ToString());
            }
            sb.Append("</" + name + ">");
            return sb.ToString();

        }

        


        #region implementation of ITransUnitObject

        /// <summary>
        /// Splits a fld that contains text into three sibling objects: this element marked o, the
        /// field's text, and a new close token marked c. A fld without text only gains
        /// fldtype="oc", and any other element comes back alone and unchanged.
        /// </summary>
        public List<ITransUnitObject> GetExplodedTagForm()
        {
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            switch (this.LocalName)
            {
                case "fld":
                    // ContainsText being true means there is at least one child, so reading the
                    // last child below has an index to use.
                    if (this.ContainsText)
                    {
                        // damaged tag, but we try to save it anyway on export
                        atts.Add(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.o.ToString()));
                        // The text must sit in a last child element with local name "t" that holds
                        // exactly one text node, otherwise the method throws.
                        if (!(childs[childs.Count - 1] is TransUnitElement) || !((TransUnitElement)childs[childs.Count - 1]).LocalName.Equals("t"))
                        {
                            throw new Exception("a:t tag missing.");
                        }
                        TransUnitText found = null;
                        if (((TransUnitElement)childs[childs.Count - 1]).childs.Count == 1 && ((TransUnitElement)childs[childs.Count - 1]).childs[0] is TransUnitText)
                        {
                            found = ((TransUnitElement)childs[childs.Count - 1]).childs[0] as TransUnitText;
                        }
                        if (found == null)
                        {
                            throw new Exception("Text missing from fld tag.");
                        }
                        // Example: a:fld with children [a:rPr, a:t("3")] gives [a:fld(fldtype=o,
                        // children [a:rPr]), "3", fld close token(fldtype=c)].
                        result.Add(this);
                        result.Add(found);
                        // The a:t child is taken off this element because its text now travels as
                        // a sibling; GetImplodedTagForm rebuilds it.
                        childs.RemoveAt(childs.Count - 1);

                        // The close part is named "fld" without a prefix and is both a close and a
                        // simple token, so it writes only an end tag.
                        TransUnitElement newChildTag = new TransUnitElement("fld", null, false, true, true, null);
                        newChildTag.AddAttribute(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.c.ToString()));
                        result.Add(newChildTag);
                    }
                    else
                    {
                        atts.Add(new TransUnitAttribute(Att_Fldtype, null, ExplodedTagPairingType.oc.ToString()));
                        result.Add(this);
                    }
                    break;
                default:
                    result.Add(this);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reverses GetExplodedTagForm on a flat list that contains this node, changing the list in
        /// place and returning it. warningIDs stays null unless the surrounding parts are not in
        /// the expected order. Non-fld elements return the list untouched.
        /// </summary>
        public List<ITransUnitObject> GetImplodedTagForm(List<ITransUnitObject> list, out List<int> warningIDs)
        {
            warningIDs = null;

            if (!LocalName.Equals("fld"))
            {
                return list;
            }

            // The position is found by reference, not by CompareTo, so this exact instance must be
            // in the list; otherwise id ends up equal to list.Count.
            int id = 0;
            for (; id < list.Count; id++)
            {
                if (Object.ReferenceEquals(list[id], this)) break;
            }
            
            // not damaged tag, we expect it to look normal
            bool found = false;
            ExplodedTagPairingType t = ExplodedTagPairingType.c;
            TransUnitAttribute att = null;
            // Like SaveConvertedForm, the last fldtype wins; the matching attribute is then
            // removed so that the imploded element no longer carries it.
            foreach (TransUnitAttribute a in atts)
            {
                if (a.Name.Equals(Att_Fldtype))
                {
                    found = true;
                    if (a.Value.Equals(ExplodedTagPairingType.c.ToString()))
                    {
                        t = ExplodedTagPairingType.c;
                    }
                    else if (a.Value.Equals(ExplodedTagPairingType.o.ToString()))
                    {
                        t = ExplodedTagPairingType.o;
                    }
                    else if (a.Value.Equals(ExplodedTagPairingType.oc.ToString()))
                    {
                        t = ExplodedTagPairingType.oc;
                    }
                    else
                    {
                        throw new Exception("Unexpected value.");
                    }
                    att = a;
                }
            }
            if (!found)
            {
                throw new Exception("FLDTYPE att missing.");
            }
            atts.Remove(att);


            switch (t)
            {

                case ExplodedTagPairingType.oc:
                    warningIDs = null; //everything is all right
                    return list;

                case ExplodedTagPairingType.o:
                    {
                        // When no text directly follows, the rebuilt a:t child gets an empty text
                        // node, so the field always regains its a:t child.
                        TransUnitText txt = new TransUnitText("");

                        // there should be a single child with the text of the fld inside 
                        if (id < list.Count - 1 && list[id + 1] is TransUnitText)
                        {
                            txt = list[id + 1] as TransUnitText;
                        }

                        TransUnitElement newTChild = new TransUnitElement("a:t", null, false, false, false, null);

                        // The text node found in the list is moved as the same instance into the
                        // new a:t child, which is appended as the last child, where
                        // GetExplodedTagForm took it from.
                        newTChild.childs.Add(txt);
                        childs.Add(newTChild);

                        // no warning if there are only [o] fld and -this tag- and [c] fld following each other, (or there is only a text after us, or o and c fields)
                        bool badstruct = false;

                        // if -this text- comes after us (and there are 3 other elements left), afterwards there should be an fldtype="c" fld element
                        if (id >= list.Count - 1 || ! (list[id + 1] is TransUnitText))
                        {
                            badstruct = true;
                        }

                        if (!badstruct)
                        {
                            {
                                if (id >= list.Count - 2 || !(list[id + 2] is TransUnitElement) || ((TransUnitElement)list[id + 2]).LocalName != "fld")
                                {
                                    badstruct = true;
                                }
                                else
                                {
                                    TransUnitElement nextElem = list[id + 2] as TransUnitElement;
                                    foreach (TransUnitAttribute atta in nextElem.atts)
                                    {
                                        // A following fld with no fldtype attribute at all is not
                                        // counted as bad.
                                        if (atta.Name == Att_Fldtype && atta.Value != ExplodedTagPairingType.c.ToString())
                                        {
                                            badstruct = true;
                                        }
                                    }
                                }
                            }
                        }
                        if (badstruct)
                        {
                            warningIDs = new List<int>();
                            warningIDs.Add(FldMissPlaceWarningCode);
                        }
                        

                        // remove the transunittext, because it was inserted into this exploded tag group                            
                        if (id < list.Count - 1 && list[id + 1] is TransUnitText)
                        {
                            list.RemoveAt(id + 1);
                        }

                        // we are removing the fldtype="c"

                        if (id < list.Count - 1 && list[id + 1] is TransUnitElement && ((TransUnitElement)list[id + 1]).LocalName == "fld")
                        {
                            TransUnitElement nextElem = list[id + 1] as TransUnitElement;
                            foreach (TransUnitAttribute atta in nextElem.atts)
                            {
                                // Only a close part marked c is removed; a following o or oc fld
                                // stays in the list.
                                if (atta.Name == Att_Fldtype && atta.Value == ExplodedTagPairingType.c.ToString())
                                {
                                    list.RemoveAt(id + 1);
                                }
                            }

                        }
                        return list;
                    }
                // A lone close part means the opener was already imploded or was missing, so it is
                // dropped from the list and the warning is reported.
                case ExplodedTagPairingType.c:

                    warningIDs = new List<int>();
                    warningIDs.Add(FldMissPlaceWarningCode);

                    // remove this exploded tag element - the starter element has been already removed, nothing strange here, but we add a warning to be able to save at least the scripts
                    list.RemoveAt(id);


                    return list;

                default:
                    throw new Exception("Unexpected type.");
            }
        }

        /// <summary>
        /// Uses "transform" as the attribute name; GetTransformType reads the same default.
        /// </summary>
        public void AddTransformAttribute(ExITagType type)
        {
            AddTransformAttribute(type, "transform");
        }

        /// <summary>
        /// Writes the long spellings "open", "close" or "openclose", which GetTransformType maps
        /// back to the same enum values.
        /// </summary>
        public void AddTransformAttribute(ExITagType type, string attname)
        {
            switch (type)
            {
                case ExITagType.Close:
                    {
                        this.AddAttribute(new TransUnitAttribute(attname, null, "close"));
                        break;
                    }
                case ExITagType.Open:
                    {
                        this.AddAttribute(new TransUnitAttribute(attname, null, "open"));
                        break;
                    }
                case ExITagType.OpenClose:
                    {
                        this.AddAttribute(new TransUnitAttribute(attname, null, "openclose"));
                        break;
                    }
                default:
                    throw new Exception("Unexpected transform type.");
            }
        }

        #endregion
        #region som methods for th exploded tag forms

        /// <summary>
        /// Changes the full name only; flags, attributes and children are left as they are.
        /// </summary>
        public void RenameTag(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Looks only at children, asking each for its own ContainsText, which descends recursively
        /// through nested elements; the element's name and attributes never count.
        /// </summary>
        public bool ContainsText
        {
            get
            {
                foreach (ITransUnitObject o in childs)
                {
                    if (o.ContainsText)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the objects that should replace this element in its parent. Elements named in
        /// the remove list disappear and their processed content moves up. Elements in the preserve
        /// list become an open token, the content, then a new close token. Any other element keeps
        /// its place with its children replaced by their processed forms. A stopping tag is
        /// returned untouched, with no descent into it.
        /// </summary>
        public List<ITransUnitObject> RemoveAndLiftTags(List<string> tagNamesToLiftAndRemove, List<string> tagNamesToLiftAndPreserve, List<string> processStoppingTags)
        {
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            // The stopping check uses LocalName, while both lift lists below are matched against
            // the full prefixed name.
            if (processStoppingTags.Contains(LocalName))
            {
                result.Add(this);
            }
            else
            {
                foreach (ITransUnitObject o in childs)
                {
                    // Children are processed first, so nested lifts are already applied by the
                    // time this element decides what to do with the result.
                    result.AddRange(o.RemoveAndLiftTags(tagNamesToLiftAndRemove, tagNamesToLiftAndPreserve, processStoppingTags));
                }
                if (tagNamesToLiftAndRemove.Contains(this.name))
                {
                    return result;
                }
                else if (tagNamesToLiftAndPreserve.Contains(this.name))
                {
                    // With no content left, a preserved element is returned alone: a simple token
                    // keeps its flags, and anything else is turned into an empty element.
                    if (result.Count == 0)
                    {
                        if (isSimpleToken)
                        {
                            return new List<ITransUnitObject>(new ITransUnitObject[] { this });
                        }
                        this.isempty = true;
                        return new List<ITransUnitObject>(new ITransUnitObject[] { this });
                    }
                    // Example: preserved "b" holding [t] gives [b as open token, t, new "b" close
                    // token]; the open token loses its children because they now follow it as
                    // siblings.
                    this.isSimpleToken = true;
                    this.childs.Clear();
                    List<ITransUnitObject> newchilds = new List<ITransUnitObject>();
                    newchilds.Add(this);
                    newchilds.AddRange(result);
                    newchilds.Add(new TransUnitElement(name, null, false, true, true, null));
                    return newchilds;
                }
                else
                {
                    childs.Clear();
                    childs.AddRange(result);
                    return new List<ITransUnitObject>(new ITransUnitObject[] { this });
                }
            }
                
            // Reached only in the stopping-tag case, where result holds just this element.
            return result;
        }

        #endregion

        /// <summary>
        /// Depth first, and skipping stopping tags, adds an empty simple-token marker to every
        /// element whose local name is in rangeParents, one marker for each direct child element
        /// whose local name is in rangetags.
        /// </summary>
        public void InsertEndRangeIndicators(List<string> rangeParents, List<string> rangetags, List<string> processStoppingTags)
        {
            if (processStoppingTags.Contains(LocalName))
            {
                return;
            }
            // Children are handled before this element collects its own markers, so nested parents
            // get their markers first.
            for (var i = 0; i < childs.Count; i++)
            {
                childs[i].InsertEndRangeIndicators(rangeParents, rangetags, processStoppingTags);
            }
            if (rangeParents.Contains(LocalName))
            {
                var indicators = new List<string>();
                foreach (var o in childs)
                {
                    if (o is TransUnitElement && rangetags.Contains((o as TransUnitElement).LocalName))
                    {
                        indicators.Add((o as TransUnitElement).LocalName);
                    }
                }
                // The markers are appended in reverse order of their tags: children [a, b] give
                // aRangeEndIndicator after bRangeEndIndicator, and a repeated tag gives a repeated
                // marker.
                for (var i = indicators.Count - 1; i >= 0; i--)
                {
                    childs.Add(new TransUnitElement(indicators[i] + "RangeEndIndicator", null, true, false, true, null));
                }
            }
            
        }

        /// <summary>
        /// Builds a node from the reader positioned on an element (or on an end element, which
        /// yields a close token). When the node is not simple, it also reads the children and
        /// leaves the reader just past the matching end tag.
        /// </summary>
        public static TransUnitElement LoadConvertedForm(XmlTextReader xmlr, bool issimple)
        {
            TransUnitElement result = new TransUnitElement(xmlr.Name, "", xmlr.IsEmptyElement, xmlr.NodeType == XmlNodeType.EndElement, issimple, null);
            
            
                // if sub tag changes are mered, and we have mixed tag forms, it may occur that we get a simple form
                while (xmlr.MoveToNextAttribute())
                {
                    TransUnitAttribute att = new TransUnitAttribute(xmlr.Name, "", xmlr.Value);

                    result.atts.Add(att);
                }
                xmlr.MoveToElement();
            
            // A simple node is returned without reading on, so the caller is responsible for
            // advancing the reader.
            if (issimple)
            {
                return result;
            }
            if (xmlr.IsEmptyElement)
            {
                xmlr.Read();
                return result;                
            }
            xmlr.Read();
            // The loop stops at the first end tag with the same full name; a nested element of
            // that name is consumed by its own recursive call first. Reaching EOF returns whatever
            // was read. Any node type other than element or text throws.
            while (!xmlr.EOF)
            {
                if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.Name == result.name)
                {
                    xmlr.Read();
                    return result;
                }
                switch (xmlr.NodeType)
                {
                    case XmlNodeType.Element:
                        TransUnitElement e = TransUnitElement.LoadConvertedForm(xmlr, false);
                        result.childs.Add(e);
                        break;
                    case XmlNodeType.Text:
                        TransUnitText t = new TransUnitText(xmlr.Value);
                        result.childs.Add(t);
                        xmlr.Read();
                        break;
                    default:
                        throw new Exception("Unexpected nodetype!");
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the node back as real XML through the writer. A close token ends whatever element
        /// is open on the writer, and an open simple token writes its children but leaves its
        /// element open for that later close token.
        /// </summary>
        public void SaveRevertedForm(XmlTextWriter dest, string parentname)
        {
            if (isclose)
            {
                dest.WriteEndElement();
            }
            else
            {
                dest.WriteStartElement(this.name);
                foreach (TransUnitAttribute att in atts)
                {
                    // Attribute names and values go to WriteAttributeString, which does its own
                    // escaping, unlike the raw writes in SaveConvertedForm.
                    dest.WriteAttributeString(att.Name, att.Value);
                }
                if (isempty)
                {
                    dest.WriteEndElement();
                }
                else
                {

                    foreach (ITransUnitObject o in childs)
                    {
                        o.SaveRevertedForm(dest, name);
                    }
                    if (!isSimpleToken)
                    {
                        dest.WriteEndElement();
                    }
                }
            }

        }

        public void AddText(TransUnitText t)
        {
            childs.Add(t);
        }

        /// <summary>
        /// Returns a cleaned deep clone, or null when nothing worth keeping is left, so the
        /// original tree is never changed. Language and proofing attributes are stripped when the
        /// type is null, ":" or the DrawingML text character properties type.
        /// </summary>
        public ITransUnitObject GetCleanedForm()
        {
            TransUnitElement result = Clone() as TransUnitElement;
            if (result.type == null || result.type == "http://schemas.openxmlformats.org/drawingml/2006/main:CT_TextCharacterProperties" || result.type == ":")
            {
                for (int i = result.atts.Count - 1; i >= 0; i--)
                {
                    if (AttNamesToClear.Contains(result.atts[i].Name))
                    {
                        result.atts.RemoveAt(i);
                    }
                }
            }
            
            // Children are walked backwards so that RemoveAt does not shift the indexes still to
            // be visited; a child whose own cleaned form is null is dropped.
            for (int i = result.childs.Count - 1; i >= 0; i--)
            {
                ITransUnitObject child = result.childs[i].GetCleanedForm();
                // Under the character properties type, child elements with local name rtl are
                // dropped as well.
                if (result.type == "http://schemas.openxmlformats.org/drawingml/2006/main:CT_TextCharacterProperties" && result.childs[i] is TransUnitElement && ((TransUnitElement)result.childs[i]).LocalName == "rtl")
                {
                    child = null;
                }
                if (child == null)
                {
                    result.childs.RemoveAt(i);
                }
                else
                {
                    result.childs[i] = child;
                }
            }
            // Example: a non-empty element left with no attributes and no children returns null
            // and so disappears from its parent, while an empty element such as an rPr with all
            // its attributes stripped is kept.
            if (result.atts.Count == 0 && result.childs.Count == 0 && !result.isempty)
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Concatenates only what the children return, recursively; this element's own name and
        /// attributes add nothing.
        /// </summary>
        public string GetMergedSimpleText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (ITransUnitObject o in childs)
            {
                sb.Append(o.GetMergedSimpleText());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deep copy: every attribute and child is cloned through its own Clone, so changing the
        /// copy does not touch this tree.
        /// </summary>
        public ITransUnitObject Clone()
        {
            TransUnitElement result = new TransUnitElement(this.name, this.namespaceURI, this.isempty, this.isclose, this.isSimpleToken, this.type);
            foreach (TransUnitAttribute att in this.atts)
            {
                result.atts.Add(att.Clone());
            }
            foreach (ITransUnitObject o in this.childs)
            {
                result.childs.Add(o.Clone());
            }
            return result;
        }

        /// <summary>
        /// Works as an equality test rather than an ordering: 0 means same full name, same children
        /// in the same order and same attributes in the same order, and every difference, or a
        /// non-element argument, gives 1, never -1. The flags and namespace URI are not compared.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is TransUnitElement))
            {
                return 1;
            }
            TransUnitElement e = obj as TransUnitElement;
            if (e.Name != name)
            {
                return 1; 
            }
            if (childs.Count != e.childs.Count)
            {
                return 1;
            }
            for (int i = 0; i < childs.Count; i++)
            {
                if (childs[i].CompareTo(e.childs[i]) != 0)
                {
                    return 1;
                }
            }
            if (atts.Count != e.atts.Count)
            {
                return 1;
            }
            for (int i = 0; i < atts.Count; i++)
            {
                if (atts[i].CompareTo(e.atts[i]) != 0)
                {
                    return 1;
                }
            }

            return 0;
        }

        public void ChangeNameToStructural()
        {            
            // mq:pict
            // or just
            // pict
            string left = name.Substring(0, name.IndexOf(':') + 1);
            // Example: "mq:pict" gives left "mq:" and right "pict", so "mq:struct-pict"; for
            // "pict", IndexOf gives -1, so left is empty and the result is "struct-pict".
            string right = name.Substring(name.IndexOf(':') + 1);
            this.name =  left + "struct-" + right;
        }

        /// <summary>
        /// Removes every "struct-" occurrence anywhere in the string, so "mq:struct-pict" becomes
        /// "mq:pict".
        /// </summary>
        public static string GetInlineName(string name)
        {
            return name.Replace("struct-", "");
        }

        /// <summary>
        /// Matched against the full name, so a prefixed name such as "w:b" is not in the list and
        /// counts as importable.
        /// </summary>
        public bool IsImportableContent
        {
            get
            {
                return !NonImportedTags.Contains(name);
            }
        }

        

        private static string[] NonImportedTags = new string[] { "b", "i", "underline-sng", "underline-none", "rtl-on", "rtl-off"};

        public string GetAttributeValue(string attname)
        {
            return GetAttributeValue(attname, false);
        }

        /// <summary>
        /// Returns the value of the first attribute that matches by full name, or by local name
        /// when localname is true; if none matches, it throws ApplicationException instead of
        /// returning null.
        /// </summary>
        public string GetAttributeValue(string attname, bool localname)
        {
            foreach (var att in this.atts)
            {
                if ((att.Name == attname && ! localname) || (att.LocalName == attname && localname != false))
                {
                    return att.Value;
                }
            }
            throw new ApplicationException("Attribute not found.");
        }

        /// <summary>
        /// Always prepends the prefix, even when one is already present: "x:y" with prefix "p"
        /// becomes "p:x:y".
        /// </summary>
        public void Prefix(string prefix)
        {
            name = prefix + ":" + name;
        }

        /// <summary>
        /// Does not change namespace, just tempwrites, no add namespace version
        /// </summary>
        /// <param name="localname"></param>
        /// <param name="value"></param>
        internal void ChangeAttribute(string localname, string value)
        {
            // Despite the parameter name, the attribute is matched by its full Name and replaced
            // by a new attribute that keeps that name with a null namespace; only the first match
            // is changed.
            for (var i = 0; i < atts.Count; i++)
            {
                if (atts[i].Name == localname)
                {
                    atts[i] = new TransUnitAttribute(atts[i].Name, null, value);
                    return;
                }
            }
            throw new Exception("The given attribute can not be found.");
        }

        /// <summary>
        /// Sets lang on every rPr in the subtree. An existing lang is overwritten, and otherwise
        /// one is added. A fld returns before recursing, so nothing under a field is changed.
        /// </summary>
        public void AddLanguage(string langcode)
        {
            if (LocalName == "fld")
            {
                return;
            }
            else if (LocalName == "rPr")
            {
                bool replace = false;
                foreach (TransUnitAttribute att in Attributes)
                {
                    // The check for an existing lang ignores case, so an attribute named "Lang" or
                    // "LANG" is also treated as present.
                    if (att.Name.ToLower(CultureInfo.InvariantCulture) == "lang")
                    {
                        replace = true;
                        break;
                    }
                }
                if (replace)
                {
                    ChangeAttribute("lang", langcode);
                }
                else
                {
                    AddAttribute(new TransUnitAttribute("lang", null, langcode));
                }
            }
            foreach (var child in Childs)
            {
                child.AddLanguage(langcode);            
            }
        }

        public void RevertNameFromStructural()
        {
            this.name = GetInlineName(this.name);
        }

        /// <summary>
        /// Each attribute escapes its own value in place; children are not visited.
        /// </summary>
        public void EscapeAttributeValues()
        {
            foreach (var att in this.atts)
            {
                att.EscapeValue();
            }
        }

        /// <summary>
        /// Swaps the first ':' in the name for '_' ("w:rPr" becomes "w_rPr") and applies the same
        /// change recursively to attributes and children; RestoreNamespaceSeparator undoes it.
        /// </summary>
        public void RemoveNamespaceSeparator()
        {
            int i = this.name.IndexOf(":");
            if (i >= 0)
            {
                this.name = this.name.Remove(i, 1);
                this.name = this.name.Insert(i, "_");
            }
            foreach (var att in this.atts)
            {
                att.RemoveNamespaceSeparator();
            }
            foreach (var child in childs)
            {
                child.RemoveNamespaceSeparator();
            }
        }

        /// <summary>
        /// Only the first '_' becomes ':', which turns "w_rPr" back into "w:rPr".
        /// </summary>
        public void RestoreNamespaceSeparator()
        {
            int i = this.name.IndexOf("_");
            if (i >= 0)
            {
                this.name = this.name.Remove(i, 1);
                this.name = this.name.Insert(i, ":");
            }
            foreach (var att in this.atts)
            {
                att.RestoreNamespaceSeparator();
            }
            foreach (var child in childs)
            {
                child.RestoreNamespaceSeparator();
            }
        }

        /// <summary>
        /// Turns a nested element into a flat sequence: an open-token clone, the flattened
        /// children, then a new close token. Simple tokens, empty elements and local names in
        /// noFlatTagnames stay whole. The original node keeps its children; only the clone is
        /// changed.
        /// </summary>
        public List<ITransUnitObject> FlattenStructure(List<string> noFlatTagnames)
        {
            if (this.isSimpleToken || this.isempty || noFlatTagnames.Contains(this.LocalName))
            {
                    List<ITransUnitObject> stopresult = new List<ITransUnitObject>();
                    stopresult.Add(this);
                    return stopresult;
            }
            List<ITransUnitObject> result = new List<ITransUnitObject>();
            // Example: <b><c/></b> gives [b open token, c (empty, kept as is), b close token].
            TransUnitElement myclone = this.Clone() as TransUnitElement;
            myclone.childs.Clear();
            myclone.isSimpleToken = true;
            result.Add(myclone);

            foreach (ITransUnitObject o in childs)
            {
                result.AddRange(o.FlattenStructure(noFlatTagnames));
            }
            TransUnitElement closeme = new TransUnitElement(name, null, false, true, true, null);
            // A w:sdt without an id attribute (matched by full name) tags its close token with
            // withoutId="true", so that case can be recognized after flattening.
            if (myclone.Name == "w:sdt" && ! myclone.HasAttribute("id"))
            {
                closeme.Attributes.Add(new TransUnitAttribute("withoutId", "", "true"));
            }
            result.Add(closeme);
            return result;
        }

        /// <summary>
        /// Same markup shape as ToString, except that attributes are serialized through their own
        /// GetXmlValue, and the first ':' in this name, and in the matching end tag, can be swapped
        /// for '_'.
        /// </summary>
        public string GetXmlValue(bool changeNamespaceSeparator)
        {
                        
            StringBuilder result = new StringBuilder();
            result.Append("<");
            if (isclose)
            {
                result.Append('/');
            }
            string nametowrite = this.name;
            if (changeNamespaceSeparator)
            {
                int i = nametowrite.IndexOf(":");
                if (i >= 0)
                {
                    nametowrite = nametowrite.Remove(i, 1);
                    nametowrite = nametowrite.Insert(i, "_");
                }
            }
            result.Append(nametowrite);
            foreach (TransUnitAttribute att in atts)
            {
                result.Append(att.GetXmlValue(changeNamespaceSeparator));
            }
            if (isempty)
            {
                result.Append('/');
            }
            result.Append('>');
            if (isempty || isclose || isSimpleToken )
            {
                return result.ToString();
            }
            foreach (ITransUnitObject child in childs)
            {
                result.Append(child.GetXmlValue(changeNamespaceSeparator));
            }
            result.Append("</" + nametowrite+ ">");
            return result.ToString();
        }

        public string GetXmlValue()
        {
            return GetXmlValue(false);
        }

        /// <summary>
        /// Drops the prefix from every element and attribute in the subtree. Names starting with
        /// "mq:" keep their prefix, and other names may only be unprefixed or "w:"-prefixed, so
        /// "w:p" becomes "p" while "a:p" throws.
        /// </summary>
        public void LooseNamespace()
        {
            if (Name.IndexOf("mq:") != 0)
            {
                if (name != LocalName && Name.IndexOf("w:") != 0)
                {
                    throw new Exception("Unexpected namespace indication.");
                }
                name = LocalName;
            }

            foreach (ITransUnitObject child in Childs)
            {
                child.LooseNamespace();
            }
            foreach (TransUnitAttribute att in Attributes)
            {
                att.LooseNamespace();
            }
        }

        public void WriteSimpleXmlForm(XmlTextWriter dest)
        {
            WriteSimpleXmlForm(dest, false);
        }

        /// <summary>
        /// A simple token is written as raw single-tag markup from GetXmlValue, because the writer
        /// cannot open or close an element on its own. Other elements go through the writer's
        /// element calls, and their children recurse.
        /// </summary>
        public void WriteSimpleXmlForm(XmlTextWriter xml, bool changeNamespaceSeparator)
        {
            if (IsSimpleToken)
            {
                string str = GetXmlValue(changeNamespaceSeparator);
                xml.WriteRaw(str);
                return;
            }
            string nametowrite = this.Name;
            if (changeNamespaceSeparator)
            {
                int i = nametowrite.IndexOf(":");
                if (i >= 0)
                {
                    nametowrite = nametowrite.Remove(i, 1);
                    nametowrite = nametowrite.Insert(i, "_");
                }
            }
            xml.WriteStartElement(nametowrite);
                        
            foreach (TransUnitAttribute att in this.Attributes)
            {
                att.WriteSimpleXmlForm(xml, changeNamespaceSeparator);
            }
            if (this.IsEmpty)
            {
                xml.WriteEndElement();
            }
            else
            {
                foreach (ITransUnitObject child in this.Childs)
                {
                    child.WriteSimpleXmlForm(xml, changeNamespaceSeparator);                
                }
                // WriteFullEndElement always writes an explicit end tag, even when there are no
                // children; only the IsEmpty flag produces a self-closing tag.
                xml.WriteFullEndElement();
            }
        }

        public ExITagType GetTransformType()
        {
            return GetTransformType("transform");
        }

        /// <summary>
        /// Accepts both the short "o" and "c" and the long spellings written by
        /// AddTransformAttribute. The first attribute with this name decides; an unknown value
        /// throws, and a missing attribute throws ApplicationException.
        /// </summary>
        public ExITagType GetTransformType(string attname)
        {
            foreach(TransUnitAttribute att in atts)
            {
                if (att.Name == attname)
                switch (att.Value)
                {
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
            throw new ApplicationException("This tag has no transform attribute.");
        }

        /// <summary>
        /// Turns the node into a simple token of the requested kind by setting all three flags
        /// together; any other enum value leaves the node unchanged.
        /// </summary>
        public void ChangeType(ExITagType iTagType)
        {
            switch (iTagType)
            {
                default:
                    return;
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
            }
        }

        /// <summary>
        /// Reads one node from the reader: text and whitespace become text nodes, and an element is
        /// read with all its content. For a non-empty element, the reader is left on its own end
        /// tag, and for an empty element on the element itself, so the caller must call Read to
        /// move on, as the Element case below does.
        /// </summary>
        public static ITransUnitObject ReadFromStream(XmlTextReader xml)
        {
            if (!(xml.NodeType == XmlNodeType.Element || xml.NodeType == XmlNodeType.Text || xml.NodeType == XmlNodeType.Whitespace || xml.NodeType == XmlNodeType.SignificantWhitespace))
            {
                throw new Exception("Unexpected nodetype.");
            }
            if (xml.NodeType != XmlNodeType.Element)
            {
                return new TransUnitText(xml.Value);
            }

            // The type is left null, and GetCleanedForm treats a null type as eligible for
            // attribute stripping.
            TransUnitElement newTU = new TransUnitElement(xml.Name, null, xml.IsEmptyElement, null);
            while (xml.MoveToNextAttribute())
            {
                TransUnitAttribute newatt = new TransUnitAttribute(xml.Name, null, xml.Value);
                newTU.AddAttribute(newatt);
            }
            xml.MoveToElement();
            if (xml.IsEmptyElement)
            {
                return newTU; 
            }

            xml.Read();
            
            // The loop ends at the end tag with this element's full name. Other end tags reaching
            // this loop are stepped over. Comments and processing instructions throw.
            while (xml.NodeType != XmlNodeType.EndElement || xml.Name != newTU.Name)
            {
                switch (xml.NodeType)
                {
                    case XmlNodeType.Element:
                        TransUnitElement newelem = ReadFromStream(xml) as TransUnitElement;
                        newTU.AddElement(newelem);
                        xml.Read();
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        TransUnitText newtxt = new TransUnitText(xml.Value);
                        newTU.AddText(newtxt);
                        xml.Read();
                        break;
                    default:
                        throw new Exception("Unexpected nodetype!");
                    case XmlNodeType.EndElement:
                        xml.Read();
                        break;
                }                
            }
            return newTU;
        }

        /// <summary>
        /// Depth-first search of the descendants, each child checked before its own subtree, for
        /// the first element with the given local name; this element itself is not checked, and
        /// null means no match.
        /// </summary>
        public TransUnitElement GetChildReference(string childName)
        {
            foreach (ITransUnitObject o in childs)
            {
                if (o is TransUnitElement)
                {
                    TransUnitElement e = o as TransUnitElement;
                    if (e.LocalName == childName)
                    {
                        return e;
                    }
                    TransUnitElement found = e.GetChildReference(childName);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first node that is reference-equal to toRemove found anywhere in the
        /// subtree, scanning each level from the last child, and reports whether a node was
        /// removed.
        /// </summary>
        public bool RemoveChildReference(TransUnitElement toRemove)
        {
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                ITransUnitObject o = childs[i];
                if (o is TransUnitElement)
                {
                    TransUnitElement e = o as TransUnitElement;
                    if (Object.ReferenceEquals(e, toRemove))
                    {
                        childs.RemoveAt(i);
                        return true;
                    }
                    if (e.RemoveChildReference(toRemove))
                    {
                        return true;
                    }
                }                
            }
            return false;
        }

        /// <summary>
        /// Matches the full name, and also the local name when treatLocal is set; one match is
        /// enough.
        /// </summary>
        public bool HasAttribute(string attname, bool treatLocal = false)
        {
            foreach (TransUnitAttribute att in atts)
            {
                if (att.Name == attname || ( treatLocal && att.LocalName == attname))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first matching attribute is removed, and a missing attribute is silently
        /// ignored.
        /// </summary>
        public void RemoveAttribute(string attname, bool treatAsLocal = false)
        {
            for (int i = 0; i < atts.Count; i++)
            {
                if (atts[i].Name == attname || (treatAsLocal && atts[i].LocalName == attname))
                {
                    atts.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Looks only at direct children and compares the full name, prefix included.
        /// </summary>
        public bool HasChild(string tagname)
        {
            foreach (ITransUnitObject o in childs)
            {
                if (o is TransUnitElement && ((TransUnitElement)o).name == tagname)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes text nodes throughout the subtree except under elements whose local name is
        /// listed; a listed element keeps its whole subtree, nested text included.
        /// </summary>
        public void RemoveTexts(string[] textContainingTagnames)
        {
            List<string> texttaglist = new List<string>(textContainingTagnames);
            if (texttaglist.Contains(LocalName))
            {
                return;
            }
            for (int i = childs.Count - 1; i >= 0; i--)
            {
                if (childs[i] is TransUnitText)
                {
                    childs.RemoveAt(i);
                }
                else if (childs[i] is TransUnitElement)
                {
                    (childs[i] as TransUnitElement).RemoveTexts(textContainingTagnames);
                }
            }
        }

        /// <summary>
        /// Attributes that GetCleanedForm strips from elements with a matching type; the names are
        /// matched exactly against the full attribute name.
        /// </summary>
        private static string[] AttNamesToClear = new string[] { "lang", "smtClean", "altLang", "dirty", "err", "smtId", "noProof" };
    }
}
