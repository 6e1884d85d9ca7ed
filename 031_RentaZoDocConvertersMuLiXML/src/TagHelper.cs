/*
 * Supporting types for the XML converter. XmlDocumentWrapper pairs an XmlDocument with a namespace
 * manager and code page for XPath 2 queries and for saving. ImportedEntityCollection_v2 keeps
 * character entities that are saved to and loaded from configuration XML. ImportRule holds a
 * language code with content, context, length-restriction and comment XPaths, and reads and writes
 * itself as an importrule element. ImportRule checks each XPath as it is set, compiling it against
 * the namespaces of an attached document when there is one, and the wrapper registers only
 * prefixes declared on the root element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO.Abstractions;
using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using Wmhelp.XPath2;
using System.Xml.XPath;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    class TagHelper
    {
        /// <summary>
        /// A null definition counts as not translatable; only the value yes counts as translatable.
        /// </summary>
        public static bool IsTranslatableAttribute(XmlAttribute_v2 attributeDefinition)
        {
            return (attributeDefinition != null) && (attributeDefinition.Translatable == AttributeTranslatabilityType.yes);
        }
    }

    public class XmlDocumentWrapper
    {
        internal XmlDocument WrappedDocument { get; private set; }

        /// <summary>
        /// The code page that SaveXmlDocument passes to Encoding.GetEncoding for the output writer.
        /// </summary>
        internal int CodePage { get; private set; }

        private readonly XmlNamespaceManager nsManager;
        /// <summary>
        /// Receives the root's plain xmlns value, if any; it is kept apart from nsManager.
        /// </summary>
        private readonly string defauleNs;

        internal XmlDocumentWrapper(byte[] docBytes, int encodingKey) : this(createXmlDocument(docBytes), encodingKey) { }

        internal XmlDocumentWrapper(XmlDocument docToWrap, int encodingKey)
        {
            WrappedDocument = docToWrap;
            nsManager = CreateNamespaceManagerForDoc(docToWrap, ref defauleNs);
            CodePage = encodingKey;
        }

        /// <summary>
        /// Used only by CreateEmptyWrapper: the empty document has no registered prefixes, and
        /// CodePage stays 0.
        /// </summary>
        private XmlDocumentWrapper()
        {
            WrappedDocument = new XmlDocument();
            nsManager = new XmlNamespaceManager(WrappedDocument.NameTable);
        }

        private static XmlDocument createXmlDocument(byte[] docBytes)
        {
            var stream = new System.IO.MemoryStream(docBytes);
            // PreserveWhitespace keeps whitespace nodes so the saved file keeps its layout; a null
            // XmlResolver stops external resources from being fetched while loading.
            var xmlDoc = new XmlDocument() { PreserveWhitespace = true, XmlResolver = null };
            xmlDoc.Load(stream);
            return xmlDoc;
        }

        /// <summary>
        /// The document must have a root element, since its attributes are read directly. Example:
        /// a root with xmlns:a="urn:x" and xmlns="urn:d" registers prefix a for urn:x and sets
        /// defauleNs to urn:d.
        /// </summary>
        internal static XmlNamespaceManager CreateNamespaceManagerForDoc(XmlDocument doc, ref string defauleNs)
        {
            XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
            // Reset first so a caller's old value never survives when the root declares no default
            // namespace.
            defauleNs = null;
            foreach (XmlAttribute currentAttribute in doc.DocumentElement.Attributes)
            {
                if (currentAttribute.Name.StartsWith("xmlns:"))
                {
                    // Substring(6) strips the "xmlns:" prefix to leave the prefix name.
                    nsManager.AddNamespace(currentAttribute.Name.Substring(6), currentAttribute.Value);
                }
                if (currentAttribute.Name == "xmlns")
                {
                    defauleNs = currentAttribute.Value;
                }
            }
            return nsManager;
        }

        internal List<XPathItem> SelectNodes(string xpath)
        {
            var xpnav = WrappedDocument.CreateNavigator();
            return xpnav.XPath2Select(xpath, nsManager).ToList();
        }

        /// <summary>
        /// Returns null instead of an empty list, so callers test for null to mean no match.
        /// </summary>
        internal List<XPathItem> NormalizedSelectNodes(string xpathExpression)
        {
            var nodes = SelectNodes(xpathExpression);
            if (nodes.Count == 0)
            {
                nodes = null;
            }
            return nodes;
        }

        internal XPath2NodeIterator NormalizedSelect(string xpathExpression)
        {
            XPath2NodeIterator nodes = Select(xpathExpression);
            if (nodes.Count == 0)
            {
                nodes = null;
            }
            return nodes;
        }
        
        internal XPath2NodeIterator Select(string xpathExpression)
        {
            var xpnav = WrappedDocument.CreateNavigator();
            return xpnav.XPath2Select(xpathExpression, nsManager);
        }

        internal static XmlDocumentWrapper CreateEmptyWrapper()
        {
            return new XmlDocumentWrapper();
        }

        internal void SaveXmlDocument(string filePath)
        {
            var fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
            // File.Create overwrites an existing file, and the whole document tree, declaration
            // node included, is written in the CodePage encoding.
            using(var fs = fileSystem.File.Create(filePath))
            using (var xw = new System.Xml.XmlTextWriter(fs, Encoding.GetEncoding(CodePage)))
            {
                WrappedDocument.WriteTo(xw);
            }
        }
    }

    /// <summary>
    /// Immutable pair of a colour value and text, both fixed by the constructor.
    /// </summary>
    public class ColorText
    {
        private int color;
        private string text;

        public ColorText(int color, string text)
        {
            this.color = color;
            this.text = text;
        }

        public int Color
        {
            get { return color; }
        }

        public string Text
        {
            get { return text; }
        }
    }

    [Serializable]
    [XmlInclude(typeof(ImportedEntityCollection_v2.Entity_v2))]
    public class ImportedEntityCollection_v2
    {
        const string Tag_ImportedEntities = "ImportedEntities";
        const string Tag_ImportedEntitie = "ImportedEntitie";
        const string Att_Name = "name";
        const string Att_Value = "value";

        [Serializable]
        public class Entity_v2
        {
            public string name;
            public int val;
        }

        /// <summary>
        /// Holds Entity_v2 items only; GetNameOfChar and Save cast each element to Entity_v2.
        /// </summary>
        public System.Collections.ArrayList chars = new System.Collections.ArrayList();

        public ImportedEntityCollection_v2() { }

        /// <summary>
        /// Linear search that returns the name of the first entity with this character value, or
        /// null when there is none.
        /// </summary>
        public string GetNameOfChar(int unicode)
        {
            foreach (Entity_v2 specChar in chars)
            {
                if (specChar.val == unicode)
                {
                    return specChar.name;
                }
            }
            return null;
        }
        /// <summary>
        /// Skips the five predefined XML entity names and their characters, and any value already
        /// stored, so the first name for a value wins. Example: Add(160, "nbsp") then Add(160, "x")
        /// keeps nbsp. Two entries may still share a name if their values differ.
        /// </summary>
        public void Add(int val, string name)
        {
            //forbid dulicated entities with the same name
            if (name == "amp" || name == "lt" || name == "gt" || name == "apos" || name == "quot")
                return;

            //forbid dulicated entities with the same value
            if ((ushort)val == '&' || (ushort)val == '<' || (ushort)val == '>' || (ushort)val == '\'' || (ushort)val == '\"')
                return;

            Entity_v2 x = new Entity_v2();
            x.name = name;
            x.val = val;

            foreach (Entity_v2 current in chars)
            {
                if (current.val == x.val)
                {
                    return;
                }
            }
            chars.Add(x);

        }
        internal void Save(XmlWriter config)
        {
            config.WriteStartElement(Tag_ImportedEntities);
            foreach (Entity_v2 currentEntity in chars)
            {
                config.WriteStartElement(Tag_ImportedEntitie);
                config.WriteAttributeString(Att_Name, currentEntity.name);
                config.WriteAttributeString(Att_Value, currentEntity.val.ToString());
                config.WriteEndElement();
            }
            // A full end tag is written even for an empty collection, because Load stops only at
            // an EndElement named ImportedEntities, which a self-closing tag would not produce.
            config.WriteFullEndElement();
        }
        /// <summary>
        /// Entries are added directly, bypassing Add's filtering. Entries missing name or value are
        /// skipped, and a non-numeric value makes Int32.Parse throw.
        /// </summary>
        internal static ImportedEntityCollection_v2 Load(XmlTextReader config)
        {
            ImportedEntityCollection_v2 entities = new ImportedEntityCollection_v2();

            // Returns null when no ImportedEntities element follows the reader's position.
            if (!config.ReadToFollowing(Tag_ImportedEntities))
                return null;

            while (!(config.NodeType == XmlNodeType.EndElement && config.Name == Tag_ImportedEntities))
            {
                config.Read();
                // The name also matches ImportedEntitie end tags, but those have no attributes, so
                // MoveToAttribute fails and nothing is added.
                if (config.Name == Tag_ImportedEntitie)
                {
                    if (config.MoveToAttribute(Att_Name))
                    {
                        Entity_v2 newEntity = new Entity_v2();
                        newEntity.name = config.Value;
                        if (config.MoveToAttribute(Att_Value))
                        {
                            newEntity.val = Int32.Parse(config.Value);

                            entities.chars.Add(newEntity);
                        }
                    }
                }
            }
            return entities;
        }
    }

    [Serializable]
    class ImportRule : ICloneable<ImportRule>, System.ICloneable
    {
        internal const string Tag_ImportRule = "importrule";

        private const string att_Lang = "langcode";
        private const string att_InPlaceTranslation = "inplacetranslation";

        private const string tag_contentXPath = "contentxpath";
        private const string tag_contextXPath = "contextxpath";
        private const string tag_lengthRestrictionXPath = "lengthrestrictionxpath";
        private const string tag_commentXPath = "commentxpath";
        private const string att_commentcategory = "commentcategory";

        private string rentaZoLangCode;
        internal string RentaZoLanguageCode { get { return rentaZoLangCode; } }
        /// <summary>
        /// Builds a new Language from the code on each access.
        /// </summary>
        internal Language RentaZoLanguage { get { return new Language(rentaZoLangCode); } }
        
        private string contentXPath;
        internal string ContentXPath
        {
            get
            {
                return contentXPath;
            }
            set
            {
                validateXPath(value);
                contentXPath = value;
            }
        }

        private string contextXPath;
        internal string ContextXPath
        {
            get { return contextXPath; }
            // Null clears the optional XPath without compiling; any other value must compile or
            // the setter throws before storing it.
            set
            { 
                if(value != null)
                    validateXPath(value);
                contextXPath = value;
            }
        }

        private string lengthRestrictionXPath;
        internal string LengthRestrictionXPath
        {
            get { return lengthRestrictionXPath; }
            set
            { 
                if (value != null)
                    validateXPath(value);
                lengthRestrictionXPath = value;
            }
        }


        private string commentXPath;
        internal string CommentXPath
        {
            get { return commentXPath; }
            set
            {
                if (value != null)
                    validateXPath(value);
                commentXPath = value;
            }
        }

        /// <summary>
        /// Not validated, and saved only together with a comment XPath.
        /// </summary>
        private byte commentCategory;
        internal byte CommentCategory
        {
            get { return commentCategory; }
            set { commentCategory = value; }
        }

#pragma warning disable 649
        /// <summary>
        /// Binary data saved without this field deserializes with false.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        private bool inPlaceTranslation;
#pragma warning restore 649

        internal bool InPlaceTranslation
        {
            get { return inPlaceTranslation; }
            set { inPlaceTranslation = value; }
        }

        /// <summary>
        /// Not serialized, so after binary deserialization the XPaths are checked without the
        /// document's namespaces. A clone shares the same document reference.
        /// </summary>
        [NonSerialized]
        private XmlDocument document = null;

        //constructors
        internal ImportRule(string langcode, bool inPlaceTranslation, string content, string context,
            string lengthLimit, string comment, byte commentCategory, XmlDocument document = null)
        {
            // The document must be set before the XPath properties below, because their setters
            // compile each expression against its root namespaces; in the other order, prefixed
            // expressions would be compiled without them.
            this.document = document;
            
            this.rentaZoLangCode = langcode;
            this.inPlaceTranslation = inPlaceTranslation;
            
            this.ContentXPath = content;
            this.ContextXPath = context;
            this.LengthRestrictionXPath = lengthLimit;
            this.CommentXPath = comment;
            this.commentCategory = commentCategory;
        }

        /// <summary>
        /// Fields are filled directly, so loaded XPaths are not validated and no document is
        /// attached.
        /// </summary>
        internal ImportRule(XmlTextReader reader)
        {
            this.loadDataContent(reader);
        }

        /// <summary>
        /// Used only as a check: Compile throws when the expression cannot be compiled, and its
        /// result is discarded.
        /// </summary>
        private void validateXPath(string xpath)
        {
            if ((this.document != null) && (this.document.DocumentElement != null))
            {
                string defaultNS = String.Empty;
                var nsManager = XmlDocumentWrapper.CreateNamespaceManagerForDoc(this.document, ref defaultNS);

                XPath2Expression.Compile(xpath, nsManager);
            }
            else
            {
                XPath2Expression.Compile(xpath);
            }
        }

        /// <summary>
        /// Writes one importrule element with langcode, an always-present contentxpath, and the
        /// other XPaths only when non-empty. Example: &lt;importrule
        /// langcode="de"&gt;&lt;contentxpath&gt;//p&lt;/contentxpath&gt;&lt;/importrule&gt;.
        /// InPlaceTranslation is not written as its own attribute.
        /// </summary>
        internal void SaveDataContent(XmlWriter writer)
        {
            writer.WriteStartElement(Tag_ImportRule);

            writer.WriteAttributeString(att_Lang, this.rentaZoLangCode);
            
            //content can't be empty
            this.writeFullElement(writer, tag_contentXPath, this.contentXPath);
            
            if (!String.IsNullOrEmpty(this.contextXPath))
                this.writeFullElement(writer, tag_contextXPath, this.contextXPath);
            
            if (!String.IsNullOrEmpty(this.lengthRestrictionXPath))
                this.writeFullElement(writer, tag_lengthRestrictionXPath, this.lengthRestrictionXPath);

            if (!String.IsNullOrEmpty(this.commentXPath))
            {
                var attributes = new Dictionary<string, string>();
                attributes[att_commentcategory] = this.commentCategory.ToString();
                this.writeFullElement(writer, tag_commentXPath, this.commentXPath, attributes);
            }

            writer.WriteEndElement();
        }

        private static readonly XmlDocument doc = new XmlDocument();

        /// <summary>
        /// WriteString escapes the text, so XPaths containing &lt; or &amp; stay well-formed.
        /// </summary>
        private void writeFullElement(XmlWriter writer, string name, string value, Dictionary<string, string> attributes = null)
        {
            writer.WriteStartElement(name);
            if (attributes != null)
            {
                foreach (var item in attributes)
                {
                    writer.WriteAttributeString(item.Key, item.Value);
                }
            }
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads until the importrule end tag. Each recognised element is handled and then stepped
        /// past with Read.
        /// </summary>
        private void loadDataContent(XmlTextReader reader)
        {
            while (!(reader.Name == Tag_ImportRule && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case (tag_contentXPath):
                            this.contentXPath = reader.ReadString();
                            break;
                        case (tag_contextXPath):
                            this.contextXPath = reader.ReadString();
                            break;
                        case (tag_lengthRestrictionXPath):
                            this.lengthRestrictionXPath = reader.ReadString();
                            break;
                        case (tag_commentXPath):
                            // The attribute is read before ReadString, which moves the reader off
                            // the element. Byte.Parse throws when commentcategory is missing or
                            // outside 0 to 255.
                            String catValue = reader.GetAttribute(att_commentcategory);
                            this.CommentCategory = Byte.Parse(catValue);
                            this.commentXPath = reader.ReadString();
                            break;
                        case (ImportRule.Tag_ImportRule):
                            // The langcode attribute must be present, since Equals is called on
                            // the value. InPlaceTranslation becomes true only when the code is the
                            // literal text InPlaceTranslation.
                            this.rentaZoLangCode = reader.GetAttribute(att_Lang);
                            if (this.rentaZoLangCode.Equals("InPlaceTranslation"))
                            {
                                this.inPlaceTranslation = true;
                            }
                            break;
                        default:
                            // Any other child element aborts loading with InvalidDataException.
                            throw new System.IO.InvalidDataException("Unexpected element in import rule");
                    }
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// Joins the fields with semicolons, showing null XPaths as empty. Example: "de;//p;;;;0;".
        /// InPlaceTranslation is not included.
        /// </summary>
        internal string DisplayString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.rentaZoLangCode + ";");
            sb.Append(this.ContentXPath + ";");
            sb.Append(this.ContextXPath + ";");
            sb.Append(this.LengthRestrictionXPath + ";");
            sb.Append(this.CommentXPath + ";");
            sb.Append(this.commentCategory.ToString() + ";");
            return sb.ToString();
        }


        /// <summary>
        /// Shallow copy: the strings and the document reference are shared with the original.
        /// </summary>
        public ImportRule Clone()
        {
            return (ImportRule)this.MemberwiseClone();
        }

        object System.ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Compares all seven rule settings and ignores the attached document; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public bool Equals(ImportRule rule)
        {
            return (this.CommentCategory == rule.CommentCategory &&
                this.CommentXPath == rule.CommentXPath &&
                this.ContentXPath == rule.ContentXPath &&
                this.ContextXPath == rule.ContextXPath &&
                this.LengthRestrictionXPath == rule.LengthRestrictionXPath &&
                this.RentaZoLanguageCode == rule.RentaZoLanguageCode &&
                this.InPlaceTranslation == rule.InPlaceTranslation);
        }

    }
}
