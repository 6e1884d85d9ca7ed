using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// The JSON filter's settings (in no part; written from the converter's and the settings UI's use): encodings, how a
    /// string's context is made from its keys, and the key structure that says which keys' strings are translated.
    /// </summary>
    [Serializable]
    public class JsonConverterConfig : ParagraphBasedConverterConfigBase
    {
        private const string Val_FilterName = "Json filter";
        private const string Att_Version = "version";
        private const string Val_Version = "v1";

        /// <summary>Detect the input encoding from the file's header or byte order mark.</summary>
        public bool AutoDetectImportEncoding = true;
        /// <summary>The input code page (as a number) when it is not detected.</summary>
        public string InputEncoding = "65001";
        /// <summary>The code page used when detection finds none.</summary>
        public string AutoEncoding = "65001";
        /// <summary>Export in the code page the import used (the import sets <see cref="OutputEncoding"/>).</summary>
        public bool OutputEncodingSameAsInput = true;
        /// <summary>The output code page (as a number).</summary>
        public string OutputEncoding = "65001";
        /// <summary>Write a byte order mark in a Unicode output.</summary>
        public bool WriteBom = false;
        /// <summary>Context from values only (true), or from keys too.</summary>
        public bool ContextFromKey = false;
        /// <summary>A string's context is its whole key path, joined with <see cref="TextBeforeContext"/>.</summary>
        public bool ConcatenateContext = false;
        /// <summary>The separator of a joined key path (and the prefix, with <see cref="AddTextBeforeContext"/>).</summary>
        public string TextBeforeContext = ".";
        /// <summary>Put <see cref="TextBeforeContext"/> before every key context.</summary>
        public bool AddTextBeforeContext = false;
        /// <summary>The keys and their options.</summary>
        public KeyStructure KeyStructure = new KeyStructure();
        /// <summary>The sample files the key structure is read from in the settings UI.</summary>
        public List<string> SampleFiles = new List<string>();

        public JsonConverterConfig()
            : base(false, false, false)
        {
        }

        public override ChainingInformation ChainingInformation => new ChainingInformation(true, true, true, false, true, false, true);

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            var other = config as JsonConverterConfig;
            if (other == null)
            {
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            }
            if (ReferenceEquals(other, this))
            {
                return;
            }
            base.baseCopyData(other);

            // The key structure is copied deep through its own saved form.
            using (var ms = new MemoryStream())
            {
                other.SaveDataContent(ms);
                ms.Position = 0;
                this.LoadDataContent(ms);
            }
            this.SampleFiles = new List<string>(other.SampleFiles);
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var stm = new NonClosingStream(stream))
            using (var writer = new XmlTextWriter(stm, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", Val_FilterName);
                writer.WriteAttributeString(Att_Version, Val_Version);
                writer.WriteAttributeString("autodetectimportencoding", this.AutoDetectImportEncoding.ToString());
                writer.WriteAttributeString("inputencoding", this.InputEncoding);
                writer.WriteAttributeString("autoencoding", this.AutoEncoding);
                writer.WriteAttributeString("outputencodingsameasinput", this.OutputEncodingSameAsInput.ToString());
                writer.WriteAttributeString("outputencoding", this.OutputEncoding);
                writer.WriteAttributeString("writebom", this.WriteBom.ToString());
                writer.WriteAttributeString("contextfromkey", this.ContextFromKey.ToString());
                writer.WriteAttributeString("concatenatecontext", this.ConcatenateContext.ToString());
                writer.WriteAttributeString("textbeforecontext", this.TextBeforeContext);
                writer.WriteAttributeString("addtextbeforecontext", this.AddTextBeforeContext.ToString());
                this.KeyStructure.SaveDataContent(writer);
                writer.WriteFullEndElement();
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (var reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.DtdProcessing = DtdProcessing.Ignore;
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration") || reader.GetAttribute("filtername") != Val_FilterName
                    || reader.GetAttribute(Att_Version) != Val_Version)
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                this.AutoDetectImportEncoding = bool.Parse(reader.GetAttribute("autodetectimportencoding") ?? "true");
                this.InputEncoding = reader.GetAttribute("inputencoding") ?? "65001";
                this.AutoEncoding = reader.GetAttribute("autoencoding") ?? "65001";
                this.OutputEncodingSameAsInput = bool.Parse(reader.GetAttribute("outputencodingsameasinput") ?? "true");
                this.OutputEncoding = reader.GetAttribute("outputencoding") ?? "65001";
                this.WriteBom = bool.Parse(reader.GetAttribute("writebom") ?? "false");
                this.ContextFromKey = bool.Parse(reader.GetAttribute("contextfromkey") ?? "false");
                this.ConcatenateContext = bool.Parse(reader.GetAttribute("concatenatecontext") ?? "false");
                this.TextBeforeContext = reader.GetAttribute("textbeforecontext") ?? ".";
                this.AddTextBeforeContext = bool.Parse(reader.GetAttribute("addtextbeforecontext") ?? "false");

                this.KeyStructure = new KeyStructure();
                if (reader.ReadToDescendant("keystructure"))
                {
                    this.KeyStructure.LoadDataContent(reader);
                }
            }
        }

        /// <summary>
        /// Reads the sample files' keys into the key structure; true when keys were added.
        /// </summary>
        public bool PopulateTreeViewBasedOnSampleFiles()
        {
            return this.KeyStructure.PopulateBasedOnJsonFiles(this.SampleFiles, this.AutoDetectImportEncoding, this.InputEncoding, this.AutoEncoding);
        }

        /// <summary>
        /// In the flat view one entry stands for every key of its name: gives <paramref name="source"/>'s options to
        /// every node named as it is, in <paramref name="node"/> and below.
        /// </summary>
        public void updateOptionsOfNodesWithSameName(KeyStructureNode node, KeyStructureNode source)
        {
            if (source == null)
            {
                return;
            }
            if (!ReferenceEquals(node, source) && node.Name == source.Name)
            {
                node.Options.Translatable = source.Options.Translatable;
                node.Options.TranslateStrength = source.Options.TranslateStrength;
                node.Options.TranslateCondition = source.Options.TranslateCondition;
                node.Options.JsonPairsForCondition = new List<KeyValuePair<string, string>>(source.Options.JsonPairsForCondition);
                node.Options.Comment = source.Options.Comment;
                node.Options.Context = source.Options.Context;
            }
            foreach (var child in node.Children)
            {
                this.updateOptionsOfNodesWithSameName(child, source);
            }
        }

        /// <summary>
        /// The settings screen's note on the key structure: the first entry is the label's text, the last the tooltip's.
        /// In the flat view keys of one name share their options, so names that stand at more than one place are named.
        /// </summary>
        public List<KeyValuePair<string, string>> GetConsistencyMessage()
        {
            var ret = new List<KeyValuePair<string, string>>();
            var counts = new Dictionary<string, int>();
            foreach (var top in this.KeyStructure.TopLevelKeys)
            {
                countNames(top, counts);
            }
            var repeated = counts.Where(c => c.Value > 1).Select(c => c.Key).ToList();
            if (this.KeyStructure.IsStructuredConfiguration || repeated.Count == 0)
            {
                ret.Add(new KeyValuePair<string, string>("header", RentaZoResourceManager.Instance.GetString("JSONConverter.KeyStructureConsistent")));
            }
            else
            {
                ret.Add(new KeyValuePair<string, string>("header", RentaZoResourceManager.Instance.GetString("JSONConverter.KeysShareOptionsInFlatView")));
                ret.Add(new KeyValuePair<string, string>("details", string.Join(", ", repeated)));
            }
            return ret;
        }

        private static void countNames(KeyStructureNode node, Dictionary<string, int> counts)
        {
            counts.TryGetValue(node.Name, out int n);
            counts[node.Name] = n + 1;
            foreach (var child in node.Children)
            {
                countNames(child, counts);
            }
        }
    }
}
