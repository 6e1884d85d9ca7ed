using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.JavaProperties
{
    /// <summary>
    /// Settings of the Java properties filter: the input encoding (picked by name from the code page list), the output
    /// encoding and its BOM, which properties are imported (a name list with * wildcards, including or excluding them),
    /// where the property name goes (comment, context), line breaks, backslashes and HTML tags in values, and the
    /// {n} placeholders met during import. Written from JavaPropertiesConverter's calls: no part holds it.
    /// </summary>
    [Serializable]
    public class JavaPropertiesFilterConfiguration : DocumentConverterConfigurationBase
    {
        private const string FilterName = "Java Property Filter";
        private const string Att_Version = "version";
        private const string Att_InputCodePage = "inputCodePage";
        private const string Att_OutputCodePage = "outputCodePage";
        private const string Att_OutputEncodingIsSet = "outputEncodingIsSet";
        private const string Att_HasBom = "hasBom";
        private const string Att_PropNameAsComment = "propNameAsComment";
        private const string Att_PropNameAsContext = "propNameAsContext";
        private const string Att_SegmentBreakAtLineBreaks = "segmentBreakAtLineBreaks";
        private const string Att_DropInvalidBackslashes = "dropInvalidBackslashes";
        private const string Att_RecognizeHTMLTags = "recognizeHTMLTags";
        private const string Att_ExcludePropNamesInList = "excludePropNamesInList";
        private const string El_PropertyName = "PropertyName";
        private const string El_PlaceHolder = "PlaceHolder";

        // The code page list: display name (as the settings show it) to code page.
        private readonly SortedList<string, int> codePages = new SortedList<string, int>(StringComparer.OrdinalIgnoreCase);
        private Encoding inputEncoding;
        private Encoding outputEncoding;

        public JavaPropertiesFilterConfiguration()
            : base(false, false, false)
        {
            HasBom = true;
            PropNameAsContext = true;
            ExcludePropNamesInList = true;
            PropertyNameList = new List<string>();
            PlaceHolders = new List<string>();
        }

        /// <summary>The names of the code page list (filled by <see cref="GenerateCodePages"/>).</summary>
        public ArrayList CodePageKeys
        {
            get { return new ArrayList(codePages.Keys.ToList()); }
        }

        /// <summary>Fills the code page list with the encodings the system offers.</summary>
        public void GenerateCodePages()
        {
            codePages.Clear();
            foreach (EncodingInfo info in Encoding.GetEncodings())
            {
                string key = info.DisplayName + " (" + info.Name + ")";
                if (!codePages.ContainsKey(key))
                    codePages.Add(key, info.CodePage);
            }
        }

        /// <summary>The input encoding's name in the code page list; setting it sets the input encoding.</summary>
        public string InputEncodingString
        {
            get
            {
                if (inputEncoding == null) return null;
                int i = codePages.IndexOfValue(inputEncoding.CodePage);
                return i < 0 ? null : codePages.Keys[i];
            }
            set
            {
                int codePage;
                inputEncoding = value != null && codePages.TryGetValue(value, out codePage) ? Encoding.GetEncoding(codePage) : null;
            }
        }

        /// <summary>The encoding the file is read with; null: taken from the file's BOM (UTF-8 without one).</summary>
        public Encoding InputEncoding
        {
            get { return inputEncoding; }
            set { inputEncoding = value; }
        }

        /// <summary>The encoding the translation is written with: the one set, else the input's.</summary>
        public Encoding OutputEncoding
        {
            get { return outputEncoding ?? inputEncoding ?? new UTF8Encoding(HasBom); }
            set { outputEncoding = value; }
        }

        /// <summary>Whether the user chose the output encoding (else the import picks it from the input).</summary>
        public bool OutputEncodingIsSet { get; set; }

        /// <summary>Whether a Unicode output encoding writes a BOM.</summary>
        public bool HasBom { get; set; }

        public bool PropNameAsComment { get; set; }

        public bool PropNameAsContext { get; set; }

        public bool SegmentBreakAtLineBreaks { get; set; }

        public bool DropInvalidBackslashes { get; set; }

        public bool RecognizeHTMLTags { get; set; }

        /// <summary>True: the properties named in <see cref="PropertyNameList"/> are left out; false: only they are imported.</summary>
        public bool ExcludePropNamesInList { get; set; }

        public List<string> PropertyNameList { get; set; }

        /// <summary>The numbers of the {n} placeholders met, each once.</summary>
        public List<string> PlaceHolders { get; private set; }

        /// <summary>Records a placeholder number met during import.</summary>
        public void DinamicAddPlaceHolder(string placeHolderNumber)
        {
            if (!PlaceHolders.Contains(placeHolderNumber))
                PlaceHolders.Add(placeHolderNumber);
        }

        /// <summary>
        /// The inline tags the filter makes (its FillTag), for the document's tag definition: the placeholders met (ph{n}),
        /// characters and entities (mq:ch) and HTML tags (mq:it). The export drops a tag the definition lacks.
        /// </summary>
        public override List<RentaZo.CoreStructures.TagDefinitionElement> GetInlineTagsInfo()
        {
            var result = PlaceHolders.Select(p => Tag("ph" + p, "val-str")).ToList();
            result.Add(Tag("mq:ch", "val", "orig"));
            result.Add(Tag("mq:it", "val-xml"));
            return result;
        }

        private static RentaZo.CoreStructures.TagDefinitionElement Tag(string name, params string[] attributes)
        {
            return new RentaZo.CoreStructures.TagDefinitionElement(name, RentaZo.CoreStructures.TagDefinitionElement.RequiredType.Normal,
                attributes.Select(a => new RentaZo.CoreStructures.TagDefinitionAttribute(a, true, false, false)).ToList());
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            JavaPropertiesFilterConfiguration other = config as JavaPropertiesFilterConfiguration;
            if (other == null || other == this) return;

            codePages.Clear();
            foreach (var pair in other.codePages) codePages.Add(pair.Key, pair.Value);
            inputEncoding = other.inputEncoding;
            outputEncoding = other.outputEncoding;
            OutputEncodingIsSet = other.OutputEncodingIsSet;
            HasBom = other.HasBom;
            PropNameAsComment = other.PropNameAsComment;
            PropNameAsContext = other.PropNameAsContext;
            SegmentBreakAtLineBreaks = other.SegmentBreakAtLineBreaks;
            DropInvalidBackslashes = other.DropInvalidBackslashes;
            RecognizeHTMLTags = other.RecognizeHTMLTags;
            ExcludePropNamesInList = other.ExcludePropNamesInList;
            PropertyNameList = new List<string>(other.PropertyNameList);
            PlaceHolders = new List<string>(other.PlaceHolders);
        }

        // An encoding by code page, a Unicode one with or without its BOM.
        private static Encoding encodingOf(int codePage, bool bom)
        {
            switch (codePage)
            {
                case 65001: return new UTF8Encoding(bom);
                case 1200: return new UnicodeEncoding(false, bom);
                case 1201: return new UnicodeEncoding(true, bom);
                case 12000: return new UTF32Encoding(false, bom);
                case 12001: return new UTF32Encoding(true, bom);
                default: return Encoding.GetEncoding(codePage);
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
            {
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration")
                    || !reader.MoveToAttribute("filtername") || reader.Value != FilterName
                    || !reader.MoveToAttribute(Att_Version) || reader.Value != "v1")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                // A missing attribute keeps the current value.
                Func<string, bool, bool> flag = (name, current) => reader.MoveToAttribute(name) ? bool.Parse(reader.Value) : current;
                HasBom = flag(Att_HasBom, HasBom);
                OutputEncodingIsSet = flag(Att_OutputEncodingIsSet, OutputEncodingIsSet);
                PropNameAsComment = flag(Att_PropNameAsComment, PropNameAsComment);
                PropNameAsContext = flag(Att_PropNameAsContext, PropNameAsContext);
                SegmentBreakAtLineBreaks = flag(Att_SegmentBreakAtLineBreaks, SegmentBreakAtLineBreaks);
                DropInvalidBackslashes = flag(Att_DropInvalidBackslashes, DropInvalidBackslashes);
                RecognizeHTMLTags = flag(Att_RecognizeHTMLTags, RecognizeHTMLTags);
                ExcludePropNamesInList = flag(Att_ExcludePropNamesInList, ExcludePropNamesInList);
                if (reader.MoveToAttribute(Att_InputCodePage))
                    inputEncoding = Encoding.GetEncoding(int.Parse(reader.Value, CultureInfo.InvariantCulture));
                if (reader.MoveToAttribute(Att_OutputCodePage))
                    outputEncoding = encodingOf(int.Parse(reader.Value, CultureInfo.InvariantCulture), HasBom);

                PropertyNameList = new List<string>();
                PlaceHolders = new List<string>();
                reader.MoveToElement();
                if (reader.IsEmptyElement) return;
                while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element) continue;
                    string name = reader.Name;
                    string value = reader.ReadElementContentAsString();
                    if (name == El_PropertyName) PropertyNameList.Add(value);
                    else if (name == El_PlaceHolder) PlaceHolders.Add(value);
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream ncs = new NonClosingStream(stream))
            using (XmlTextWriter writer = new XmlTextWriter(ncs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;

                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", FilterName);
                writer.WriteAttributeString(Att_Version, "v1");
                if (inputEncoding != null)
                    writer.WriteAttributeString(Att_InputCodePage, inputEncoding.CodePage.ToString(CultureInfo.InvariantCulture));
                if (outputEncoding != null)
                    writer.WriteAttributeString(Att_OutputCodePage, outputEncoding.CodePage.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString(Att_OutputEncodingIsSet, OutputEncodingIsSet.ToString());
                writer.WriteAttributeString(Att_HasBom, HasBom.ToString());
                writer.WriteAttributeString(Att_PropNameAsComment, PropNameAsComment.ToString());
                writer.WriteAttributeString(Att_PropNameAsContext, PropNameAsContext.ToString());
                writer.WriteAttributeString(Att_SegmentBreakAtLineBreaks, SegmentBreakAtLineBreaks.ToString());
                writer.WriteAttributeString(Att_DropInvalidBackslashes, DropInvalidBackslashes.ToString());
                writer.WriteAttributeString(Att_RecognizeHTMLTags, RecognizeHTMLTags.ToString());
                writer.WriteAttributeString(Att_ExcludePropNamesInList, ExcludePropNamesInList.ToString());
                foreach (string name in PropertyNameList)
                    writer.WriteElementString(El_PropertyName, name);
                foreach (string placeHolder in PlaceHolders)
                    writer.WriteElementString(El_PlaceHolder, placeHolder);
                writer.WriteFullEndElement();
            }
        }
    }
}
