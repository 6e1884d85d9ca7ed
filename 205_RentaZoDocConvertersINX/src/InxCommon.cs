/*
 * Copies XML node by node from an XmlTextReader into a StreamWriter or a StringBuilder, escaping
 * text and attribute values again as it goes, and maps special-character codes to text or markup.
 * The copy helpers move a reader that the caller shares, stop on a named start or end tag and
 * leave the reader there, so the caller can copy plain content and then handle the element it
 * stopped on itself. Whitespace is dropped unless it is enabled or it follows a pcnt element whose
 * text starts with "c_". Reaching end of input where that is not allowed throws
 * CorruptFileException.
 */
using ACECatalog = RentaZo.DocConverters.IDML.ACECatalog; // the catalog of special characters is 027's
using RentaZo.DocConverters.INX.Export;
using RentaZo.DocConverters.INX.Import;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using RentaZo.Common.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Bridarix.Utils;

namespace RentaZo.DocConverters.INX
{
    /// <summary>
    /// Stateless helpers; every method works only on the reader and writer it is given, so callers
    /// own the reader's position before and after each call.
    /// </summary>
    static class InxCommon
    {
        public static void WriteContentBeforeTagToStream(XmlTextReader orig, StreamWriter dest, string tagname,
            string alternativeendtag, bool canReachEOF, bool whitespaceenabled)
        {
            // Passes null as the breaking tag, and XmlReader.Name never returns null, so only the
            // start tag and the end tag stop this copy.
            WriteContentBeforeTagToStream(orig, dest, tagname, alternativeendtag, null, canReachEOF,
                whitespaceenabled);
        }

	    /// <summary>
	    /// Tracks whether the copy is inside a pcnt element whose first text starts with "c_"; only
	    /// in the pcntc state are whitespace nodes kept when whitespace is otherwise disabled.
	    /// </summary>
	    private enum PcntState { none, pcnt, pcntc } //pcnt og pcnt_c
        /// <summary>
        /// Writes every node up to, but not including, the first start element named tagname, an
        /// end element named alternativeendtag, or any node whose name equals
        /// alternativebrakingtag, and leaves the reader on that node so the caller sees it next.
        /// </summary>
        public static void WriteContentBeforeTagToStream(XmlTextReader orig, StreamWriter dest, string tagname,
            string alternativeendtag, string alternativebrakingtag, bool canReachEOF, bool whitespaceenabled)
        {
	        // The state starts fresh on each call, so a pcnt context from an earlier call does not
	        // carry over.
	        var pcntState = PcntState.none;

            // The stop checks come before any write, so a reader already on a stopping node writes
            // nothing and is not moved.
            while (!(orig.NodeType == XmlNodeType.Element && orig.Name == tagname) && !orig.EOF  &&
                !(orig.NodeType == XmlNodeType.EndElement && orig.Name == alternativeendtag) && orig.Name != alternativebrakingtag)

            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.CDATA:
                        pcntState = PcntState.none;
                        dest.Write("<![CDATA[");
                        dest.Write(orig.Value);
                        dest.Write("]]>");
                        break;
                    case XmlNodeType.Comment:
                        pcntState = PcntState.none;
                        dest.Write("<!--");
                        dest.Write(orig.Value);
                        dest.Write("-->");
                        break;
                    // The reader gives unescaped names and values, so the start tag is rebuilt by
                    // hand and each attribute value is escaped again.
                    case XmlNodeType.Element:
                        if (orig.Name == "pcnt")
                        {
                            pcntState = PcntState.pcnt;
                        }
                        else
                        {
	                        pcntState = PcntState.none;
                        }
                        // Read before the attribute loop, because after MoveToAttribute the reader
                        // sits on an attribute node rather than the element.
                        var empty = orig.IsEmptyElement;
                        dest.Write("<" + orig.Name);
                        {
                            int attCount = orig.AttributeCount;
                            for (int i = 0; i < attCount; ++i)
                            {
                                orig.MoveToAttribute(i);
                                dest.Write(" " + orig.Name + "=\"");
                                dest.Write(replaceXmlAttProhibitedChars(orig.Value));
                                dest.Write("\"");
                            }
                        }
                        // An empty element has no separate EndElement node, so the self-closing
                        // form here is its only output.
                        if (empty) dest.Write("/");
                        dest.Write(">");
                        break;
                    case XmlNodeType.EndElement:
	                    pcntState = PcntState.none;
                        dest.Write("</" + orig.Name + ">");
                        break;
                    case XmlNodeType.EntityReference:
                        // The reference is written back by name instead of being expanded.
                        dest.Write("&" + orig.Name + ";");
                        break;
                    case XmlNodeType.ProcessingInstruction:
                        dest.Write("<?" + orig.Name + " " + orig.Value + "?>");
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        // Whitespace is dropped unless enabled, with the exception of pcnt content
                        // whose text starts with "c_".
                        if (whitespaceenabled || pcntState == PcntState.pcntc) dest.Write(orig.Value);
                        break;
                    case XmlNodeType.Text:
                        // Only the first text right after a pcnt start tag can turn on pcntc; any
                        // later element, end tag, comment or CDATA sets the state back to none.
                        if (pcntState == PcntState.pcnt && orig.Value.IndexOf("c_") == 0)
                        {
                            pcntState = PcntState.pcntc;
                        }
                        // For example, text a<b is written as a&lt;b.
                        dest.Write(replaceXmlTextProhibitedChars(orig.Value));
                        break;
                    case XmlNodeType.Whitespace:
                        if (whitespaceenabled || pcntState == PcntState.pcntc ) dest.Write(orig.Value);
                        break;
                    case XmlNodeType.XmlDeclaration:
                        dest.Write("<?xml ");
                        dest.Write(orig.Value);
                        dest.Write("?>");
                        break;
                }
                // After an element with attributes, Read moves on from the last attribute to the
                // element's next node.
                orig.Read();
            }
            // Running out of input is a format error unless the caller expects the content to run
            // to the end of the document.
            if (orig.EOF && !canReachEOF) throw new CorruptFileException();
            // The closing end tag is written but the reader stays on it, so a caller that goes on
            // reading must move past it itself.
            if (orig.NodeType == XmlNodeType.EndElement && orig.Name == alternativeendtag) dest.Write("</" + orig.Name + ">");
        }

        public static void WriteContentBeforeTagToStringBuilder(XmlTextReader orig, StringBuilder dest, string tagname,
            string alternativeendtag, bool canReachEOF, bool whitespaceenabled)
        {
            // An empty removal list means no element is dropped.
            WriteContentBeforeTagToStringBuilder(orig, dest, tagname,
                alternativeendtag, canReachEOF, whitespaceenabled, new List<string>());
        }

        /// <summary>
        /// Works like the stream version without a breaking tag, but elements whose names are in
        /// tagNamesToRemove are dropped along with all their content.
        /// </summary>
        public static void WriteContentBeforeTagToStringBuilder(XmlTextReader orig, StringBuilder dest, string tagname,
           string alternativeendtag, bool canReachEOF, bool whitespaceenabled, List<string> tagNamesToRemove)
        {
	        var pcntState = PcntState.none;
	        bool skipNextIteration = false;

            while (!(orig.NodeType == XmlNodeType.Element && orig.Name == tagname) && !orig.EOF &&
                !(orig.NodeType == XmlNodeType.EndElement && orig.Name == alternativeendtag))
            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.CDATA:
                        pcntState = PcntState.none;
                        dest.Append("<![CDATA[");
                        dest.Append(orig.Value);
                        dest.Append("]]>");
                        break;
                    case XmlNodeType.Comment:
	                    pcntState = PcntState.none;
                        dest.Append("<!--");
                        dest.Append(orig.Value);
                        dest.Append("-->");
                        break;
                    case XmlNodeType.Element:
                        // The pcnt state is not changed for a dropped element.
                        if (tagNamesToRemove.Contains(orig.Name))
                        {
                            orig.ReadInnerXml(); // There's a source file bug: this will be in the nex pcnt.
                            // ReadInnerXml has already moved the reader past the dropped element's
                            // end onto the next node, so the usual Read must be skipped, or that
                            // node would be lost unwritten.
                            skipNextIteration = true;
                        }
                        else
                        {
	                        if (orig.Name == "pcnt")
	                        {
		                        pcntState = PcntState.pcnt;
	                        }
	                        else
	                        {
		                        pcntState = PcntState.none;
	                        }
                            var empty = orig.IsEmptyElement;
                            dest.Append("<" + orig.Name);
                            var attCount = orig.AttributeCount;
                            for (int i = 0; i < attCount; ++i)
                            {
                                orig.MoveToAttribute(i);
                                dest.Append(" " + orig.Name + "=\"");
                                dest.Append(replaceXmlAttProhibitedChars(orig.Value));
                                dest.Append("\"");
                            }
                            if (empty) dest.Append("/");
                            dest.Append(">");
                        }
                        break;
                    case XmlNodeType.EndElement:
	                    pcntState = PcntState.none;
                        dest.Append("</" + orig.Name + ">");
                        break;
                    case XmlNodeType.EntityReference:
                        dest.Append("&" + orig.Name + ";");
                        break;
                    case XmlNodeType.ProcessingInstruction:
                        dest.Append("<?" + orig.Name + " " + orig.Value + "?>");
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        if (whitespaceenabled || pcntState == PcntState.pcntc) dest.Append(orig.Value);
                        break;
                    case XmlNodeType.Text:
                        if (pcntState == PcntState.pcnt && orig.Value.IndexOf("c_") == 0)
                        {
                            pcntState = PcntState.pcntc;
                        }
                        dest.Append(replaceXmlTextProhibitedChars(orig.Value));
                        break;
                    case XmlNodeType.Whitespace:
                        if (whitespaceenabled || pcntState == PcntState.pcntc ) dest.Append(orig.Value);
                        break;
                    case XmlNodeType.XmlDeclaration:
                        dest.Append("<?xml ");
                        dest.Append(orig.Value);
                        dest.Append("?>");
                        break;
                }

                if (!skipNextIteration)
                {
                    orig.Read();
                }
                // Reset on every pass, so a skip only ever covers one Read.
                skipNextIteration = false;
            }
            if (orig.EOF && !canReachEOF)
                throw new CorruptFileException();
            if (orig.NodeType == XmlNodeType.EndElement && orig.Name == alternativeendtag)
                dest.Append("</" + orig.Name + ">");
        }

        /// <summary>
        /// Escapes a value for a double-quoted attribute; null input returns null.
        /// </summary>
        public static string replaceXmlAttProhibitedChars(string str)
        {
            if (str == null) return null;
            var sb = new StringBuilder(str);
            // The ampersand must be replaced first; doing it later would turn the ampersands of
            // the other entities into "&amp;amp;" and the like.
            sb = sb.Replace("&", "&amp;");
            // Both quote characters are escaped, so the result is also valid inside single quotes.
            sb = sb.Replace("'", "&apos;");
            sb = sb.Replace("\"", "&quot;");
            sb = sb.Replace(">", "&gt;");
            sb = sb.Replace("<", "&lt;");

            // Line breaks become character references so that they survive attribute-value
            // normalization, which would otherwise turn them into spaces; for example "a\nb"
            // becomes "a&#xa;b".
            sb = sb.Replace('\n'.ToString(), "&#xa;");
            sb = sb.Replace('\r'.ToString(), "&#xd;");
            //NO OTHER REPLACEMENTS SHOULD BE NEEDED SINCE AN ESCAPED ATTRIBUTE SHOULD ALLOW EVERY CHARACTER TO BE CONTAINED
            return sb.ToString();
        }
        
        /// <summary>
        /// Like the attribute version, but line breaks are left as they are, since text content
        /// keeps them; for example Tom &amp; "J" becomes Tom &amp;amp; &amp;quot;J&amp;quot;.
        /// </summary>
        public static string replaceXmlTextProhibitedChars(string str)
        {
            if (str == null) return null;
            // The ampersand goes first here too, for the same reason as in the attribute version.
            string retStr = str.Replace("&", "&amp;");
            retStr = retStr.Replace("'", "&apos;");
            retStr = retStr.Replace("\"", "&quot;");
            retStr = retStr.Replace(">", "&gt;");
            retStr = retStr.Replace("<", "&lt;");

            return retStr;
        }

        /// <summary>
        /// Copies a run of whitespace nodes as they are and stops on the first node that is not
        /// whitespace, leaving the reader there; if the reader is not on whitespace, nothing is
        /// written.
        /// </summary>
        public static void WriteWhiteSpacesToStream(XmlTextReader orig, StreamWriter dest, bool canReachEOF)
        {
            while (orig.NodeType == XmlNodeType.Whitespace || orig.NodeType == XmlNodeType.SignificantWhitespace)
            {
                dest.Write(orig.Value);
                orig.Read();
            }
            // As in the copy methods, reaching the end of input throws unless the caller allows
            // it.
            if (orig.EOF && !canReachEOF) throw new CorruptFileException();
        }

        public static void WriteWhiteSpacesToStringBuilder(XmlTextReader orig, StringBuilder dest, bool canReachEOF)
        {
            while (orig.NodeType == XmlNodeType.Whitespace || orig.NodeType == XmlNodeType.SignificantWhitespace)
            {
                dest.Append(orig.Value);
                orig.Read();
            }
            if (orig.EOF && !canReachEOF) throw new CorruptFileException();
        }

        /// <summary>
        /// Writes a start tag under the given name, which may differ from the current element's
        /// name, and copies the current element's first attcount attributes. Pass empty from
        /// IsEmptyElement read beforehand, since the reader is left on the last attribute copied.
        /// </summary>
        public static void WriteOpenTagToStream(XmlTextReader orig, StreamWriter dest, string name, int attcount, bool empty)
        {
            dest.Write("<" + name);
            // An attcount larger than the element's attribute count makes MoveToAttribute throw
            // ArgumentOutOfRangeException.
            for (int i = 0; i < attcount; ++i)
            {
                orig.MoveToAttribute(i);
                dest.Write(" " + orig.Name + "=\"");
                dest.Write(replaceXmlAttProhibitedChars(orig.Value));
                dest.Write("\"");
            }
            if (empty) dest.Write("/");
            dest.Write(">");
        }

        /// <summary>
        /// Same as WriteOpenTagToStream, but appends to a StringBuilder.
        /// </summary>
        public static void WriteOpenTagToStringBuilder(XmlTextReader orig, StringBuilder dest, string name, int attcount, bool empty)
        {
            dest.Append("<" + name);
            for (int i = 0; i < attcount; ++i)
            {
                orig.MoveToAttribute(i);
                dest.Append(" " + orig.Name + "=\"");
                dest.Append(replaceXmlAttProhibitedChars(orig.Value));
                dest.Append("\"");
            }
            if (empty) dest.Append("/");
            dest.Append(">");
        }

        /// <summary>
        /// Maps a special-character code to the string to put in the output. Several codes give a
        /// markup fragment: an empty element named through ACECatalog, or an entity reference for
        /// the two straight quotes. The result must therefore be written as it is and not passed
        /// through the escaping helpers, which would turn "&lt;" into "&amp;lt;".
        /// </summary>
        internal static string replaceInxEnums(string p)
        {
            switch (p)
            {
                case "e_SPdL":
                    return "\u200B";
                case "e_SFlb":
                    return "\u2028";
                case "e_SDHp":
                    return "\u00AD";
                case "e_SEmD":
                    return "\u2014";
                case "e_SEnD":
                    return "\u2013";
                case "e_SNbh":
                    return "\u2011";
                case "e_SApn":
                    // The element name comes from ACECatalog, keyed by the catalog number shown.
                    return "<" + ACECatalog.getkTextCharName("18") + "/>";
                case "e_SsnM":
                    return "<" + ACECatalog.getkTextCharName("19") + "/>";
                case "e_SBRS":
                    return "<" + ACECatalog.getkTextCharName("3") + "/>";
                case "e_SIht":
                    return "<" + ACECatalog.getkTextCharName("7") + "/>";
                case "e_SPnj":
                    return "\u200C";
                case "e_SRit":
                    return "<" + ACECatalog.getkTextCharName("8") + "/>";
                case "e_SDLq":
                    return "\u201C";
                case "e_SDRq":
                    return "\u201D";
                case "e_SDSq":
                    // Returned already escaped, because the result is put straight into markup.
                    return "&quot;";
                case "e_SSLq":
                    return "\u2018";
                case "e_SSRq":
                    return "\u2019";
                case "e_SSSq":
                    return "&apos;";
                case "e_SBlt":
                    return "\u2022";
                case "e_SCrt":
                    return "\u00A9";
                case "e_SLps":
                    return "\u2026";
                case "e_Spar":
                    return "\u00B6";
                case "e_SRTm":
                    return "\u00AE";
                case "e_STmk":
                    return "\u2122";
                case "e_SsnS":
                    return "\u00A7";
                case "e_SEmS":
                    return "\u2003";
                case "e_SEnS":
                    return "\u2002";
                case "e_SFgS":
                    return "\u2007";
                case "e_SFlS":
                    return "\u2001";
                case "e_SHrS":
                    return "\u200A";
                case "e_Snnb":
                    return "\u202F";
                case "e_SNbS":
                    return "\u00A0";
                case "e_SPnS":
                    return "\u2008";
                case "e_SQuS":
                    return "\u2005";
                case "e_SSiS":
                    return "\u2006";
                case "e_STnS":
                    return "\u2009";
                case "e_SThS":
                    return "\u2004";
                default:
                   // Any code not listed throws, so callers should check the code first.
                   throw new Exception("Unexpected enum!");
            }
        }

        internal static bool IsImportableEnum(string p)
        {
            // Every code accepted here has a case in replaceInxEnums, so a code that passes this
            // check never reaches that method's exception.
            return p == "e_SPdL" ||
                    p == "e_SFlb" ||
                    p == "e_SDHp" ||
                    p == "e_SEmD" ||
                    p == "e_SEnD" ||
                    p == "e_SNbh" ||
                    p == "e_SApn" ||
                    p == "e_SsnM" ||
                    p == "e_SPnj" ||
                    p == "e_SDLq" ||
                    p == "e_SDRq" ||
                    p == "e_SDSq" ||
                    p == "e_SSLq" ||
                    p == "e_SSRq" ||
                    p == "e_SSSq" ||
                    p == "e_SBlt" ||
                    p == "e_SCrt" ||
                    p == "e_SLps" ||
                    p == "e_Spar" ||
                    p == "e_SRTm" ||
                    p == "e_STmk" ||
                    p == "e_SsnS" ||
                    p == "e_SEmS" ||
                    p == "e_SEnS" ||
                    p == "e_SFgS" ||
                    p == "e_SFlS" ||
                    p == "e_SHrS" ||
                    p == "e_Snnb" ||
                    p == "e_SNbS" ||
                    p == "e_SPnS" ||
                    p == "e_SQuS" ||
                    p == "e_SSiS" ||
                    p == "e_STnS" ||
                    p == "e_SThS";
        }
    }

    /// <summary>
    /// Thrown by the copy and whitespace helpers when input ends where the caller did not allow it.
    /// </summary>
    [Serializable]
    public class CorruptFileException : Exception
    {
        public CorruptFileException()
        {
        }


        /// <summary>
        /// Used by the serialization runtime to rebuild the exception; it only forwards to the base
        /// class.
        /// </summary>
        protected CorruptFileException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Adds no fields of its own; it rejects a null info and then lets the base class store the
        /// standard exception data.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            base.GetObjectData(info, context);
        }
    }

    //if i forgot to add a mandatory attribute
    [Serializable]
    public class AttributeMissingException : Exception
    {
        public AttributeMissingException()
        {
        }


        protected AttributeMissingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Same behavior as in CorruptFileException: null info is rejected and the rest is left to
        /// the base class.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            base.GetObjectData(info, context);
        }
    }
}
