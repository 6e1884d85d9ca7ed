/*
 * Supplies the RESX filter name, a default configuration and a display name, while other converter
 * behaviour is inherited from XmlFloodConverterBase.
 */
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.RESXFlood {
    public class RESXConverter : XmlFloodConverterBase {

        #region IDocumentConverter Members

        public override string FloodFilterName {
            get { return "RESX"; }
        }


        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null) {
            // Both file-name arguments are ignored, so the result depends only on the filter name
            // and the inherited xmlconfiguration.
            return new RESXConfig(FloodFilterName, xmlconfiguration);
        }

        #endregion

        public override string ToString() {
            return "RESXFlood Filter";
        }
    }
}
