// Written from its callers (no part holds it): the regex tagger as a filter, by the name the factory, the configuration
// dialog and the chained filter settings know it (148's DocConverterNames.Regex). It reads no file: as the last link of
// a chain it tags the rows that the links before it imported (its configuration is the tagger).
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.RegexTagger
{
    public class RegexConverter : ConverterBase
    {
        private RegexFilterConfiguration configuration = new RegexFilterConfiguration();

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            return new RegexFilterConfiguration();
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return configuration; }
            set { configuration = value as RegexFilterConfiguration; }
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is RegexFilterConfiguration;
        }

        public override bool AvailableForNewFilterConfigResourceCreation
        {
            get { return true; }
        }

        public override string ToString()
        {
            return RegexFilterConfiguration.FilterName;
        }
    }
}
