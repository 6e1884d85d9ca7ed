using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.StarTransit
{
    /// <summary>
    /// Configuration data structure for the StarTransit document converter.
    /// </summary>
    [Serializable]
    public class TransitConverterConfig : ParagraphBasedConverterConfigBase, ICloneable
    {
        /// <summary>
        /// Segment status values in rentaZo.
        /// </summary>
        public enum RentaZoSegmentStatus
        {
            /// <summary>
            /// Translator confirmed.
            /// </summary>
            TranslatorConfirmed,
            /// <summary>
            /// First reviewer confirmed.
            /// </summary>
            Reviewer1Confirmed,
            /// <summary>
            /// Second reviewer confirmed.
            /// </summary>
            Reviewer2Confirmed
        };

        /// <summary>
        /// Segment status values in StarTransit.
        /// </summary>
        public enum TransitSegmentStatus
        {
            /// <summary>
            /// Spell checked.
            /// </summary>
            SpellChecked,
            /// <summary>
            /// Checked 1 (reviewer 1).
            /// </summary>
            Checked1,
            /// <summary>
            /// Checked 2 (reviewer 2).
            /// </summary>
            Checked2
        };

        /// <summary>
        /// Which rentaZo status should be mapped to StarTransit's "Spell checked".
        /// </summary>
        [OptionalField]
        public RentaZoSegmentStatus ImportSpellCheckedRentaZoStatus;

        /// <summary>
        /// Which rentaZo status should be mapped to StarTransit's "Checked 1".
        /// </summary>
        [OptionalField]
        public RentaZoSegmentStatus ImportChecked1RentaZoStatus = RentaZoSegmentStatus.Reviewer1Confirmed;

        /// <summary>
        /// Which rentaZo status should be mapped to StarTransit's "Checked 2".
        /// </summary>
        [OptionalField]
        public RentaZoSegmentStatus ImportChecked2RentaZoStatus = RentaZoSegmentStatus.Reviewer2Confirmed;

        /// <summary>
        /// Wether comments from the source language's .mqlngdata file should be imported.
        /// </summary>
        public bool ImportCommentsFromSourceLangFiles;

        /// <summary>
        /// Wether to treat tags as XML in the source language's file and in the project file.
        /// </summary>
        public bool ImportTreatMarkupAsXML = true;

        /// <summary>
        /// Which both-side-confirmed StarTransit status should be mapped to rentaZo's "Reviewer 2 confirmed".
        /// </summary>
        [OptionalField]
        public TransitSegmentStatus ExportReviewer2ConfirmedTransitStatus = TransitSegmentStatus.Checked1;

        /// <summary>
        /// Which both-side-confirmed StarTransit status should be mapped to rentaZo's "Reviewer 1 confirmed".
        /// </summary>
        public TransitSegmentStatus ExportReviewer1ConfirmedTransitStatus;

        /// <summary>
        /// Wether to make rentaZo think the alignment of the Translation file determines the
        /// 100% contexts.
        /// </summary>
        public bool ExportContextAs100Match = true;


        /// <summary>
        /// The document filter's internal name. DO NOT CHANGE!
        /// </summary>
        public const string Val_FilterName = "Transit package filter";

        /// <summary>
        /// XML name for the version (always written).
        /// </summary>
        const string Att_Version = "version";

        /// <summary>
        /// XML name for the ImportTreatMarkupAsXML attribute.
        /// </summary>
        const string Att_ImportTreatMarkupAsXML = "ImportTreatMarkupAsXML";


        /// <summary>
        /// XML name for the import spell checked status attribute.
        /// </summary>
        const string Att_ImportSpellCheckedRentaZoStatus = "ImportSpellCheckedRentaZoStatus";

        /// <summary>
        /// XML name for the import checked 1 status attribute.
        /// </summary>
        const string Att_ImportChecked1RentaZoStatus = "ImportChecked1RentaZoStatus";

        /// <summary>
        /// XML name for the import checked 2 status attribute.
        /// </summary>
        const string Att_ImportChecked2RentaZoStatus = "ImportChecked2RentaZoStatus";

        /// <summary>
        /// XML name for the import source lang comment attribute.
        /// </summary>
        const string Att_ImportCommentsFromSourceLangFiles = "ImportCommentsFromSourceLangFiles";

        /// <summary>
        /// XML name for the export confirmed as R2 status attribute.
        /// </summary>
        const string Att_ExportR2ConfirmedAs = "ExportR2ConfirmedTransitStatus";

        /// <summary>
        /// XML name for the export confirmed as R1 status attribute.
        /// </summary>
        const string Att_ExportR1ConfirmedAs = "ExportR1ConfirmedTransitStatus";

        /// <summary>
        /// XML name for the export context 100% attribute.
        /// </summary>
        const string Att_ExportContext100 = "ExportContextAs100Match";




        /// <summary>
        /// Generic yes and no strings (just to make the code a bit prettier).
        /// </summary>
        const string Val_Yes = "yes", Val_No = "no";

        /// <summary>
        /// Chaining information about the converter.
        /// </summary>
        public override ChainingInformation ChainingInformation
        {
            get
            {
                return new ChainingInformation(true, false, false, false, true, false, true);
            }
        }

        /// <summary>
        /// Creates an instance of the configuration.
        /// </summary>
        public TransitConverterConfig()
            : base(true, false, false)
        {
        }

        /// <summary>
        /// Copies the other object's data into this object.
        /// </summary>
        /// <param name="config"></param>
        public override void CopyData(RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase config)
        {
            // Only another TransitConverterConfig can be copied; the cast below relies on this
            // check having passed.
            if (!(config is TransitConverterConfig))
                throw new ArgumentException("config object of wrong type");
            // Base settings are copied first, then the Transit-specific fields; Clone depends on
            // this copying every field, so a new setting must be added here too.
            baseCopyData(config);
            TransitConverterConfig t = (TransitConverterConfig)config;
            this.ExportContextAs100Match = t.ExportContextAs100Match;
            this.ExportReviewer2ConfirmedTransitStatus = t.ExportReviewer2ConfirmedTransitStatus;
            this.ExportReviewer1ConfirmedTransitStatus = t.ExportReviewer1ConfirmedTransitStatus;
            this.ImportSpellCheckedRentaZoStatus = t.ImportSpellCheckedRentaZoStatus;
            this.ImportChecked1RentaZoStatus = t.ImportChecked1RentaZoStatus;
            this.ImportChecked2RentaZoStatus = t.ImportChecked2RentaZoStatus;
            this.ImportCommentsFromSourceLangFiles = t.ImportCommentsFromSourceLangFiles;
            this.ImportTreatMarkupAsXML = t.ImportTreatMarkupAsXML;
        }

        /// <summary>
        /// Versions are saved by name ("V1") through ToString, so renaming a member breaks loading
        /// of files already saved.
        /// </summary>
        internal enum TransitConverterConfigVersion { V1 };

        /// <summary>
        /// Current version of the documents.
        /// </summary>
        TransitConverterConfigVersion CurrentVersion
        {
            get
            {
                return TransitConverterConfigVersion.V1;
            }
        }

        /// <summary>
        /// Loads the data from a stream with custom serialized data.
        /// </summary>
        /// <param name="stream"></param>
        public override void LoadDataContent(System.IO.Stream stream)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                // DTD processing is ignored and no resolver is set, so the configuration file
                // cannot pull in external entities while being read.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                // Every failure on the root element, the filter name or the version gives the same
                // InvalidDataException, so a file saved by another filter is rejected before any
                // field is changed.
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!reader.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (reader.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!reader.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                TransitConverterConfigVersion version;
                // Only known version names are accepted; a newer file with an unknown version is
                // rejected rather than half-read.
                switch (reader.Value)
                {
                    case "V1": version = TransitConverterConfigVersion.V1; break;
                    default: throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                }

                switch (version)
                {
                    case TransitConverterConfigVersion.V1:
                        {
                            // Each attribute is optional; when one is missing the field keeps its
                            // current value, so loading into a fresh instance leaves the field
                            // defaults in place.
                            if (reader.MoveToAttribute(Att_ExportContext100))
                                this.ExportContextAs100Match = reader.Value == Val_Yes;

                            if (reader.MoveToAttribute(Att_ExportR2ConfirmedAs))
                                this.ExportReviewer2ConfirmedTransitStatus = (TransitSegmentStatus)int.Parse(reader.Value);

                            if (reader.MoveToAttribute(Att_ExportR1ConfirmedAs))
                                this.ExportReviewer1ConfirmedTransitStatus = (TransitSegmentStatus)int.Parse(reader.Value);

                            if (reader.MoveToAttribute(Att_ImportChecked1RentaZoStatus))
                                this.ImportChecked1RentaZoStatus = (RentaZoSegmentStatus)int.Parse(reader.Value);

                            if (reader.MoveToAttribute(Att_ImportChecked2RentaZoStatus))
                                this.ImportChecked2RentaZoStatus = (RentaZoSegmentStatus)int.Parse(reader.Value);

                            if (reader.MoveToAttribute(Att_ImportSpellCheckedRentaZoStatus))
                                this.ImportSpellCheckedRentaZoStatus = (RentaZoSegmentStatus)int.Parse(reader.Value);

                            if (reader.MoveToAttribute(Att_ImportCommentsFromSourceLangFiles))
                                this.ImportCommentsFromSourceLangFiles = reader.Value == Val_Yes;

                            if (reader.MoveToAttribute(Att_ImportTreatMarkupAsXML))
                                this.ImportTreatMarkupAsXML = reader.Value == Val_Yes;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Saves the data to a stream with custom serialized data.
        /// </summary>
        /// <param name="stream"></param>
        public override void SaveDataContent(System.IO.Stream stream)
        {
            // The non-closing wrapper lets the writer be disposed without closing the caller's
            // stream, so the caller can keep using it.
            using (NonClosingStream ns = new NonClosingStream(stream))
            {
                // With a UTF-8 encoding, XmlTextWriter may write a byte order mark before the
                // element.
                using (XmlTextWriter writer = new XmlTextWriter(ns, System.Text.Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    writer.WriteStartElement("RentaZoFilterConfiguration");
                    writer.WriteAttributeString("filtername", Val_FilterName);
                    
                    // All attributes are always written, so a saved file round-trips every field
                    // regardless of the defaults.
                    writer.WriteAttributeString(Att_Version, CurrentVersion.ToString());
                    writer.WriteAttributeString(Att_ExportContext100, ExportContextAs100Match ? Val_Yes : Val_No);
                    writer.WriteAttributeString(Att_ExportR2ConfirmedAs, ((int)ExportReviewer2ConfirmedTransitStatus).ToString());
                    writer.WriteAttributeString(Att_ExportR1ConfirmedAs, ((int)ExportReviewer1ConfirmedTransitStatus).ToString());
                    writer.WriteAttributeString(Att_ImportChecked1RentaZoStatus, ((int)ImportChecked1RentaZoStatus).ToString());
                    writer.WriteAttributeString(Att_ImportChecked2RentaZoStatus, ((int)ImportChecked2RentaZoStatus).ToString());
                    writer.WriteAttributeString(Att_ImportSpellCheckedRentaZoStatus, ((int)ImportSpellCheckedRentaZoStatus).ToString());
                    writer.WriteAttributeString(Att_ImportCommentsFromSourceLangFiles, ImportCommentsFromSourceLangFiles ? Val_Yes : Val_No);
                    writer.WriteAttributeString(Att_ImportTreatMarkupAsXML, ImportTreatMarkupAsXML ? Val_Yes : Val_No);

                    // A full end tag is written so the root element is never self-closing.
                    writer.WriteFullEndElement();
                }
            }
        }


        /// <summary>
        /// The converter is target language dependent.
        /// </summary>
        public override bool IsTargetLanguageDependent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This converter does not work in the server.
        /// </summary>
        public override bool SupportsServerSideOperations
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Clones the object using CopyData.
        /// </summary>
        /// <returns>The clone</returns>
        public object Clone()
        {
            // The new instance starts with field defaults, and CopyData then overwrites them with
            // this instance's values.
            TransitConverterConfig ret = new TransitConverterConfig();
            ret.CopyData(this);
            return ret;
        }

        public override List<TagDefinitionElement> GetInlineTagsInfo()
        {
            var l = new List<TagDefinitionElement>();
            // Only the st:it tag is declared as inline, and it is required.
            l.Add(new TagDefinitionElement("st:it", TagDefinitionElement.RequiredType.Required, new List<TagDefinitionAttribute>()));
            return l;
        }
    }
}
