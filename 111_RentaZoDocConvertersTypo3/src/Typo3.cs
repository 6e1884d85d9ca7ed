using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;
using System;

using RentaZo.DocConverterFramework.Sdk;



namespace RentaZo.DocConverters.Typo3.Legacy
{

    /// <summary>
    /// A Configuration class is custom configuration for this addin alone.
    /// It will be available through the Converter class.
    /// </summary>
    [Serializable]
    internal class Type3Config : XmlFloodConfigBase
    {
        /// <summary>
        /// Hands the filter name and the generic XML filter settings to the shared base
        /// configuration; this class adds nothing of its own.
        /// </summary>
        public Type3Config(string filterName, XmlFilterConfiguration_v2 xmlconfig) : base(filterName, xmlconfig)
        {
        }

        // if your Configuration class has a constructor with one or more parameters, please define an empty one, also.
        public Type3Config()
        {

        }
    }


    /// <summary>
    /// The Converter class is the API core class that will display it in the list of available filters
    /// </summary>
    internal class Typo3Converter : XmlFloodConverterBase
    {

        public override string FloodFilterName
        {
            get
            {
                // This name and the one in GetDefaultConfiguration come from this property, so
                // changing it changes both.
                return @"Typo3";
            }
        }

        /// <summary>
        /// Return a new instance of your configuration class
        /// </summary>
        /// <param name="primaryFileName">May be given by the host</param>
        /// <param name="additionalFileNames">May be given by the host</param>
        /// <returns>A default configuration object</returns>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // The filter name passed here is the same string this converter reports as
            // FloodFilterName, so a new configuration always carries the name the converter is
            // listed under. The generic XML settings are passed to the base config rather than
            // built here.
            return new Type3Config(FloodFilterName, xmlconfiguration);
        }

        /// <summary>
        /// Returns the addin's name
        /// </summary>
        /// <returns>The addin's name</returns>
        public override string ToString()
        {
            // Display text only; it is separate from FloodFilterName and may differ from it.
            return "Typo3 Filter";
        }
    }


}
