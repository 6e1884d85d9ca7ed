/*
 * Reads text style flags out of a style node tree whose keys depend on the Txt2 version: CS uses
 * named keys and CS6 uses numeric ones. The constructor fills the font index, subscript or
 * superscript, and underline from the tree; bold and italic are not stored there and come later
 * from font names through SetBoldItalicFlags. The node tree is what gets exported, compared and
 * hashed, so the flags are derived views and editing them does not change exported data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.PSD
{
    public class Txt2Style : Style
    {
        private readonly TdtaNode styleRunDataNode;
        private readonly Txt2Version txt2Version;

        /// <summary>
        /// A value of -1 means no font entry was found, so callers must range-check it before using
        /// it as an index.
        /// </summary>
        private int fontStyleIndex = -1;

        public override bool IsBold { get; set; }

        public override bool IsItalic { get; set; }

        public override bool IsUnderline { get; set; }

        public override bool IsSub { get; set; }

        public override bool IsSuper { get; set; }

        /// <summary>
        /// Emits a "definition" element holding the node's binary export plus a trailing space,
        /// base64 encoded, with its byte count in "length".
        /// </summary>
        public override void Export(XmlWriter writer)
        {
            writer.WriteStartElement("definition");
            MemoryStream ms = new MemoryStream();
            BEBinaryWriter bw = new BEBinaryWriter(ms);
            styleRunDataNode.Export(bw);
            bw.WriteString(" ");
            byte[] array = ms.ToArray();
            writer.WriteAttributeString("length", array.Length.ToString());
            writer.WriteBase64(array, 0, array.Length);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Cloning reparses the copied node, so bold and italic, which the node does not store,
        /// come back false and must be copied by the caller.
        /// </summary>
        public override Style Clone()
        {
            TdtaNode cloneNode = styleRunDataNode.CloneNode();
            return new Txt2Style(cloneNode, this.Version);
        }

        public Txt2Version Version
        {
            get
            {
                return txt2Version;
            }
        }

        public TdtaNode StyleRunDataNode
        {
            get
            {
                return styleRunDataNode;
            }
        }

        public int FontStyleIndex
        {
            get { return fontStyleIndex; }
            set { fontStyleIndex = value; }
        }

        public Txt2Style(TdtaNode styleDataNode, Txt2Version txt2Version)
        {
            this.styleRunDataNode = styleDataNode;
            this.txt2Version = txt2Version;
            switch (txt2Version)
            {
                case Txt2Version.CS:
                    List<string> cspath = new List<string>() { "/StyleSheet", "/Features" };
                    List<TdtaNode> nodes = new List<TdtaNode>();
                    // Looks up the /StyleSheet, /Features path; only the first match is read, and
                    // with no match every flag stays false and the font index stays -1.
                    styleDataNode.FindNodesOnPath(cspath, nodes, 0);
                    TdtaNode firstOrDefault = nodes.FirstOrDefault();
                    if (firstOrDefault != null)
                    {
                        TdtaNode childByUniqueName = firstOrDefault.GetChildByUniqueName("/Font");
                        if (childByUniqueName != null)
                        {
                            // Convert.ToInt32 throws FormatException for a non-numeric value.
                            fontStyleIndex = Convert.ToInt32(childByUniqueName.Value);
                        }

                        childByUniqueName = firstOrDefault.GetChildByUniqueName("/FontBaseline");
                        if (childByUniqueName != null)
                        {
                            // A baseline of 2 marks subscript and 1 marks superscript; any other
                            // value leaves both false.
                            int value = Convert.ToInt32(childByUniqueName.Value);
                            if (value == 2)
                            {
                                IsSub = true;
                            }
                            else if (value == 1)
                            {
                                IsSuper = true;
                            }
                        }

                        childByUniqueName = firstOrDefault.GetChildByUniqueName("/UnderlinePosition");
                        if (childByUniqueName != null)
                        {
                            // Only an underline position of 2 sets IsUnderline.
                            int value2 = Convert.ToInt32(childByUniqueName.Value);
                            if (value2 == 2)
                            {
                                IsUnderline = true;
                            }
                        }
                    }
                    break;
                case Txt2Version.CS6:
                    // The CS6 branch reads the same three settings from numeric keys, the font
                    // under /0, the baseline under /13 and the underline under /16, with the same
                    // value rules.
                    List<string> cspath6 = new List<string>() { "/0", "/6" };
                    List<TdtaNode> nodes6 = new List<TdtaNode>();
                    styleDataNode.FindNodesOnPath(cspath6, nodes6, 0);
                    TdtaNode firstOrDefault6 = nodes6.FirstOrDefault();
                    if (firstOrDefault6 != null)
                    {
                        TdtaNode childByUniqueName = firstOrDefault6.GetChildByUniqueName("/0");
                        if (childByUniqueName != null)
                        {
                            fontStyleIndex = Convert.ToInt32(childByUniqueName.Value);
                        }

                        childByUniqueName = firstOrDefault6.GetChildByUniqueName("/13");
                        if (childByUniqueName != null)
                        {
                            int value = Convert.ToInt32(childByUniqueName.Value);
                            if (value == 2)
                            {
                                IsSub = true;
                            }
                            else if (value == 1)
                            {
                                IsSuper = true;
                            }
                        }

                        childByUniqueName = firstOrDefault6.GetChildByUniqueName("/16");
                        if (childByUniqueName != null)
                        {
                            int value2 = Convert.ToInt32(childByUniqueName.Value);
                            if (value2 == 2)
                            {
                                IsUnderline = true;
                            }
                        }
                    }

                    break;
                default:
                    // Versions other than CS and CS6 are rejected.
                    throw new ArgumentOutOfRangeException("txt2Version");
            }
        }

        /// <summary>
        /// Lists only bold and italic, each with a leading comma: both give ", Bold, Italic" and
        /// neither gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (IsBold)
            {
                stringBuilder.Append(", Bold");
            }

            if (IsItalic)
            {
                stringBuilder.Append(", Italic");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Equality and hash both use only the first child of the style node, so two styles are
        /// equal when those children are, whatever the flags say; that child must exist.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Txt2Style t1 = obj as Txt2Style;
            if (t1 == null)
            {
                return false;
            }

            return this.styleRunDataNode.Children[0].Equals(t1.styleRunDataNode.Children[0]);
        }

        public override int GetHashCode()
        {
            return styleRunDataNode.Children[0].GetHashCode();
        }

        /// <summary>
        /// Copies bold and italic from a font descriptor and leaves the other flags untouched.
        /// </summary>
        public  void SetBoldItalicFlags(Txt2StyleContainer.FontBoldItalicDescriptor s)
        {
            IsBold = s.Bold;
            IsItalic = s.Italic;
        }
        /// <summary>
        /// Builds a minimal style tree per version: CS gets an empty /StyleSheet under /RunData,
        /// and CS6 gets a /0 composite holding a /0 value of "0"; other versions throw
        /// ArgumentException.
        /// </summary>
        public static Txt2Style GetEmptyStyle(Txt2Version version)
        {
            TdtaNode runEmptyStyleRoot;
            switch (version)
            {
                case Txt2Version.CS:
                    runEmptyStyleRoot = new TdtaNode("/RunData", TdtaNodeType.Composite);
                    runEmptyStyleRoot.Children.Add(new TdtaNode("/StyleSheet", TdtaNodeType.Composite));
                    return new Txt2Style(runEmptyStyleRoot, version);
                case Txt2Version.CS6:
                    runEmptyStyleRoot = new TdtaNode("/0", TdtaNodeType.Composite);
                    runEmptyStyleRoot.Children.Add(new TdtaNode("/0", TdtaNodeType.DataNode) { Value = 0.ToString() });
                    return new Txt2Style(runEmptyStyleRoot, version);
                default:
                    throw new ArgumentException();
            }
        }
    }
}
