/*
 * Gives the flood-based XML converter its filter name and a default configuration built from that
 * name and the inherited XML configuration.
 */
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.FreeMind
{
	/// <summary>
	/// document converter "FreeMind".
	/// </summary>
	class FreeMindConverter : XmlFloodConverterBase
	{
	    public override string FloodFilterName 
        {
            get { return "FreeMind"; }
        }

        /// <summary>
        /// Both file-name arguments are ignored, so every input gets the same default
        /// configuration.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new FreeMindConfig(this.FloodFilterName, this.xmlconfiguration);
        }

        public override string ToString()
        {
            return "FreeMind Filter";
        }
	}
}
