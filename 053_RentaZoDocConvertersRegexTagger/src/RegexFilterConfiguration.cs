// Written from its callers (no part holds it): the regex tagger's configuration. It is the tagging link of a chain (the
// import worker runs it on each row's source and target as ISegmentTagger, as the on-the-fly tagging does): its rules
// turn their matches into "mq:rxt" / "mq:rxt-req" tags, which keep the matched text in their "val" attribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.RegexTagger
{
    [Serializable]
    public class RegexFilterConfiguration : DocumentConverterConfigurationBase, ISegmentTagger
    {
        internal const string FilterName = "Regex Tagger";

        private List<TaggerRule> rules = new List<TaggerRule>();

        public RegexFilterConfiguration()
            : base(true, false)
        {
        }

        /// <summary>The rules, run in this order, each on the result of the one before.</summary>
        public List<TaggerRule> Rules
        {
            get { return rules; }
        }

        /// <summary>Whether the rules tag the tabs and line breaks of the text (which reach the tagger then).</summary>
        public bool HandlesTabsAndNewlines { get; set; }

        /// <summary>Whether the rules also see the text that tags of an earlier link stand for.</summary>
        public bool SeeAlreadyMatchedText { get; set; }

        public string ExampleText { get; set; }

        public override ChainingInformation ChainingInformation
        {
            get { return new ChainingInformation(false, false, false, true, true, true, HandlesTabsAndNewlines); }
        }

        public Segment TagSegment(Segment segmentToTag, List<SegmentRange> segmentRanges)
        {
            return new RegexTagger(rules.ToArray()).InsertTags(segmentToTag, segmentRanges, SeeAlreadyMatchedText);
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            baseCopyData(config);
            var other = config as RegexFilterConfiguration;
            if (other == null)
                return;
            rules = new List<TaggerRule>(other.rules);
            HandlesTabsAndNewlines = other.HandlesTabsAndNewlines;
            SeeAlreadyMatchedText = other.SeeAlreadyMatchedText;
            ExampleText = other.ExampleText;
        }

        public override void SaveDataContent(Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = true, CloseOutput = false, OmitXmlDeclaration = true };
            using (XmlWriter x = XmlWriter.Create(stream, settings))
            {
                x.WriteStartElement("RentaZoFilterConfiguration");
                x.WriteAttributeString("filtername", FilterName);
                x.WriteAttributeString("version", "V1");
                x.WriteAttributeString("handlestabsandnewlines", HandlesTabsAndNewlines ? "yes" : "no");
                x.WriteAttributeString("seealreadymatchedtext", SeeAlreadyMatchedText ? "yes" : "no");
                x.WriteElementString("ExampleText", ExampleText ?? string.Empty);
                foreach (TaggerRule rule in rules)
                {
                    x.WriteStartElement("Rule");
                    x.WriteAttributeString("regex", rule.Expression.ToString());
                    x.WriteAttributeString("options", ((int)rule.Expression.Options).ToString());
                    x.WriteAttributeString("tagtype", rule.TagType.ToString());
                    x.WriteAttributeString("required", rule.Required ? "yes" : "no");
                    x.WriteAttributeString("displaytext", rule.DisplayedText ?? string.Empty);
                    x.WriteEndElement();
                }
                x.WriteEndElement();
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (var reader = new XmlTextReader(stream) { XmlResolver = null })
            {
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration") || reader.GetAttribute("filtername") != FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                HandlesTabsAndNewlines = reader.GetAttribute("handlestabsandnewlines") == "yes";
                SeeAlreadyMatchedText = reader.GetAttribute("seealreadymatchedtext") == "yes";
                rules = new List<TaggerRule>();
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;
                    if (reader.Name == "ExampleText")
                        ExampleText = reader.ReadElementContentAsString();
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Rule")
                    {
                        rules.Add(new TaggerRule(
                            new Regex(reader.GetAttribute("regex"), (RegexOptions)int.Parse(reader.GetAttribute("options") ?? "0")),
                            (InlineTagTypes)Enum.Parse(typeof(InlineTagTypes), reader.GetAttribute("tagtype")),
                            reader.GetAttribute("required") == "yes",
                            reader.GetAttribute("displaytext")));
                    }
                }
            }
        }
    }
}
