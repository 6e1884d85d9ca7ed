/*
 * Pairs a filter configuration with its resource name and the converter name it is matched by. For
 * a chained configuration that name comes from the first chained filter's configuration; otherwise
 * it is the configuration's own ConverterName. ToString returns the resource name, so list
 * controls display it.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    internal class ResourceFilterPairing
    {
        private DocumentConverterConfigurationBase configData;
        private string masterConverterName;
        private string resourceName;

        internal DocumentConverterConfigurationBase ConfigData
        {
            get { return configData; }
        }

        internal string MasterConverterName
        {
            get { return masterConverterName; }
        }

        internal string ResourceName
        {
            get { return resourceName; }
        }

        public ResourceFilterPairing(DocumentConverterConfigurationBase configData, string resourceName)
        {
            // The provider passes an as cast, so data that is not a
            // DocumentConverterConfigurationBase arrives as null and raises this plain Exception.
            if (configData == null)
            {
                throw new System.Exception("Only filter configs should be used here.");
            }

            this.configData = configData;

            this.resourceName = resourceName;

            IChainedConfig chained = configData as IChainedConfig;
            if (chained != null)
            {
                IConfigurableFilterObject firstConfig = chained.GetFirstFilterConfiguration();
                masterConverterName = firstConfig.ConverterName;
            }
            else
            {
                masterConverterName = configData.ConverterName;
            }
        }

        public override string ToString()
        {
            return ResourceName;
        }
    }
}
