/*
 * Rewrites an XML stream node by node into another stream, re-escaping text and attribute values,
 * and reorders each Para's children so that its TextRectID follows the other Para-level elements
 * and precedes the line content. The constructor drives the pass, copying ordinary nodes itself
 * and passing each Para start tag to processPara. processPara splits children into a header buffer
 * and a content buffer, then joins header, TextRectID and content. processAFrameTextFlows and
 * processTable call processPara for Para elements they contain, and every text node goes through
 * charReplacer. All methods share one XmlTextReader, each leaving it where the caller's next Read
 * continues.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
    /// <summary>
    /// Has no instance fields; constructing an instance runs the whole conversion and closes both
    /// streams.
    /// </summary>
    public class TextRectIDReplacer
    {
        /// <summary>
        /// Element names, plain and with the struct- prefix, whose tags processPara keeps in the
        /// line content after TextRectID. Lookups are exact and case-sensitive, so an element whose
        /// name is missing here is copied with its subtree into the part written before TextRectID.
        /// </summary>
        private static string[] ParaLineSpecificTags = new string[] {"ElementBegin", "SpclHyphenation", "Font", 
																   "Conditional", "Unconditional", "Char", 
																   "HardReturnChar", "FNoteID", "Variable",
																   "XRef", "ElementEnd", "AFrame", "iaf",
																   "Marker", "TextInset", "TextInsetEnd",
																   "Tbl", "HardRet", "HardReturnCharBreak",
                                                                   // IDMLConv: each affected tag has an equivalent where "struct-" is prepended to its name
                                                                   "struct-ElementBegin", "struct-SpclHyphenation", "struct-Font",
                                                                   "struct-Conditional", "struct-Unconditional", "struct-Char",
                                                                   "struct-HardReturnChar", "struct-FNoteID", "struct-Variable",
                                                                   "struct-XRef", "struct-ElementEnd", "struct-AFrame", "struct-iaf",
                                                                   "struct-Marker", "struct-TextInset", "struct-TextInsetEnd",
                                                                   "struct-Tbl", "struct-HardRet", "struct-HardReturnCharBreak",
																   "Frame"
		};
    

        /// <summary>
        /// Reads sin to its end and writes the converted XML to outputStream, closing both streams
        /// whether or not reading succeeds. Node types without a case in the switch, such as
        /// comments, processing instructions, CDATA and the XML declaration, are not written.
        /// </summary>
        public TextRectIDReplacer(StreamReader sin, Stream outputStream)
        {
			StreamWriter sout = new StreamWriter(outputStream);
            XmlTextReader r = new XmlTextReader(sin);
            try
            {
            // With no resolver, the reader does not fetch external resources such as a referenced
            // DTD.
            r.XmlResolver = null;
            // Positions the reader on the first node; each later Read happens at the end of the
            // loop, after the current node has been written.
            r.Read();

            while(!r.EOF)
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name == "Para")
                        {
                            // processPara consumes the whole Para subtree and returns with the
                            // reader on its end tag, so the Read at the end of the loop skips that
                            // end tag rather than writing it twice.
                            sout.Write(processPara(r));
                        }
                        else
                        {
                            sout.Write("<" + r.Name);
                            // Captured before MoveToAttribute, because IsEmptyElement reports
                            // false while the reader is on an attribute, and the self-closing
                            // slash would then be lost.
                            bool isEmpty = r.IsEmptyElement;
                            int attc = r.AttributeCount;
                            for (int i=0; i<attc; i++)
                            {     
                                r.MoveToAttribute(i);
                                sout.Write(" " + r.Name + "=\"");
                                string s = r.Value;
                                // Ampersand must be escaped first, or the entities added next
                                // would be escaped again. For example, a<"b becomes a&lt;&quot;b.
                                s= s.Replace("&", "&amp;");
                                s = s.Replace("\"", "&quot;");
                                s = s.Replace("<", "&lt;");
                                s = s.Replace(">", "&gt;");
                                sout.Write(s+"\"");
                            }
                            if (isEmpty)
                            {
                                sout.Write('/');
                            }
                            sout.Write('>');
                        }
                        break;
                    case XmlNodeType.Text:           
						// Value holds the decoded text, so markup characters must be escaped
						// again. Quotes are left as they are, since only attribute values are
						// delimited by them.
						string s2 = r.Value;
						s2= s2.Replace("&", "&amp;");
						s2 = s2.Replace("<", "&lt;");
						s2 = s2.Replace(">", "&gt;");
						sout.Write(charReplacer(s2));
                        break;
                    case XmlNodeType.EndElement:                         
						sout.Write("</" + r.Name + ">");
                        break;
                    case XmlNodeType.SignificantWhitespace:
						sout.Write(r.Value);
                        break;
                    case XmlNodeType.Whitespace:
						sout.Write(r.Value);
                        break;
                }
                // At the end of the input EOF becomes true, which ends the loop.
                r.Read();
            }

            }
            finally
            {
                // Closing the StreamWriter flushes buffered output and also closes outputStream.
                sin.Close();
                sout.Close();
            }
        }

        /// <summary>
        /// Called with the reader on a Para start tag. Elements in ParaLineSpecificTags, frame text
        /// flows and text go to content, other elements go to document, and TextRectID is placed
        /// between the two. For example, children A (not listed), Font, TextRectID and text x give
        /// &lt;Para&gt;&lt;A/&gt;&lt;TextRectID val="7"/&gt;&lt;Font/&gt;x&lt;/Para&gt;. Attributes
        /// of Para itself are not written.
        /// </summary>
        private string processPara(XmlTextReader orig)
        {
                    StringBuilder document = new StringBuilder("<Para>");
                    StringBuilder content = new StringBuilder();
                    // Each TextRectID seen overwrites this, so only the last one is kept; if the
                    // paragraph has none, nothing is inserted.
                    string textRectID = "";
                    // Wrapped in an ArrayList for its Contains lookup, which compares names
                    // exactly.
                    ArrayList paraSpecificTagsArray = new ArrayList(ParaLineSpecificTags);

                    // An empty Para has no children and no end tag, so it returns at once instead
                    // of reading past the paragraph.
                    if (orig.IsEmptyElement)
                    {
                        return "<Para/>";
                    }

                    orig.Read();

                    // Stops at the next node named Para at this level, which is expected to be the
                    // paragraph's end tag. Child subtrees copied by copyTagContentToStringBuilder
                    // are consumed whole, so a Para inside them cannot end this loop.
                    while(orig.Name != "Para")
                    {
                        switch (orig.NodeType)
                        {
                            case XmlNodeType.Element:
                            // A line-level element is copied with everything inside it into
                            // content, so it stays after TextRectID.
                            if (paraSpecificTagsArray.Contains(orig.Name))
				            {
                                copyTagContentToStringBuilder(orig, content);
                            }
                            else
                            {   
                                if (orig.Name == "TextRectID")
                                {
                                   // Only the value of the first attribute is kept, rebuilt as a
                                   // val attribute so the tag can be placed between the two
                                   // buffers later.
                                   orig.MoveToFirstAttribute();
                                   textRectID = "<TextRectID val=\""+orig.Value+"\"/>";
                                }
                                else
                                {
                                    if (orig.Name == "Tbl" || orig.Name == "struct-Tbl")    //IDMLConv
                                    {
                                        content.Append(processTable(orig));
                                    }
                                    else
                                    {
                                        // processAFrameTextFlows rebuilds each Para inside the
                                        // flows with processPara.
                                        if (orig.Name == "AFrameTextFlows")
                                        {
                                            content.Append(processAFrameTextFlows(orig));
                                        }
                                        else
                                        {             
                                            // Any other element goes, with its subtree, into
                                            // document, ahead of TextRectID.
                                            copyTagContentToStringBuilder(orig, document);
                                        }
                                    }
                                }
                            }
                            break;
                            case XmlNodeType.EndElement:
                            // End tags that reach this loop are sorted by the same list test that
                            // is used for start tags.
                            if (paraSpecificTagsArray.Contains(orig.Name))
				            {
                                content.Append("</" + orig.Name + ">");
                            }
                            else
                            {    
                                document.Append("</" + orig.Name + ">");
                            }
                            break; 
                            case XmlNodeType.SignificantWhitespace:
                            content.Append(orig.Value);
                            break;
                            case XmlNodeType.Text:
				            string s = orig.Value;
				            s= s.Replace("&", "&amp;");
				            s = s.Replace("<", "&lt;");
				            s = s.Replace(">", "&gt;");
				            content.Append(charReplacer(s));
                            break;
                            case XmlNodeType.Whitespace:
                            content.Append(orig.Value);
                            break;
                        }
                        orig.Read();
                    }
                    content.Append("</" + orig.Name + ">"); // closing paragraph tag, which content doesn't fully contain
                    // Joins the parts in this fixed order, so TextRectID ends up after the header
                    // elements and before the line content wherever it stood in the input.
                    string con = document.ToString() + textRectID + content.ToString();
                return con;
        }

        /// <summary>
        /// Appends the current start tag and everything inside it to sb. When it returns, the
        /// reader is on the matching end tag, or on the tag itself if the element is empty.
        /// tagCount counts open elements whose name matches the outer one. For example,
        /// &lt;X&gt;&lt;X&gt;a&lt;/X&gt;&lt;/X&gt; takes the count from 1 to 2 at the inner start
        /// tag, back to 1 at the inner end tag and to 0 at the outer end tag, which stops the copy.
        /// </summary>
        private void copyTagContentToStringBuilder(XmlTextReader orig, StringBuilder sb)
        {
            string parentTagName = orig.Name;
            sb.Append("<" + orig.Name);
            // Read before the attribute loop, since IsEmptyElement is false while the reader is
            // positioned on an attribute.
            bool isEmpty = orig.IsEmptyElement;
            int attc = orig.AttributeCount;
            for (int ind = 0; ind < attc; ind++)
            {     
                orig.MoveToAttribute(ind);
                sb.Append(" " + orig.Name + "=\"");
                string ss = orig.Value;
                ss= ss.Replace("&", "&amp;");
                ss = ss.Replace("\"", "&quot;");
                ss = ss.Replace("<", "&lt;");
                ss = ss.Replace(">", "&gt;");
                sb.Append(ss + "\"");
            }
            // An empty element has no content and no end tag, so nothing more is read.
            if (isEmpty)
            {
                sb.Append('/');
                sb.Append('>');
            }
            else
            {
                sb.Append('>'); 
                int tagCount = 1;
                while (tagCount > 0)
                {
                    orig.Read();
                    switch (orig.NodeType)
                    {
                        case XmlNodeType.Element:
                        {
                            // Only elements with the outer element's name change the count, so
                            // other nested elements can never end the copy.
                            if (orig.Name == parentTagName)
                            {
                                tagCount++;
                            }
                            sb.Append("<" + orig.Name);
                            isEmpty = orig.IsEmptyElement;
                            attc = orig.AttributeCount;
                            for (int i=0; i<attc; i++)
                            {     
                                orig.MoveToAttribute(i);
                                sb.Append(" " + orig.Name + "=\"");
                                string s = orig.Value;
                                s= s.Replace("&", "&amp;");
                                s = s.Replace("\"", "&quot;");
                                s = s.Replace("<", "&lt;");
                                s = s.Replace(">", "&gt;");
                                sb.Append(s+"\"");
                            }
                            if (isEmpty)
                            {
                                sb.Append('/');
                            }
                            sb.Append('>');                
                            break;
                        }			                    
                        case XmlNodeType.EndElement:
                        {
                            // When the count reaches zero, this end tag closes the outer element.
                            // It is still appended below, before the loop test ends the copy.
                            if (orig.Name == parentTagName)
                            {
                                tagCount--;
                            }
                            sb.Append("</" + orig.Name + ">");
                            break;
                        }
			            case XmlNodeType.SignificantWhitespace:
                            sb.Append(orig.Value);
                            break;
			            case XmlNodeType.Text:
                        {
                            string s2 = orig.Value;
                            s2= s2.Replace("&", "&amp;");
                            s2 = s2.Replace("<", "&lt;");
                            s2 = s2.Replace(">", "&gt;");
                            sb.Append(charReplacer(s2));
                            break;
                        }
			            case XmlNodeType.Whitespace:
                            sb.Append(orig.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Called with the reader on an AFrameTextFlows start tag. It copies the children and stops
        /// at the next node named AFrameTextFlows, which is expected to be the end tag. That end
        /// tag is written by the final Append, not inside the loop. Attributes of AFrameTextFlows
        /// are not written, and whitespace nodes are dropped because the switch has no case for
        /// them.
        /// </summary>
        private string processAFrameTextFlows(XmlTextReader orig)
        {
            StringBuilder sb = new StringBuilder("<AFrameTextFlows>");

            orig.Read();

            while(orig.Name != "AFrameTextFlows")
            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.Element:
                        // processPara returns with the reader on the nested Para's end tag, so the
                        // Read at the end of the loop moves on past it.
                        if (orig.Name == "Para")
                        {
                            sb.Append(processPara(orig));
				        }
				        else
				        {
                            sb.Append("<" + orig.Name);
                            bool isEmpty = orig.IsEmptyElement;
                            int attc = orig.AttributeCount;
                            for (int i=0; i<attc; i++)
                            {     
                                orig.MoveToAttribute(i);
                                sb.Append(" " + orig.Name + "=\"");
                                string s = orig.Value;
                                s= s.Replace("&", "&amp;");
                                s = s.Replace("\"", "&quot;");
                                s = s.Replace("<", "&lt;");
                                s = s.Replace(">", "&gt;");
                                sb.Append(s+"\"");
                            }
                            if (isEmpty)
                            {
                                sb.Append('/');
                            }
                            sb.Append('>');
					    }	                    
                        break;
                    case XmlNodeType.EndElement:
                        sb.Append("</" + orig.Name + ">");
                        break;
                    case XmlNodeType.Text:
                        string s2 = orig.Value;
                        s2= s2.Replace("&", "&amp;");
                        s2 = s2.Replace("<", "&lt;");
                        s2 = s2.Replace(">", "&gt;");
                        sb.Append(charReplacer(s2));
                        break;
                }
                orig.Read();
            }
            sb.Append("</AFrameTextFlows>");
            return sb.ToString();
        }

        /// <summary>
        /// Copies the nodes after the table's start tag and rebuilds each Para among them through
        /// processPara.
        /// </summary>
        private string processTable(XmlTextReader orig)
        {
            orig.Read();
            StringBuilder sb = new StringBuilder("<" + orig.Name + ">");
            // Set to the name of each node as it is visited, so the closing tag appended after the
            // loop uses the last name seen.
            string endTag=null;//IDMLConv

            while(orig.Name != "Tbl" || orig.Name != "struct-Tbl")  // IDMLConv
            {      endTag = orig.Name;  // IDMLConv

                switch (orig.NodeType)
                {
                    case XmlNodeType.Element:
                        if (orig.Name == "Para")
                        {
                            sb.Append(processPara(orig));
				        }
				        else
				        {
                            sb.Append("<" + orig.Name);
                            bool isEmpty = orig.IsEmptyElement;
                            int attc = orig.AttributeCount;
                            for (int i=0; i<attc; i++)
                            {     
                                orig.MoveToAttribute(i);
                                sb.Append(" " + orig.Name + "=\"");
                                string s = orig.Value;
                                s= s.Replace("&", "&amp;");
                                s = s.Replace("\"", "&quot;");
                                s = s.Replace("<", "&lt;");
                                s = s.Replace(">", "&gt;");
                                sb.Append(s+"\"");
                            }
                            if (isEmpty)
                            {
                                sb.Append('/');
                            }
                            sb.Append('>');
					    }	                    
                        break;
                    case XmlNodeType.EndElement:
                        sb.Append("</" + orig.Name + ">");
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        sb.Append(orig.Value);
                        break;
                    case XmlNodeType.Text:
                        string s2 = orig.Value;
                        s2= s2.Replace("&", "&amp;");
                        s2 = s2.Replace("<", "&lt;");
                        s2 = s2.Replace(">", "&gt;");
                        sb.Append(charReplacer(s2));
                        break;
                    case XmlNodeType.Whitespace:
                        sb.Append(orig.Value);
                        break;
                }
                orig.Read();
            }
            sb.Append("</"+endTag+">");  // IDMLConv
            return sb.ToString();
        }

        /// <summary>
        /// Called only after the markup escapes have run, so the ampersand of each character
        /// reference it adds is not escaped again. For example, a bell character becomes &amp;#7;
        /// and not &amp;amp;#7;.
        /// </summary>
        private string charReplacer(string s)
        {
            StringBuilder newS = new StringBuilder();
            for (int i =0; i < s.Length;i++)
            {
                int curr = s[i];
                // Keeps tab (9), line feed (10) and carriage return (13). Any other code below 32
                // is written as a decimal character reference, for example character 7 becomes
                // &#7;. Characters from 32 upward are copied unchanged.
                if( curr < 32 && curr != 9 && curr != 10 && curr != 13) // illegal xml chars. See: http://www.w3.org/TR/2006/REC-xml-20060816/#charsets
                {
                    newS.Append("&#"+curr.ToString()+";");
                }
                else
                {
                    newS.Append((char)curr);
                }
            }
            return newS.ToString();
        }
    }
}
