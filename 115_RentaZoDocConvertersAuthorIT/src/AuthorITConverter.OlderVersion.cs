/*
 * Puts the AuthorIT converter on XmlFloodConverterBase, giving it a display name, the flood filter
 * name and a default configuration built from that name and the inherited XML configuration.
 */
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.XmlFloodBase;

namespace RentaZo.DocConverters.AuthorIT
{
    public class AuthorITConverter : XmlFloodConverterBase
    {
        /// <summary>
        /// Returns the string representation of this converter.
        /// </summary>
        /// <returns>Name of this converter.</returns>
        public override string ToString()
        {
            return "AuthorIT Filter";
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            // Both file-name arguments are ignored, so every call yields an equivalent new
            // configuration whatever files are given.
            return new AuthorITConfig(FloodFilterName, xmlconfiguration);
        }

        public override string FloodFilterName
        {
            get 
            {
                return "AuthorIT";
            }
        }
    }
}
