/*
 * Parses one inline markup element, such as bpt, ept, ph or it, from the reader in an
 * XmlSpaceStack into a list of text runs and sub children. It then renders that content in several
 * forms: back to XML, as ExITag objects, as an attribute string, and as an interpretable string.
 * In the last two forms sub content is replaced by numbered sub@N placeholders. The constructor
 * must start with the reader on the element's start tag, and it consumes everything through the
 * matching end tag. The query methods only read the parts list that the constructor filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
    class XLIFFCompositeMarkup : XLIFFTag
    {
        /// <summary>
        /// Children in document order. Only XLIFFText runs and XLIFFSub elements are stored, so
        /// comments and processing instructions inside the markup are dropped and WriteToXmlStream
        /// doesn't write them back.
        /// </summary>
        private List<XLIFFElement> parts;

        public XLIFFCompositeMarkup(XmlSpaceStack spaceStack) : base(spaceStack)
        {
            parts = new List<XLIFFElement>();
            // The base constructor has already taken the name, kind and attributes from the
            // current node. This Read moves off the start tag, so for an empty element the reader
            // is already past it when the constructor returns.
            spaceStack.Read();

            if (Type == ExITagType.OpenClose)
                return;

            // Stops at the first node whose name equals this element's name. That node is the end
            // tag, because any nested element other than sub throws, and text nodes have an empty
            // Name so they never stop the loop.
            while (spaceStack.XmlReader.Name != this.Name)
            {
                XLIFFElement element;
                switch (spaceStack.XmlReader.NodeType)
                {
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        // Every kind of character data, whitespace included, becomes one XLIFFText
                        // that carries the stack's current Normalize setting.
                        element = new XLIFFText(spaceStack.XmlReader.Value, spaceStack.Normalize);
                        spaceStack.Read();
                        break;
                    case XmlNodeType.Element:
                        switch (spaceStack.XmlReader.Name)
                        {
                            case "sub":
                                // The loop only makes progress because building the XLIFFSub
                                // leaves the reader beyond the sub element.
                                element = new XLIFFSub(spaceStack);
                                break;
                            default:
                                throw new Exception("Unexpected element!");
                        }
                        break;
                    case XmlNodeType.ProcessingInstruction:
                    case XmlNodeType.Comment:
                        spaceStack.Read();
                        // continue skips parts.Add, since no element was built for this node.
                        continue;
                    default:
                        throw new Exception("Unexpected element!");
                }
                parts.Add(element);
            }
            // Consumes the end tag so the caller continues at the node after this element.
            spaceStack.Read();
        }

        /// <summary>
        /// Always closes with a full end tag, so a markup element with no children is written as a
        /// start and end tag pair rather than a self-closing tag.
        /// </summary>
        public override void WriteToXmlStream(CloseTagValidatingXmlTextWriter dest)
        {
            dest.SetDefaultNameSpaceListValues();
            dest.WriteStartElement(Name);
            foreach (XLIFFAtt att in Attributes)
                dest.WriteAttributeString(att.Name, att.Value);

            foreach (XLIFFElement x in parts)
                x.WriteToXmlStream(dest);

            dest.WriteFullEndElement(Name);
        }

        /// <summary>
        /// Builds the tag for this element first. It then adds one mmq-sub placeholder tag, in
        /// document order, for each sub that is not self-closing, holds only text and has a
        /// non-empty value. Those are exactly the subs that GetAttributeForm replaces with sub@N,
        /// so the Nth mmq-sub tag carries the text behind sub@N.
        /// </summary>
        public List<ExITag> GetITagListForm(string currentTransUnitID, List<string> progressbarMessages)
        {
            List<ExITag> tags = new List<ExITag>();

            ExITag tag = new ExITag();
            tag.Name = this.Name;
            tag.PlaceHolder = false;
            // Switching on LocalName lets prefixed names such as xlf:bpt match. bpt and ept both
            // become pt, so the pair opens and closes the same tag, and ph keeps its full name.
            // Any other local name keeps Name and leaves Type as ExITag set it.
            switch (this.LocalName)
            {
                case "bpt":
                    tag.Name = "pt";
                    tag.Type = ExITagType.Open;
                    break;
                case "ept":
                    tag.Name = "pt";
                    tag.Type = ExITagType.Close;
                    break;
                case "ph":
                    tag.Type = ExITagType.OpenClose;
                    break;
                case "it":
                    string pos = null;
                    foreach (XLIFFAtt a in this.Attributes)
                        if (a.Name == "pos")
                        {
                            pos = a.Value;
                            break;
                        }

                    if (pos == null)
                        throw new Exception("Pos attribute missing!");

                    // Any pos value other than open yields a Close tag.
                    tag.Type = pos == "open" ? ExITagType.Open : ExITagType.Close;
                    break;
            }

            // Slot 0 is an unfiltered val attribute that holds the whole inner content in
            // attribute form, and the element's own attributes follow, shifted by one and marked
            // filtered. For <bpt id="1">x</bpt> this gives val="x" and then id="1".
            ExAttr[] atts = new ExAttr[this.atts.Count + 1];
            atts[0] = new ExAttr();
            atts[0].Filtered = false;
            atts[0].Name = "val";
            atts[0].TextHolderSegment = -1;
            atts[0].Value = this.GetAttributeForm();
            bool hasId = false;
            for (int i = 1; i < this.atts.Count + 1; i++)
            {
                atts[i] = new ExAttr();
                atts[i].Filtered = true;
                atts[i].Name = this.atts[i - 1].Name;
                atts[i].TextHolderSegment = -1;
                atts[i].Value = this.atts[i - 1].Value;
                if (atts[i].Name == "id")
                    hasId = true;
            }

            // A closing tag may lack an id without a warning. The warning is collected for the
            // caller rather than thrown.
            if (!hasId && tag.Type != ExITagType.Close)
            {
                progressbarMessages.Add(HandleMissingIdAttributeWarning(currentTransUnitID));
            }

            tag.Attributes = atts;

            tags.Add(tag);

            foreach (XLIFFElement x in parts)
                if (x is XLIFFSub)
                {
                    XLIFFSub y = x as XLIFFSub;

                    if (y.Type != ExITagType.OpenClose && !y.ContainsOtherThanText && !String.IsNullOrEmpty(y.Value))
                    {
                        //sub tags
                        tag = new ExITag();
                        tag.Name = "mmq-sub";
                        tag.PlaceHolder = false;
                        tag.Type = ExITagType.OpenClose;
                        tag.Attributes = new ExAttr[1];
                        tag.Attributes[0] = new ExAttr();
                        tag.Attributes[0].Name = "val";
                        // Uses segment 0 here instead of the -1 used for every other attribute
                        // built in this file.
                        tag.Attributes[0].TextHolderSegment = 0;
                        tag.Attributes[0].Value = y.Value;
                        tags.Add(tag);
                    }
                }

            return tags;
        }

        /// <summary>
        /// Concatenates the text parts and rebuilds each sub as markup. A self-closing sub becomes
        /// &lt;sub ... /&gt;, and a sub that contains elements or has no value keeps that value
        /// inside &lt;sub&gt;...&lt;/sub&gt;. A text-only sub gets the placeholder sub@N, where N
        /// counts only the replaced subs. Example: text a, a sub with text x, text b and an empty
        /// sub give a&lt;sub&gt;sub@0&lt;/sub&gt;b&lt;sub&gt;&lt;/sub&gt;.
        /// </summary>
        public String GetAttributeForm()
        {
            int cnt = 0;
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i] is XLIFFText)
                {
                    b.Append((parts[i] as XLIFFText).Value);
                    continue;
                }

                if (parts[i] is XLIFFSub)
                {
                    b.Append("<sub");

                    XLIFFSub xs = parts[i] as XLIFFSub;
                    for (int j = 0; j < xs.Attributes.Count; j++)
                    {
                        b.Append(" " + xs.Attributes[j].Name + "=\"");
                        b.Append(xs.Attributes[j].Value);
                        b.Append("\"");
                    }

                    if (xs.Type != ExITagType.OpenClose)
                    {
                        b.Append(">");
                        if (xs.ContainsOtherThanText)
                        {
                            //There's an xml element inside, we include it in its full XML form
                            b.Append(xs.Value);
                        }
                        else if (String.IsNullOrEmpty(xs.Value))
                        {
                            //we include <sub></sub>
                            b.Append(xs.Value);
                        }
                        else
                        {
                            //We replace the inner content w/ sub@cnt
                            b.Append("sub@" + cnt.ToString());
                            cnt++;
                        }
                        b.Append("</sub>");
                    }
                    else
                        b.Append(" />");
                    continue;
                }

                // The constructor stores only XLIFFText and XLIFFSub, so parts as it fills them
                // never reach this line.
                throw new Exception("Unexpected type!");
            }

            return b.ToString();
        }

        /// <summary>
        /// Works like GetAttributeForm, but every sub becomes sub@N whatever its content, and N
        /// counts all subs, the same numbering GetSubValue uses. A sub with any attribute aborts
        /// with a localized error instead.
        /// </summary>
        public String GetInterpretableForm(string currentTransUnitID)
        {
            StringBuilder b = new StringBuilder();
            int cnt = 0;
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i] is XLIFFText)
                {
                    b.Append((parts[i] as XLIFFText).Value);
                    continue;
                }

                if (parts[i] is XLIFFSub)
                {
                    if ((parts[i] as XLIFFSub).Attributes.Count != 0)
                    {
                        string message = String.Empty;
                        // A unit id of the form MMQErrorIDLocation|A|B is split at its first two
                        // pipes into the tokens A and B for a positional message, so
                        // MMQErrorIDLocation|12|34 gives 12 and 34. With no second pipe, IndexOf
                        // returns -1 and Substring throws ArgumentOutOfRangeException.
                        if (currentTransUnitID.Contains("MMQErrorIDLocation|"))
                        {
                            message = RentaZoResourceManager.Instance.GetString("XLIFFConverter.SubTagWithAttributesAtPosition");
                            int firstPipeIx = currentTransUnitID.IndexOf('|');
                            int secondPipeIx = currentTransUnitID.IndexOf('|', firstPipeIx + 1);
                            string[] messageTokens = new string[] { currentTransUnitID.Substring(firstPipeIx + 1, secondPipeIx - firstPipeIx - 1), currentTransUnitID.Substring(secondPipeIx + 1) };
                            message = String.Format(message, messageTokens);
                        }
                        else
                        {
                            message = RentaZoResourceManager.Instance.GetString("XLIFFConverter.SubTagWithAttributes");
                            message = String.Format(message, currentTransUnitID);
                        }

                        throw new Exception(message);
                    }

                    b.Append("sub@" + cnt.ToString());
                    cnt++;
                    continue;
                }

                throw new Exception("Unexpected type!");
            }//for

            return b.ToString();
        }

        /// <summary>
        /// Returns the value of the i-th sub, counting from zero over all subs, which matches the
        /// sub@N numbering of GetInterpretableForm. Returns null when there are fewer than i+1
        /// subs.
        /// </summary>
        public String GetSubValue(int i)
        {
            int cnt = 0;
            foreach (XLIFFElement xe in this.parts)
                if (xe is XLIFFSub)
                {
                    if (cnt == i)
                        return (xe as XLIFFSub).Value;
                    cnt++;
                }

            return null;
        }

        /// <summary>
        /// Adds the segment marker ids found in the children to the ids the base finds on this
        /// element itself.
        /// </summary>
        public override List<string> GetSegMrkIds()
        {
            List<string> result = base.GetSegMrkIds();

            foreach (XLIFFElement xe in parts)
                result.AddRange(xe.GetSegMrkIds());

            return result;
        }

        /// <summary>
        /// Gives the plain text of the content: text parts as they are and, for subs, their own
        /// inner text, so all markup is dropped.
        /// </summary>
        public string GetInnerXLIFFTextValue()
        {
            StringBuilder result = new StringBuilder();
            foreach (XLIFFElement xe in this.parts)
                if (xe is XLIFFText)
                    result.Append((xe as XLIFFText).Value);
                else
                    if (xe is XLIFFSub)
                        result.Append((xe as XLIFFSub).GetInnerXLIFFTextValue());

            return result.ToString();
        }
    }
}
