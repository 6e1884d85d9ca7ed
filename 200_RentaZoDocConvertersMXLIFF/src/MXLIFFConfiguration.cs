/*
 * Holds the MXLIFF converter's options for locked segments, join-tag handling and match-rate
 * export, and moves them between three forms: another configuration object (CopyData), an XML
 * element in a stream (LoadDataContent and SaveDataContent), and a settings DTO (GetDataContent
 * and UpdateDataContent). Saving writes a RentaZoFilterConfiguration element with the filter name,
 * version V1 and each option as its enum name. Loading requires that element, the same filter name
 * and a known version, and then reads each option attribute that is present. Options missing from
 * a file keep their current values, which after construction are the constructor's defaults.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Server.Api.DocConverters.Model.MXliff;

namespace RentaZo.DocConverters.MXLIFF
{
    [Serializable]
    public class MXLIFFConfiguration : ParagraphBasedConverterConfigBase, IDocumentConverterConfigSettings<MXliffConverterSettingsDto> 
    {
        private MarkSegmentsAsLockedOptions lockedSegments;
        public MarkSegmentsAsLockedOptions LockedSegments
        {
            get { return this.lockedSegments; }
            set { this.lockedSegments = value; }
        }

        private JoinTagOptions joinTagOption;
        public JoinTagOptions JoinTagOption
        {
            get { return this.joinTagOption; }
            set { this.joinTagOption = value; }
        }

        private WriteRentaZoMatchRate exportMatchRateOption;
        public WriteRentaZoMatchRate ExportMatchRateOption
        {
            get { return this.exportMatchRateOption; }
            set { this.exportMatchRateOption = value; }
        }

        /// <summary>
        /// This is the only format version written, and DetectVersion accepts only its name, "V1".
        /// </summary>
        private XLIFFConfigurationVersions CurrentVersion => XLIFFConfigurationVersions.V1;
        internal enum XLIFFConfigurationVersions
        {
            V1
        }

        #region XML Constants
        /// <summary>
        /// This value is written as the filtername attribute and required on load, so a file saved
        /// for another filter is rejected.
        /// </summary>
        private const string Val_FilterName = "MXLIFF Filter";
        private const string Att_Version = "version";

        /// <summary>
        /// The Val_ strings below must equal the enum member names, because SaveDataContent writes
        /// ToString() of each option while ReadSettingsFromV1Version compares the attribute text
        /// against these constants.
        /// </summary>
        private const string Att_LockedSegments = "LockedSegments";
        private const string Val_LockAtImportAndExport = "LockAtImportAndExport";
        private const string Val_LockAtImportDoNotLockAtExport = "LockAtImportDoNotLockAtExport";
        private const string Val_DoNotLockAtImportLockAtExport = "DoNotLockAtImportLockAtExport";
        private const string Val_DoNotLockAtImportAndExport = "DoNotLockAtImportAndExport";
        private const string Att_JoinTagOption = "JoinTagOption";
        private const string Val_Structural = "Structural";
        private const string Val_Inline = "Inline";

        private const string Att_ExportMatchRateOption = "ExportMatchRateOption";
        private const string Val_WriteMyMatchRate = "WriteMyMatchRate";
        private const string Val_KeepMatchRateFromSource = "KeepMatchRateFromSource";
        #endregion

        /// <summary>
        /// The defaults are LockAtImportAndExport for locked segments, Inline for join tags and
        /// WriteMyMatchRate for the export match rate.
        /// </summary>
        public MXLIFFConfiguration()
            : base(true, true, true)
        {
            this.lockedSegments = MarkSegmentsAsLockedOptions.LockAtImportAndExport;
            this.joinTagOption = JoinTagOptions.Inline;
            this.exportMatchRateOption = WriteRentaZoMatchRate.WriteMyMatchRate;
		}

        /// <summary>
        /// A new ChainingInformation object is built on every read of this property.
        /// </summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, false, false, true, false, true);

        /// <summary>
        /// Copies the base settings through baseCopyData and then the three options declared here
        /// from another MXLIFFConfiguration. A null argument or one of another type throws
        /// InvalidDataException, and copying from the same instance returns at once.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            MXLIFFConfiguration mxliffConfig = config as MXLIFFConfiguration;

            if (mxliffConfig == null)
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");

            // chaining related
            if (object.ReferenceEquals(mxliffConfig, this))
                return;

            this.baseCopyData(mxliffConfig);

            // Special configs:
            this.lockedSegments = mxliffConfig.lockedSegments;
            this.joinTagOption = mxliffConfig.joinTagOption;
            this.exportMatchRateOption = mxliffConfig.exportMatchRateOption;
        }

        /// <summary>
        /// Reads settings from an XML stream. It skips to the first RentaZoFilterConfiguration
        /// element, requires a filtername equal to Val_FilterName and a version attribute, and then
        /// reads the options for that version. Each failed check throws InvalidDataException with
        /// the same message.
        /// </summary>
        public override void LoadDataContent(Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // MoveToAttribute places the reader on the attribute, so reader.Value below is
                // that attribute's text.
                if (!reader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                if (reader.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                // The reader is left on the version attribute, because DetectVersion reads it
                // through reader.Value.
                if (!reader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

                var configurationVersion = DetectVersion(reader);
                switch (configurationVersion)
                {
                    case XLIFFConfigurationVersions.V1:
                        // ReadSettingsFromV1Version looks up attributes by name, so their order in
                        // the file does not matter.
                        ReadSettingsFromV1Version(reader);
						break;
                }
			}
        }
        
        /// <summary>
        /// Maps the version attribute text to the enum. Only "V1" is known, and any other value
        /// throws.
        /// </summary>
        private XLIFFConfigurationVersions DetectVersion(XmlTextReader reader)
        {
            var version = XLIFFConfigurationVersions.V1;
            var value = reader.Value;
            switch (value)
            {
                case "V1":
                    version = XLIFFConfigurationVersions.V1;
                    break;
                default:
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }

			return version;
        }

        /// <summary>
        /// Each option attribute is read only if present, so a missing one leaves that option
        /// unchanged. A present but unknown value throws InvalidDataException, and any option read
        /// before it keeps its new value.
        /// </summary>
        private void ReadSettingsFromV1Version(XmlTextReader reader)
        {
            if (reader.MoveToAttribute(Att_LockedSegments))
            {
                string value = reader.Value;
                switch (value)
                {
                    case Val_LockAtImportAndExport:
                        this.LockedSegments = MarkSegmentsAsLockedOptions.LockAtImportAndExport;
                        break;
                    case Val_DoNotLockAtImportLockAtExport:
                        this.LockedSegments = MarkSegmentsAsLockedOptions.DoNotLockAtImportLockAtExport;
                        break;
                    case Val_LockAtImportDoNotLockAtExport:
                        this.LockedSegments = MarkSegmentsAsLockedOptions.LockAtImportDoNotLockAtExport;
                        break;
                    case Val_DoNotLockAtImportAndExport:
                        this.LockedSegments = MarkSegmentsAsLockedOptions.DoNotLockAtImportAndExport;
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            if (reader.MoveToAttribute(Att_JoinTagOption))
            {
                string value = reader.Value;
                switch (value)
                {
                    case Val_Structural:
                        this.JoinTagOption = JoinTagOptions.Structural;
                        break;
                    case Val_Inline:
                        this.JoinTagOption = JoinTagOptions.Inline;
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }

            if(reader.MoveToAttribute(Att_ExportMatchRateOption))
            {
                string value = reader.Value;
                switch (value)
                {
                    case Val_WriteMyMatchRate:
                        this.ExportMatchRateOption = WriteRentaZoMatchRate.WriteMyMatchRate;
                        break;
                    case Val_KeepMatchRateFromSource:
                        this.ExportMatchRateOption = WriteRentaZoMatchRate.KeepMatchRateFromSource;
                        break;
                    default:
                        throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }
            }
        }

        /// <summary>
        /// Writes a single indented UTF-8 element whose attributes mirror what LoadDataContent
        /// expects; disposing the writer at the end of the using block flushes the output.
        /// </summary>
        public override void SaveDataContent(Stream stream)
        {
            using (NonClosingStream outputStream = new NonClosingStream(stream))
            {
                using (XmlTextWriter xmlOut = new XmlTextWriter(outputStream, Encoding.UTF8))
                {
                    xmlOut.Formatting = Formatting.Indented;

                    xmlOut.WriteStartElement("RentaZoFilterConfiguration");
                    xmlOut.WriteAttributeString("filtername", Val_FilterName);
                    xmlOut.WriteAttributeString(Att_Version, CurrentVersion.ToString());

                    xmlOut.WriteAttributeString(Att_LockedSegments, this.LockedSegments.ToString());
                    xmlOut.WriteAttributeString(Att_JoinTagOption, this.JoinTagOption.ToString());
                    xmlOut.WriteAttributeString(Att_ExportMatchRateOption, this.exportMatchRateOption.ToString());
                    // WriteFullEndElement writes an explicit closing tag instead of a self-closing
                    // element.
                    xmlOut.WriteFullEndElement();
                }
            }
        }

        /// <summary>
        /// Exposes only the join-tag and match-rate options, because LockedSegments has no DTO
        /// counterpart. The conversion is a plain cast, so each enum pair must share numeric
        /// values, whereas UpdateDataContent maps member by member.
        /// </summary>
        public MXliffConverterSettingsDto GetDataContent() {
            return new MXliffConverterSettingsDto(){
                JoinedSegmentsOption = (JoinedSegmentsOptionDto)this.JoinTagOption,
                ExportRentaZoMatchRateOption = (ExportRentaZoMatchRateOptionDto)this.ExportMatchRateOption
            };
        }

        /// <summary>
        /// Maps DTO values explicitly, with UseFromTranslation becoming WriteMyMatchRate and
        /// UseFromSourceFile becoming KeepMatchRateFromSource. Any other value throws
        /// ArgumentOutOfRangeException. The join option is assigned before the match-rate value is
        /// checked, so a bad match-rate value throws after JoinTagOption has already changed.
        /// </summary>
        public void UpdateDataContent(MXliffConverterSettingsDto setting) {
            JoinTagOptions joinTagOption;
            switch (setting.JoinedSegmentsOption)
            {
                case JoinedSegmentsOptionDto.Inline:
                    joinTagOption = JoinTagOptions.Inline;
                    break;
                case JoinedSegmentsOptionDto.Structural:
                    joinTagOption = JoinTagOptions.Structural;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(setting), setting.JoinedSegmentsOption, null);
            }
            this.JoinTagOption = joinTagOption;

            WriteRentaZoMatchRate matchRateOption;
            switch (setting.ExportRentaZoMatchRateOption)
            {
                case ExportRentaZoMatchRateOptionDto.UseFromTranslation:
                    matchRateOption = WriteRentaZoMatchRate.WriteMyMatchRate;
                    break;
                case ExportRentaZoMatchRateOptionDto.UseFromSourceFile:
                    matchRateOption = WriteRentaZoMatchRate.KeepMatchRateFromSource;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(setting), setting.ExportRentaZoMatchRateOption, null);
            }
            this.ExportMatchRateOption = matchRateOption;
        }

    }
}
