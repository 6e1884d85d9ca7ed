/*
 * Holds the PSD converter's two options, whether hidden and whether locked layers are imported,
 * and moves them between XML, another config of the same type and a settings DTO. SaveDataContent
 * writes one RentaZoFilterConfiguration element with the filter name, a version and both flags as
 * attributes. LoadDataContent checks that element, the filter name and the version "v1" before it
 * parses the flags. GetDataContent and UpdateDataContent map the same two flags to and from the
 * DTO's text-layer fields.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Server.Api.DocConverters.Model.Psd;
using Bridarix.Utils;

namespace RentaZo.DocConverters.PSD
{
    [Serializable]
    class PSDConfig : ParagraphBasedConverterConfigBase, IDocumentConverterConfigSettings<PsdConverterSettingsDto>
    {
        /// <summary>
        /// Defaults stay in effect until a load, copy or DTO update replaces them: hidden layers
        /// are skipped and locked layers imported.
        /// </summary>
        private bool importHidden = false;
        private bool importLocked = true;

        private const string Att_Version = "version";
        private const string Att_ImportHidden = "importhidden";
        private const string Att_ImportLocked = "importlocked";
        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        public PSDConfig() : base(true, true, true)
        {
        }

        #region Public  properties

        public bool ImportHidden
        {
            get
            {
                return importHidden;
            }
            set
            {
                importHidden = value;
            }
        }

        public bool ImportLocked
        {
            get
            {
                return importLocked;
            }
            set
            {
                importLocked = value;
            }
        }

        public override ChainingInformation ChainingInformation
        {
            get
            {
                // A new instance is built on every read of the property.
                return new ChainingInformation(true, false, false, false, true, false, true);
            }
        }
        #endregion

        #region Protected and private methods

        /// <summary>
        /// A config of any other type is ignored without error.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            if (config is PSDConfig cfg)
            {
                ImportHidden = cfg.ImportHidden;
                ImportLocked = cfg.ImportLocked;
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // Prohibiting DTDs and clearing the resolver stops the reader from processing
                // document type declarations or fetching external entities.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;

                // Every check that fails throws the same InvalidDataException, whether the
                // element, the filter name or the version is wrong.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else if (!reader.MoveToAttribute("filtername"))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else if (reader.Value != "PSD filter")
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else if (!reader.MoveToAttribute(Att_Version))
                {
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
                else
                {
                    string version = reader.Value;

                    switch (version)
                    {
                        case "v1":
                            break;

                        default:
                            throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                    }
                    if (version != "v1")
                    {
                        return;
                    }

                    // The return value of MoveToAttribute is ignored, so if an attribute is
                    // missing the reader stays on the previous one and bool.Parse fails on its
                    // value.
                    reader.MoveToAttribute(Att_ImportHidden);
                    // bool.Parse accepts "true" or "false" in any case, which matches what
                    // WriteValue writes for a bool.
                    ImportHidden = bool.Parse(reader.Value);

                    reader.MoveToAttribute(Att_ImportLocked);
                    ImportLocked = bool.Parse(reader.Value);
                }
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream notClosingStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter writer = new XmlTextWriter(notClosingStream, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement("RentaZoFilterConfiguration");
                    writer.WriteAttributeString("filtername", "PSD filter");
                    writer.WriteAttributeString(Att_Version, "v1");

                    writer.WriteStartAttribute(Att_ImportHidden);
                    writer.WriteValue(ImportHidden);

                    writer.WriteStartAttribute(Att_ImportLocked);
                    writer.WriteValue(ImportLocked);
                    writer.WriteEndAttribute();

                    // Writes an explicit end tag rather than a self-closing element.
                    writer.WriteFullEndElement();
                }
            }
        }

        /// <summary>
        /// Copies the two flags into the DTO's text-layer fields; UpdateDataContent does the
        /// reverse.
        /// </summary>
        public PsdConverterSettingsDto GetDataContent()
        {
            var br = new PsdConverterSettingsDto()
            {
                ImportHiddenTextLayers = ImportHidden,
                ImportLockedTextLayers = ImportLocked
            };
            return br;
        }

        public void UpdateDataContent(PsdConverterSettingsDto setting)
        {
            this.ImportHidden = setting.ImportHiddenTextLayers;
            this.ImportLocked = setting.ImportLockedTextLayers;

        }

        #endregion
    }
}
