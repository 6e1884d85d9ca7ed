using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Written from its callers (242's TranslationDocData: the XML filter settings kept in the older
    /// document's serialised data; 247's out XmlFilterConfiguration_v2 Migrate/ConvertToLegacyFormat): the
    /// older XML filter settings, in no part. It carries the two flags of every filter setting and, once
    /// converted from the current settings, the current settings themselves (NewTypeConfig), which the
    /// document takes back when it is read.
    /// </summary>
    [Serializable]
    public class XMLFilterConfiguration : DocumentConverterConfigurationBase
    {
        public XMLFilterConfiguration() : base(true, false) { }

        /// <summary>The current settings this older record was made from (null for an older record of its own).</summary>
        public DocumentConverterConfigurationBase NewTypeConfig;

        /// <summary>The older record of the current settings: their flags, and the settings kept in NewTypeConfig.</summary>
        public static XMLFilterConfiguration ConvertToLegacyFormat(XmlFilterConfiguration_v2 config)
        {
            if (config == null)
                return null;
            XMLFilterConfiguration r = new XMLFilterConfiguration();
            r.SupportsXmlCommands = config.SupportsXmlCommands;
            r.SupportsBasicFormating = config.SupportsBasicFormating;
            r.NewTypeConfig = config;
            return r;
        }

        /// <summary>Current settings for an older record: those it keeps, else new ones with its flags.</summary>
        public static XmlFilterConfiguration_v2 Migrate(XMLFilterConfiguration old)
        {
            if (old == null)
                return null;
            XmlFilterConfiguration_v2 kept = old.NewTypeConfig as XmlFilterConfiguration_v2;
            if (kept != null)
                return kept;
            return new XmlFilterConfiguration_v2(old.SupportsXmlCommands, old.SupportsBasicFormating);
        }
    }
}
