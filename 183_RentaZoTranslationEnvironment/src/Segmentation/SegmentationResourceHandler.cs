/*
 * Reads and writes segmentation rule resources as XML, converting between a stream and
 * SegmentationRulesData. The document has a segRule root holding a rules section, where each rule
 * has an expression and its exceptions, and a customLists section, where each list has an
 * expression and its items. Loading joins each rule's exceptions, and each list's items, into one
 * "|"-separated string. Saving splits them back into elements. The default object for a language
 * is loaded from the deployed default SegRules resource with the matching language code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.Segmentation
{
    public class SegmentationResourceHandler : AtomicResourceHandlerBase
    {
        /// <summary>
        /// Registers the handler under the type name "SegRules", with the sharing, language and
        /// association settings given as enum values; the same name is used when the defaults are
        /// looked up.
        /// </summary>
        public SegmentationResourceHandler() : base(
            new ResourceTypeInfo("SegRules", ResourceSharingMode.AllLanguageSpecificsInOnePackage,
                LanguageMode.Multiple, null, null, true, ResourceAssociationType.Project,
                ResourceAssociationMultiplicity.Multiple, true, true, null,
                ResourceTypeInfo.DefaultDataVersion, 5))
        {
        }

        /// <summary>
        /// A null resInfo is rejected because its language code is needed to choose the default
        /// rules.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            if (resInfo == null)
            {
                throw new ArgumentException(
                    "The segmentation rule is initialized with the default language specific rules; to do this a resource info is needed to create the default object.");
            }

            string resourceType = "SegRules";

            // Picks the deployed default SegRules resource whose language code equals that of
            // resInfo.
            ResourceRef defaultResRef = ResourceManager.Instance.GetDeployedDefaultResource(resourceType,
                defres => defres.GetAsResourceInfoWithLang().LanguageCode == resInfo.GetAsResourceInfoWithLang().LanguageCode);
            // The resource is opened before its data is read and is closed in the finally block,
            // so it is released even when GetData throws.
            ResourceManager.Instance.OpenResourceForReadAll_DeployedDefaultsOnly(resourceType, defaultResRef.Guid);
            try
            {
                return ResourceManager.Instance.GetData(resourceType, defaultResRef.Guid);
            }
            finally
            {
                ResourceManager.Instance.ResourceDataManager.CloseResource(defaultResRef.Guid, null);
            }
        }

        /// <summary>
        /// The arguments are ignored; every resource info created here is a language-aware one.
        /// </summary>
        public override ResourceInfo CreateResourceInfo(params object[] pars)
        {
            return new ResourceInfoWithLang();
        }

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            SegmentationRulesData sentenceRegexList = new SegmentationRulesData();
            XmlTextReader reader = new XmlTextReader(stream);
            // With no resolver, external DTDs or entities named in the document are not fetched.
            reader.XmlResolver = null;
            try
            {
                // ReadElement skips the declaration, whitespace and comments to reach the first
                // element, which must be segRule.
                if (ReadElement(reader) && reader.Name.Equals("segRule"))
                {
                    // This do-while is the body of the if, so a self-closing <segRule/> gives
                    // empty data. Otherwise nodes are read one by one until </segRule>, and only
                    // rules and customLists are handled. Any other element is stepped through node
                    // by node.
                    if (!reader.IsEmptyElement)
                    do
                    {
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.Name)
                            {
                                case "rules":
                                    ReadRules(reader, ref sentenceRegexList);
                                    break;
                                case "customLists":
                                    ReadCustomLists(reader, ref sentenceRegexList);
                                    break;
                            }
                        }
                    } while (!(reader.Name.Equals("segRule") && reader.NodeType == XmlNodeType.EndElement));
                }
                else
                {
                    throw new Exception("Invalid root element");
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                reader.Close();
            }
            return sentenceRegexList;
        }

        /// <summary>
        /// Reads rule elements until &lt;/rules&gt; and replaces the data's sentence patterns with
        /// the result, which is empty for &lt;rules/&gt;.
        /// </summary>
        private void ReadRules(XmlTextReader reader, ref SegmentationRulesData srd)
        {
            ListContainer rules = new ListContainer();
            if (!reader.IsEmptyElement)
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("rule"))
                {
                    ReadRule(reader, ref rules);
                }
            } while (!(reader.Name.Equals("rules") && reader.NodeType == XmlNodeType.EndElement));
            srd.SentenceMatchPatterns = rules;
        }

        /// <summary>
        /// Each exception's text is added with a leading "|", so several exceptions become one
        /// alternation such as "(a)|(b)".
        /// </summary>
        private void ReadRule(XmlTextReader reader, ref ListContainer lc)
        {
            string strRule = string.Empty;
            string strEx = string.Empty;
            if (!reader.IsEmptyElement)
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals("expression"))
                    {
                        // Steps from the start tag to its text node. An empty element leaves
                        // strRule empty, and the rule is then dropped.
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            strRule = reader.Value;
                        }
                    }
                    else if (reader.Name.Equals("exceptions"))
                    {
                        if (!reader.IsEmptyElement)
                        do
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("exception"))
                            {
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    strEx += "|" + reader.Value;
                                }
                            }
                        } while (!(reader.Name.Equals("exceptions") && reader.NodeType == XmlNodeType.EndElement));
                        // Drops the leading separator added before the first exception.
                        strEx = strEx.Trim('|');
                    }
                }
            } while (!(reader.Name.Equals("rule") && reader.NodeType == XmlNodeType.EndElement));
            // A rule is stored only when it has an expression. Its Name is the expression, its
            // list holds the joined exceptions as a single entry, or nothing, and its expression
            // is also added to the Names list at the same index.
            if (!strRule.Equals(string.Empty))
            {
                ListContainer exceptList = new ListContainer();
                if (!strEx.Equals(string.Empty))
                {
                    exceptList.Add(strEx);
                }
                exceptList.Name = strRule;
                lc.List.Add(exceptList);
                lc.Names.Add(strRule);
            }
        }

        /// <summary>
        /// Reads customList elements until &lt;/customLists&gt; and stores them as the data's
        /// RegexExtensionNames.
        /// </summary>
        private void ReadCustomLists(XmlTextReader reader, ref SegmentationRulesData srd)
        {
            ListContainer customLists = new ListContainer();
            if (!reader.IsEmptyElement)
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("customList"))
                {
                    ReadCustomList(reader, ref customLists);
                }

            } while (!(reader.Name.Equals("customLists") && reader.NodeType == XmlNodeType.EndElement));
            srd.RegexExtensionNames = customLists;
        }

        /// <summary>
        /// Builds one named list whose single entry is all its items joined as alternatives.
        /// </summary>
        private void ReadCustomList(XmlTextReader reader, ref ListContainer lc)
        {
            string strName = string.Empty;
            string strItems = string.Empty;
            if (!reader.IsEmptyElement)
            do
            {
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals("expression"))
                    {
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            strName = reader.Value;
                        }
                    }
                    else if (reader.Name.Equals("items"))
                    {
                        if (!reader.IsEmptyElement)
                        do
                        {
                            reader.Read();
                            if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("item"))
                            {
                                reader.Read();
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    // A "|" inside an item is parked as '\r' so it is not taken as
                                    // a separator.
                                    strItems += "|" + reader.Value.Replace('|', '\r');
                                }
                            }
                        } while (!(reader.Name.Equals("items") && reader.NodeType == XmlNodeType.EndElement));
                        strItems = strItems.Trim('|');
                        // After trimming, parked pipes become the escaped form "\|". For example
                        // the items "a" and "b|c" give "a|b\|c".
                        strItems = strItems.Replace("\r", "\\|");
                    }
                }
            } while (!(reader.Name.Equals("customList") && reader.NodeType == XmlNodeType.EndElement));
            if (!strName.Equals(string.Empty))
            {
                ListContainer items = new ListContainer();
                items.Add(strItems);
                items.Name = strName;
                lc.List.Add(items);
                lc.Names.Add(strName);
            }
        }

        /// <summary>
        /// Returns true on the first element node and false on an end element or at the end of the
        /// stream. Other node types are skipped.
        /// </summary>
        private bool ReadElement(XmlTextReader reader)
        {
            reader.Read();
            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;
                    case XmlNodeType.EndElement:
                        return false;
                }
            } while (reader.Read());
            return false;
        }

        /// <summary>
        /// Writes the same layout that LoadDataContent reads, using UTF-8 and manual line breaks
        /// and indentation.
        /// </summary>
        public override void SaveDataContent(Stream stream, object data)
        {
            SegmentationRulesData srd = data as SegmentationRulesData;

            XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
            try
            {
                xmlWriter.WriteStartDocument();
                WriteNewLineWithSpace(xmlWriter, 0);
                xmlWriter.WriteStartElement("segRule");
                xmlWriter.WriteAttributeString("version", "1.0");
                WriteNewLineWithSpace(xmlWriter, 1);
                xmlWriter.WriteStartElement("rules");
                foreach (ListContainer item in srd.SentenceMatchPatterns.List)
                {
                    WriteNewLineWithSpace(xmlWriter, 2);
                    xmlWriter.WriteStartElement("rule");
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteStartElement("expression");
                    xmlWriter.WriteValue(item.Name);
                    xmlWriter.WriteEndElement();
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteStartElement("exceptions");
                    // Each entry in a rule's list becomes one exception element. After loading,
                    // the list holds a single joined entry.
                    foreach (string exception in item.List)
                    {
                        WriteNewLineWithSpace(xmlWriter, 4);
                        xmlWriter.WriteStartElement("exception");
                        bool isSurroundedByParanthesisBefore = IsSurroundedByParanthesis(exception);
                        // Parentheses are added only when there are several entries and the entry
                        // is not already fully wrapped, so each separate exception is written as a
                        // group.
                        if (!isSurroundedByParanthesisBefore && item.List.Count != 1)
                        {
                            xmlWriter.WriteString("(");
                        }
                        xmlWriter.WriteValue(exception);
                        if (!isSurroundedByParanthesisBefore && item.List.Count != 1)
                        {
                            xmlWriter.WriteString(")");
                        }
                        xmlWriter.WriteEndElement();
                    }
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteEndElement();
                    WriteNewLineWithSpace(xmlWriter, 2);
                    xmlWriter.WriteEndElement();
                }
                WriteNewLineWithSpace(xmlWriter, 1);
                xmlWriter.WriteEndElement();
                WriteNewLineWithSpace(xmlWriter, 1);
                xmlWriter.WriteStartElement("customLists");
                foreach (ListContainer item in srd.RegexExtensionNames.List)
                {
                    WriteNewLineWithSpace(xmlWriter, 2);
                    xmlWriter.WriteStartElement("customList");
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteStartElement("expression");
                    xmlWriter.WriteValue(item.Name);
                    xmlWriter.WriteEndElement();
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteStartElement("items");
                    if (item.List.Count > 0)
                    {
                        // Reverses the load encoding: "\|" is parked as '\r', the string is split
                        // on the remaining pipes, and each parked pipe is turned back into "|".
                        // For example "a|b\|c" gives the items "a" and "b|c". Only the first list
                        // entry is written.
                        string[] items = ((string)item.List[0]).Replace("\\|", "\r").Split('|');
                        foreach (string s in items)
                        {
                            WriteNewLineWithSpace(xmlWriter, 4);
                            xmlWriter.WriteStartElement("item");
                            xmlWriter.WriteValue(s.Replace("\r", "|"));
                            xmlWriter.WriteEndElement();
                        }
                    }
                    WriteNewLineWithSpace(xmlWriter, 3);
                    xmlWriter.WriteEndElement();
                    WriteNewLineWithSpace(xmlWriter, 2);
                    xmlWriter.WriteEndElement();
                }
                WriteNewLineWithSpace(xmlWriter, 1);
                xmlWriter.WriteEndElement();
                WriteNewLineWithSpace(xmlWriter, 0);
                xmlWriter.WriteEndDocument();
            }
            finally
            {
                xmlWriter.Close();
            }
        }

        /// <summary>
        /// Returns true only when the first "(" is closed by the last character. "(a(b))" gives
        /// true, while "(a)|(b)" gives false because the depth reaches zero at index 2.
        /// </summary>
        private bool IsSurroundedByParanthesis(string exception)
        {
            if (exception.Length == 0)
                return false;
            if (exception[0] != '(')
                return false;
            int pairCount = 0;
            for (int i = 0; i < exception.Length; ++i)
            {
                if (exception[i] == '(')
                {
                    ++pairCount;
                }
                else if (exception[i] == ')')
                {
                    --pairCount;
                    if (pairCount == 0 && i != exception.Length - 1)
                        return false;
                }
                else if (exception[i] == '\\')
                {
                    // A backslash skips the next character, so escaped parentheses such as "\(" do
                    // not change the depth.
                    ++i;
                }
            }
            // An unbalanced string such as "((a)" ends with depth 1 and returns false.
            if (pairCount == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Starts a new line and indents two spaces per nesting level; level 0 writes only the line
        /// break.
        /// </summary>
        private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
        {
            writer.WriteWhitespace(Environment.NewLine);
            for (int i = 0; i < spaceCount; ++i)
            {
                writer.WriteWhitespace("  ");
            }
        }
    }
}
