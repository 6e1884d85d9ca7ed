using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    /// <summary>
    /// Contains the necessary logic to import a source XML document.
    /// </summary>
    public partial class MuLiXMLConverter
    {
        /// <summary>
        /// Imports a source XML document.
        /// </summary>
        /// <param name="pbio">The necessary import options that contain e.g. the name of the current
        /// and the location of the source XML document, as well as the hierarchy of the already imported
        /// document parts.</param>
        /// <param name="documentConverterConfigurationBase">MuLiXML-specific configuration parameters, e.g.
        /// list of XPaths for sources and targets.</param>
        /// <returns>The import result.</returns>
        public override ParagraphBasedImportResult ImportDocument(
            ParagraphBasedImportOptions pbio,
            ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            // A configuration of another filter makes this cast throw an InvalidCastException, so
            // the import never runs with rules it cannot read.
            MuLiXMLConfig muLiXMLConfig = (MuLiXMLConfig)documentConverterConfigurationBase;
            return Import.ImportDocument(pbio, muLiXMLConfig);
        }
    }
}
