/*
 * Holds the settings for a chain of converters as an ordered list of named inner configurations
 * and answers the framework's configuration questions by deferring to those entries. Some answers
 * come from the first entry (bilingual flag, whitespace chaining, resource info). Others come from
 * the last entry or the last non-tagging entry (formatting support, tag lists). A few combine all
 * entries (any-of flags, merged entity counts, joined logical name). Entries added on the fly are
 * named with a dummy name so that StripOnTheFlyAdditions and IsResultOfChainedImport can tell them
 * apart. The chain persists to XML as a root element carrying a filter name and version, followed
 * by one element per inner configuration in chain order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using Bridarix.Utils;

namespace RentaZo.DocConverters.ChainedConverter
{
    /// <summary>
    /// Pairs a name with an inner configuration; the name is either a filter name the factory can
    /// resolve or the dummy name used for on-the-fly additions.
    /// </summary>
    [Serializable]
	public class ChainedConverterConfigElement
    {
        String converterName;
        DocumentConverterConfigurationBase configuration;

        public ChainedConverterConfigElement()
        {
        }

        public ChainedConverterConfigElement(String converterName, DocumentConverterConfigurationBase configuration)
        {
            this.converterName = converterName;
            this.configuration = configuration;
        }

        public String ConverterName
        {
            get { return this.converterName; }
            set { this.converterName = value; }
        }

        public DocumentConverterConfigurationBase Configuration
        {
            get { return this.configuration; }
            set { this.configuration = value; }
        }
    };

    [Serializable]
    public class ChainedConverterConfiguration : ParagraphBasedConverterConfigBase, IChainedConfig
    {
        List<ChainedConverterConfigElement> filterConfigurations;

        /// <summary>
        /// V1 is the only format; LoadDataContent accepts only the literal text "V1", which is also
        /// what V1.ToString() writes on save.
        /// </summary>
        enum Versions
        {
            V1 = 0
        }
        /// <summary>
        /// Entries carrying this name count as on-the-fly additions: StripOnTheFlyAdditions drops
        /// them, and a first entry with this name makes IsResultOfChainedImport false.
        /// </summary>
        const string DummyFilterName = "dummyFilterName";

        private const Versions CurrentVersion = Versions.V1;

        private const string Val_FilterName = "Chained Filter";

        private const string Att_Version = "version";

        private const string Tag_RentaZoChainedFilterCnfiguration = "RentaZoChainedFilterConfiguration";
        private const string Tag_ChainedFilterConfigurationElement = "ChainedFilterConfigurationElement";

        /// <summary>
        /// Builds a new chain from each inner configuration's OrigConfig, and names each entry by
        /// that OrigConfig's ConverterName rather than by the stored entry name, so dummy names do
        /// not carry over.
        /// </summary>
        public override DocumentConverterConfigurationBase OrigConfig
        {
            get
            {
                ChainedConverterConfiguration origConfig = new ChainedConverterConfiguration();
                origConfig.baseCopyData(this);
                origConfig.filterConfigurations = new List<ChainedConverterConfigElement>();
                foreach (var filterConfig in this.filterConfigurations)
                {
                    origConfig.filterConfigurations.Add(new ChainedConverterConfigElement(filterConfig.Configuration.OrigConfig.ConverterName, filterConfig.Configuration.OrigConfig));
                }
                return origConfig;
            }
        }

        public override bool IsBilingual
        {
            get
            {
                // An empty chain is not bilingual; otherwise only the first entry decides.
                if (!filterConfigurations.Any())
                    return false;
                return GetFirstFilterConfiguration().IsBilingual;
            }
        }

        public ChainedConverterConfiguration()
            : base(true, true, true)
        {
            filterConfigurations=new List<ChainedConverterConfigElement>();
        }

        public override void OnDeserialized()
        {
            for (int i = 0; i < filterConfigurations.Count; i++)
            {
                filterConfigurations[i].Configuration.OnDeserialized();
            }
        }

        public override void OnSerializing()
        {
            for (int i = 0; i < filterConfigurations.Count; i++)
            {
                filterConfigurations[i].Configuration.OnSerializing();
            }
        }

        /// <summary>
        /// Deep copy: each inner configuration is rebuilt as a new object of its runtime type and
        /// filled by CopyData, so the two chains share no inner objects, while entry names are
        /// kept.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            // Base data is copied before the type check, so a non-chained source has already
            // changed the base fields when the ApplicationException is thrown.
            baseCopyData(config);

            if (!(config is ChainedConverterConfiguration))
                throw new ApplicationException();

            var conf = config as ChainedConverterConfiguration;
            filterConfigurations = new List<ChainedConverterConfigElement>();

            for (int i = 0; i < conf.filterConfigurations.Count; i++)
            {
                var copy = ConstructionHelper.ConstructObject(
                    conf.filterConfigurations[i].Configuration.GetType()
                    ) as DocumentConverterConfigurationBase;
                copy.CopyData(conf.filterConfigurations[i].Configuration);
                this.filterConfigurations.Add(new ChainedConverterConfigElement(conf.filterConfigurations[i].ConverterName, copy));
            }
        }

        public override ChainingInformation ChainingInformation
        {
            get
            {
                // Every chaining flag is false except the last one, which comes from the first
                // entry's ProcessesBreakingWS, and is false for an empty chain.
                bool lineBreakingWS = false;
                if (this.ChaninedConfigCount > 0)
                    lineBreakingWS = GetFilterConfiguration(0).ChainingInformation.ProcessesBreakingWS;

                return new ChainingInformation(false, false, false, false, false, false, lineBreakingWS);
            }
        }

        public override bool SupportsXmlCommands
        {
            // Taken from the last entry even when it is a tagging filter, unlike the two
            // formatting properties below; the setter ignores the value.
            get { return ChaninedConfigCount == 0 ? false : filterConfigurations.Last().Configuration.SupportsXmlCommands; }
            set { }
        }

        public override bool SupportsBasicFormating
        {
            // Decided by the last non-tagging entry; a non-empty chain made only of tagging
            // entries makes lastNonTagger throw InvalidOperationException.
            get { return ChaninedConfigCount == 0 ? false : lastNonTagger.Configuration.SupportsBasicFormating; }
            set { }
        }

        public override bool SupportsSuperSubScript
        {
            get { return ChaninedConfigCount == 0 ? false : lastNonTagger.Configuration.SupportsSuperSubScript; }
            set { }
        }

        public override int OutputEncodingKey
        {
            get
            {
                // Scans from the last entry back to the first and returns the first non-negative
                // key; for keys [3, -1], index 1 is skipped and 3 is returned. An empty chain, or
                // one whose keys are all negative, falls back to the base value.
                for (int i = filterConfigurations.Count-1; i >= 0 ; i--)
                {
                    if (filterConfigurations[i].Configuration.OutputEncodingKey >= 0)
                        return filterConfigurations[i].Configuration.OutputEncodingKey;
                }
                return base.OutputEncodingKey;
            }
        }

        public override object EntityList
        {
            get
            {
                // Merges the entity dictionaries of all entries by key; the Character of a key
                // comes from the first entry that has it.
                Dictionary<int, TagDefinitionEntityInformation> unioned = new Dictionary<int, TagDefinitionEntityInformation>();

                foreach (ChainedConverterConfigElement filterConfig in filterConfigurations)
                {
                    if (filterConfig.Configuration.EntityList != null)
                    {
                        var entities = filterConfig.Configuration.EntityList as Dictionary<int, TagDefinitionEntityInformation>;
                        foreach (var id in entities)
                        {
                            bool first = false;
                            if (!unioned.ContainsKey(id.Key))
                            {
                                unioned.Add(id.Key, new TagDefinitionEntityInformation(id.Value.Character));
                                first = true;
                            }
                            // A new key gets Occurence - 1 increments on top of its new entry, and
                            // a key already present gets Occurence increments. For example, key 5
                            // with Occurence 3 in one entry and 2 in a later one is created once,
                            // then increased 2 times, then increased 2 more times.
                            for (int i = first ? 2 : 1; i <= id.Value.Occurence; i++)
                                unioned[id.Key].IncreaseOccurence();
                        }
                    }
                }
                return unioned;
            }
        }

        public override ExITag GetHandledTagPrototype(string name, List<string> attnames)
        {
            // The first entry in chain order that recognizes the tag wins.
            foreach (ChainedConverterConfigElement filterConfig in filterConfigurations)
            {
                ExITag res = filterConfig.Configuration.GetHandledTagPrototype(name, attnames);
                if (res != null)
                    return res;
            }
            // Fallback only for chains of two or more entries: an attribute-less mq:gap that no
            // entry handles becomes a paired placeholder tag.
            if (filterConfigurations.Count>1 && name=="mq:gap" && (attnames==null || attnames.Count==0))
            {
                var res = new ExITag(ExITagType.PairedTag, 0);
                res.Name = "mq:gap";
                res.PlaceHolder = true;
                return res;
            }
            return null;
        }

        public override string Name
        {
            get
            {
                foreach (ChainedConverterConfigElement filterConfig in filterConfigurations)
                {
                    // Returns the first non-empty name in chain order, or null when every entry's
                    // name is null or empty or the chain is empty.
                    if (!string.IsNullOrEmpty(filterConfig.Configuration.Name))
                        return filterConfig.Configuration.Name;
                }
                return null;
            }
        }

        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            List<TagDefinitionElement> res = new List<TagDefinitionElement>();

            // Collects tags from the last non-tagging entry, then the extra Word tag, then tags
            // from the first tagging entry if one exists. With no tagging entry the ?. chain
            // yields null and nothing is added.
            var l=lastNonTagger.Configuration.GetInlineTagsInfo();
            if (l!=null)
                res.AddRange(l);

            // Compares the entry name, not the configuration type, so a Word configuration stored
            // under the dummy name does not get the tw:it tag.
            if (lastNonTagger.ConverterName=="RentaZo.DocConverters.MSWord.MSWordConverterConfiguration")
            {
                TagDefinitionElement element = 
                    new TagDefinitionElement("tw:it", TagDefinitionElement.RequiredType.Unary, 
                        new List<TagDefinitionAttribute>() { new TagDefinitionAttribute("val",false,true, false, true) });
                res.Add(element);
            }
            l = filterConfigurations.FirstOrDefault((ChainedConverterConfigElement c) => c.Configuration.ChainingInformation.IsTagging)?.
                Configuration.GetInlineTagsInfo();
            if (l != null)
                res.AddRange(l);
            return res;
        }

        public override bool IsValidXmlConfig
        {
            get
            {
                // True as soon as any entry is a valid XML config; an empty chain gives false.
                foreach (ChainedConverterConfigElement filterConfig in filterConfigurations)
                {
                    if (filterConfig.Configuration.IsValidXmlConfig)
                        return true;
                }
                return false;
            }
        }

        public override bool ShowITagsInPreview
        {
            get
            {
                foreach (ChainedConverterConfigElement filterConfig in  filterConfigurations)
                {
                    if (filterConfig.Configuration.ShowITagsInPreview)
                        return true;
                }
                return false;
            }
        }

        public override object TagList
        {
            get
            {
                var res =new List<XmlTag_v2>();
                // Same sources as GetInlineTagsInfo minus the tagging entry's tags; an empty
                // result is returned as null rather than an empty list.
                var l=lastNonTagger.Configuration.TagList as List<XmlTag_v2>;
                if (l!=null)
                   res.AddRange(l);

                if (lastNonTagger.ConverterName=="RentaZo.DocConverters.MSWord.MSWordConverterConfiguration")
                {
                    var tagItalic = new XmlTag_v2("tw:it");
                    tagItalic.AddAttribute(new XmlAttribute_v2("val"));
                    tagItalic.Inline = true;
                    tagItalic.Placeholder = false;
                    res.Add(tagItalic);
                }
                return res.Count > 0 ? res : (object)null;
            }
        }
        /// <summary>
        /// Last(predicate) throws InvalidOperationException when the chain is empty or every entry
        /// is a tagging filter.
        /// </summary>
        ChainedConverterConfigElement lastNonTagger => filterConfigurations.Last((ChainedConverterConfigElement c) => !c.Configuration.ChainingInformation.IsTagging);

        #region IChainedConfig Members
        public void AddFilterConfiguration(String converterName, DocumentConverterConfigurationBase configuration)
        {
            this.filterConfigurations.Add(new ChainedConverterConfigElement(converterName, configuration));
        }

        public DocumentConverterConfigurationBase GetFilterConfiguration(int index)
        {
            // Index is into chain order; out-of-range indexes throw ArgumentOutOfRangeException.
            return this.filterConfigurations[index].Configuration;
        }

        public List<DocumentConverterConfigurationBase> GetFilterConfigurations()
        {
            var list = new List<DocumentConverterConfigurationBase>();
            foreach (var filterConfig in filterConfigurations)
            {
                list.Add(filterConfig.Configuration);
            }
            return list;

        }

        public List<string> GetFilterConfigNames()
        {
            List<String> names = new List<string>();
            foreach (ChainedConverterConfigElement filterConfig in this.filterConfigurations)
            {
                names.Add(filterConfig.ConverterName);
            }
            return names;
        }

        public DocumentConverterConfigurationBase GetLastFilterConfiguration()
        {
            // Both this and GetFirstFilterConfiguration throw ArgumentOutOfRangeException on an
            // empty chain.
            return this.filterConfigurations[filterConfigurations.Count - 1].Configuration;
        }

        public DocumentConverterConfigurationBase GetFirstFilterConfiguration()
        {
            return this.filterConfigurations[0].Configuration;
        }

        public void RemoveLastFilterConfiguration()
        {
            this.filterConfigurations.RemoveAt(filterConfigurations.Count - 1);
        }

        /// <summary>
        /// Splits [A, B, C] into A and a new chain [B, C] that shares B and C with this one; a
        /// single-entry chain gives a null rest. The rest is a fresh instance, so it does not
        /// receive this chain's base data.
        /// </summary>
        public void SplitConfiguration(out DocumentConverterConfigurationBase firstConfig, out IChainedConfig restConfiguration)
        {
            if (filterConfigurations.Count == 0)
                throw new ApplicationException("There should be at least one config in the chain");

            firstConfig = filterConfigurations[0].Configuration;
            if (filterConfigurations.Count<2)
            {
                restConfiguration = null;
                return;
            }

            restConfiguration = new ChainedConverterConfiguration();
            for (int i = 1; i < filterConfigurations.Count; i++)
            {
                restConfiguration.AddFilterConfiguration(
                    filterConfigurations[i].ConverterName,
                    filterConfigurations[i].Configuration);
            }
        }

        public int ChaninedConfigCount { get { return filterConfigurations.Count; } }

        /// <summary>
        /// Only the element list is copied: the new chain shares the same element objects, and base
        /// data is not copied.
        /// </summary>
        public DocumentConverterConfigurationBase CreateShallowCopy()
        {
            ChainedConverterConfiguration shallowCopy = new ChainedConverterConfiguration();
            foreach (ChainedConverterConfigElement filterConfig in this.filterConfigurations)
            {
                shallowCopy.filterConfigurations.Add(filterConfig);
            }
            return shallowCopy;
        }

        public static DocumentConverterConfigurationBase ConvertToChainedConfig(DocumentConverterConfigurationBase originalConfig, DocumentConverterConfigurationBase possibleConfigToChain)
        {
            if (originalConfig is ChainedConverterConfiguration)
            {
                // A chain whose last entry already has the candidate's runtime type is returned
                // unchanged. Otherwise a new chain holds the same elements plus the candidate
                // under the dummy name.
                if ((originalConfig as ChainedConverterConfiguration).GetLastFilterConfiguration().GetType() == possibleConfigToChain.GetType())
                    return originalConfig;
                ChainedConverterConfiguration extendedConfig =
                   new ChainedConverterConfiguration();
                extendedConfig.filterConfigurations.AddRange((originalConfig as ChainedConverterConfiguration).filterConfigurations);
                extendedConfig.filterConfigurations.Add(new ChainedConverterConfigElement(DummyFilterName, possibleConfigToChain));
                return extendedConfig;
            }
            ChainedConverterConfiguration newChainedConfig =
                new ChainedConverterConfiguration();
            // A plain configuration becomes a two-entry chain, both entries dummy-named, so
            // IsResultOfChainedImport is false for it.
            newChainedConfig.filterConfigurations.Add(new ChainedConverterConfigElement(DummyFilterName, originalConfig));
            newChainedConfig.filterConfigurations.Add(new ChainedConverterConfigElement(DummyFilterName, possibleConfigToChain));
            return newChainedConfig;
        }

        public bool IsResultOfChainedImport
        {
            // True unless the first entry is dummy-named, which includes an empty chain.
            get { return !(filterConfigurations.Count > 0 && filterConfigurations[0].ConverterName == DummyFilterName); }
        }

        public DocumentConverterConfigurationBase StripOnTheFlyAdditions()
        {
            ChainedConverterConfiguration copy = CreateShallowCopy() as ChainedConverterConfiguration;
            // Walks backward from the end so RemoveAt never shifts an index still to be visited,
            // and stops at index 1 so the first entry always survives. For example, [X, D, Y, D]
            // becomes [X, Y] and is returned as a chain, while [X, D] collapses to X's
            // configuration alone.
            for (int i = copy.filterConfigurations.Count - 1; i >= 1; i--)
            {
                if (copy.filterConfigurations[i].ConverterName == DummyFilterName)
                {
                    copy.filterConfigurations.RemoveAt(i);
                }
            }
            if (copy.ChaninedConfigCount > 1)
                return copy;
            else
                return copy.GetFirstFilterConfiguration();
        }
        #endregion

        public override bool IsTargetLanguageDependent
        {
            get
            {
                foreach (var filterConfig in filterConfigurations)
                {
                    if (filterConfig.Configuration.IsTargetLanguageDependent)
                        return true;
                }
                return false;
            }
        }

        public override bool UseRawHTMLModeInPreview
        {
            // Decided only by the first entry's name matching the HTML converter string, so a
            // dummy-named HTML configuration does not qualify.
            get { return filterConfigurations.Count > 0 && filterConfigurations[0].ConverterName == "RentaZo.DocConverters.HTML.HTMLConverter"; }
        }

        public override string AdditionalResourceInfoProperty
        {
            // This and the two properties below read the first entry and throw on an empty chain.
            get { return GetFirstFilterConfiguration().AdditionalResourceInfoProperty; }
        }

        public override List<string[]> AdditionalResourceInfoPropertyExtensions
        {
            get { return GetFirstFilterConfiguration().AdditionalResourceInfoPropertyExtensions; }
        }

        public string FirstFilterConfigurationConverterName
        {
            get { return GetFirstFilterConfiguration().ConverterName; }
        }

        public override void PruneAfterImport()
        {
            foreach (ChainedConverterConfigElement filterConfig in filterConfigurations)
            {
                filterConfig.Configuration.PruneAfterImport();
            }
        }

        public override string LogicalFilterName
        {
            get
            {
                // Appends the inner logical names to the base name with dots; base "B" with inner
                // "X" and "Y" gives "B.X.Y". A null inner name gives an empty segment, and an
                // empty chain ends in a trailing dot.
                if (filterConfigurations!=null)
                    return $"{base.LogicalFilterName}.{string.Join(".",filterConfigurations?.Select((filterConfig) => filterConfig?.Configuration?.LogicalFilterName))}";
                else
                    return base.LogicalFilterName;
            }
        }


        public override void LoadDataContent(Stream stream)
        {
            // The list is replaced before any checks, so a rejected file leaves this configuration
            // with an empty chain.
            filterConfigurations = new List<ChainedConverterConfigElement>();

            // Sets XmlResolver to null so external resources referenced by the file are not
            // resolved, and keeps only significant whitespace.
            using (XmlTextReader xmlTextReader = new XmlTextReader(stream) { WhitespaceHandling = WhitespaceHandling.Significant, XmlResolver = null })
            {
                // The root element, its filtername attribute and its version attribute must all
                // match, or InvalidDataException is thrown.
                if (!xmlTextReader.ReadToFollowing(Tag_RentaZoChainedFilterCnfiguration))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!xmlTextReader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                string value = xmlTextReader.Value;
                if (value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (!xmlTextReader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                Versions versions;
                string text = xmlTextReader.Value;
                if (text == "V1")
                {
                    versions = Versions.V1;
                }
                else
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (versions)
                {
                    default:
                        while (xmlTextReader.Read())
                        {
                            // Each element with the entry tag is read by InnerConfigHandler, and
                            // the entry is named by the loaded configuration's ConverterName,
                            // because SaveDataContent does not write entry names.
                            if (xmlTextReader.Name == Tag_ChainedFilterConfigurationElement)
                            {
                                var iConf = InnerConfigHandler.LoadInnerConfig(xmlTextReader, Tag_ChainedFilterConfigurationElement);
                                filterConfigurations.Add(new ChainedConverterConfigElement(iConf.ConverterName, iConf));
                            }
                        }
                        break;
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            // The writer is opened on a NonClosingStream around the caller's stream rather than on
            // that stream directly.
            using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xmlTextWriter.WriteStartElement(Tag_RentaZoChainedFilterCnfiguration);
                    xmlTextWriter.WriteAttributeString("filtername", Val_FilterName);
                    xmlTextWriter.WriteAttributeString(Att_Version, ChainedConverterConfiguration.Versions.V1.ToString());

                    foreach (ChainedConverterConfigElement filterConf in filterConfigurations)
                    {
                        // Entries are written in chain order, which LoadDataContent restores; only
                        // the inner configurations are saved, not the entry names.
                        InnerConfigHandler.SaveInnerConfig(xmlTextWriter, Tag_ChainedFilterConfigurationElement, filterConf.Configuration);
                    }

                    xmlTextWriter.WriteFullEndElement();
                    xmlTextWriter.Flush();
                }
            }
        }
    }
}
