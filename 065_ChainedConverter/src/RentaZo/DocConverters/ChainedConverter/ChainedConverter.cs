/*
 * Runs a chain of document converters as one unit and keeps the converter list in step with a
 * chained configuration, entry for entry in the same order. Setting Configuration rebuilds both
 * lists: it asks the factory for a converter per stored filter name and loads the stored settings
 * into it. AddDocumentConverter and RemoveLastConverter change both lists together and raise
 * HasChanges. HasChanges is cleared when a configuration is assigned or OnConfigurationSaved runs.
 * The chain does not import or export paragraphs itself; both entry points throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.ChainedConverter
{
    public class ChainedConverter : ParagraphBasedConverterBase, IChainedDocumentConverter
    {
        /// <summary>
        /// Skipped by serialization, so after deserialization the converters must be rebuilt, as
        /// the Configuration setter does from a configuration.
        /// </summary>
        [NonSerialized]
        List<ConverterBase> converters = new List<ConverterBase>();
        /// <summary>
        /// True after AddDocumentConverter or RemoveLastConverter; cleared by the Configuration
        /// setter and by OnConfigurationSaved.
        /// </summary>
        bool hasChanges = false;

        public const string ExtensionDescriptionConst = "Chained converter";
        ChainedConverterConfiguration config;

        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        public List<ConverterBase> Converters { get { return converters; } }

        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                return config;
            }
            set
            {
                // Assigning the configuration already held is a no-op, so the converters are not
                // rebuilt and HasChanges keeps its value.
                if (config == value)
                   return;

                // Both lists start empty and are refilled in the loop below, so entry i of config
                // always belongs to converters[i].
                config = new ChainedConverterConfiguration();
                converters = new List<ConverterBase>();

                var c = value as ChainedConverterConfiguration;
                var filterNames = c.GetFilterConfigNames();
                for (int i = 0; i < filterNames.Count; i++)
                {
                    var conf = c.GetFilterConfiguration(i);
                    var converter = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(filterNames[i], null) as ConverterBase;
                    // A converter that comes back without settings gets a fresh instance of the
                    // stored configuration's runtime type, so CopyData below has a target of that
                    // type.
                    if (converter.Configuration == null)
                    {
                        converter.Configuration = System.Activator.CreateInstance(conf.GetType()) as DocumentConverterConfigurationBase;
                    }
                    // The stored settings are copied into the converter's own configuration object
                    // and assigned back through its setter, rather than handing the converter the
                    // stored object itself.
                    var conversionOfConversion = converter.Configuration;
                    conversionOfConversion.CopyData(conf);
                    converter.Configuration = conversionOfConversion;
                    // The new chain holds whatever the converter's Configuration getter returns
                    // after the assignment, not the source entry, under the same filter name.
                    config.AddFilterConfiguration(filterNames[i], converter.Configuration);
                    converters.Add(converter);
                }

                config.Timestamp = value.Timestamp;
                hasChanges = false;
                config.Timestamp = value.Timestamp;
            }
        }


        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is ChainedConverterConfiguration;
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            throw new NotSupportedException();
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            throw new NotSupportedException();
        }


        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new ChainedConverterConfiguration();
        }

        public override string ToString()
        {
            return "Chained Filter";
        }

        #region IChainedDocumentConverter Members

        /// <summary>
        /// converterName is not used here. The configuration entry is stored under the converter's
        /// filter name, which the factory looks up on reload (its type name when it has none), so
        /// the two lists stay the same length and in the same order.
        /// </summary>
        public void AddDocumentConverter(string converterName, ConverterBase converter)
        {
            this.converters.Add(converter);
            this.config.AddFilterConfiguration(converter.FilterName ?? converter.GetType().ToString(), converter.Configuration);
            hasChanges = true;
        }

        public List<string> GetConverterNames()
        {
            List<string> res = new List<string>();
            foreach (ConverterBase converter in this.converters)
            {
                res.Add(converter.ToString());
            }
            return res;
        }

        public int GetConverterCount()
        {
            return this.converters.Count;
        }

        public ConverterBase GetLastConverter()
        {
            // On an empty chain the index is -1 and the list indexer throws
            // ArgumentOutOfRangeException.
            return this.converters[this.converters.Count - 1];
        }

        public void RemoveLastConverter()
        {
            // Removes from both lists so their lengths and order stay aligned; on an empty chain
            // RemoveAt(-1) throws before config is touched.
            this.converters.RemoveAt(this.converters.Count - 1);
            this.config.RemoveLastFilterConfiguration();
            this.hasChanges = true;
        }


        public bool HasChanges
        {
            get { return hasChanges; }
        }

        #endregion

        #region Manipulation

        /// <summary>
        /// Copies each converter's current settings into the configuration entry at the same index,
        /// which relies on both lists having the same length and order.
        /// </summary>
        internal void updateConfigurations()
        {
            for (int i = 0; i < converters.Count; i++)
            {
                config.GetFilterConfiguration(i).CopyData(converters[i].Configuration);
            }
        }

        internal void OnConfigurationSaved()
        {
            hasChanges = false;
        }

        #endregion
    }
}
