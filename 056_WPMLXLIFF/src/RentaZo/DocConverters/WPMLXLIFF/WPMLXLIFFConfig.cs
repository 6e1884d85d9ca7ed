using System;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.WPMLXLIFF {
    /// <summary>
    /// The WPML XLIFF filter's settings (in no part; the XLIFF filter's examination hands WPML files to this filter with
    /// its default settings): the filter has no options of its own; saved and loaded as a filter setting.
    /// </summary>
    [Serializable]
    public class WPMLXLIFFConfig : ParagraphBasedConverterConfigBase {
        private const string Val_FilterName = FilterConfigNames.WPMLXLIFF;
        private const string Val_Version = "1";

        public WPMLXLIFFConfig()
            : base(false, false, false) {
        }

        /// <summary>A bilingual file: first in a chain only; its rows' text may go on to a tagging filter.</summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, false, false, true, false, true);

        public override void CopyData(DocumentConverterConfigurationBase config) {
            if (!(config is WPMLXLIFFConfig))
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            base.baseCopyData(config);
        }

        public override void SaveDataContent(Stream stream) {
            using (var stm = new NonClosingStream(stream))
            using (var w = new XmlTextWriter(stm, Encoding.UTF8)) {
                w.WriteStartElement("RentaZoFilterConfiguration");
                w.WriteAttributeString("filtername", Val_FilterName);
                w.WriteAttributeString("version", Val_Version);
                w.WriteEndElement();
            }
        }

        public override void LoadDataContent(Stream stream) {
            using (var reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore }) {
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration") || reader.GetAttribute("filtername") != Val_FilterName
                    || reader.GetAttribute("version") != Val_Version)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }
    }
}
