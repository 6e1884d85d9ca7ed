using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLIFF2
{
    /// <summary>
    /// Settings of the XLIFF 2 filter (written from its callers: the file model and the settings UI).
    /// Saved as attributes of the RentaZoFilterConfiguration element, the state mappings as child lists.
    /// </summary>
    [Serializable]
    public class XLIFF2Configuration : ParagraphBasedConverterConfigBase
    {
        public enum Xliff2FileImportMode { Exact, MainLang, All }

        public enum Xliff2SegmentationMode { Never, IfThereIsNoTarget, WheneverSameNumberOfSegments }

        private const string FilterNameValue = "XLIFF2 Filter";
        private const string Tag_ImportStatusMappings = "ImportStatusMappings";
        private const string Tag_ExportStatusMappings = "ExportStatusMappings";

        public bool NewLineBreak { get; set; }
        public bool ReflectSegmentation { get; set; }
        public bool ImportWS { get; set; }
        public bool StatusAtExport { get; set; }
        public bool EmptySource { get; set; }
        public bool OnlyWSSource { get; set; }
        public bool ExportTrgLang { get; set; }
        public bool AppendSegmentIDs { get; set; }
        public Xliff2FileImportMode FileImportMode { get; set; }
        public Xliff2SegmentationMode SegmentationMode { get; set; }

        /// <summary>XLIFF 2 state -> rentaZo state, used on import.</summary>
        public BindingList<Xliff2RentazoStateMapping> Xliff2RentaZoStateMapping { get; } = new BindingList<Xliff2RentazoStateMapping>();

        /// <summary>rentaZo state -> XLIFF 2 state, used on export when StatusAtExport is set.</summary>
        public BindingList<Xliff2RentazoStateMapping> RentaZoXliff2StateMapping { get; } = new BindingList<Xliff2RentazoStateMapping>();

        /// <summary>
        /// The state mappings hold a row for each state they map (the settings' grids show these rows): on import the four
        /// XLIFF 2 states, on export each rentaZo state, the confirmed ones as translated, reviewed and final, the others as
        /// initial.
        /// </summary>
        public XLIFF2Configuration()
            : base(true, false, false)
        {
            var import = new[] { ("initial", TranslationStatusWrapper.TranslationState.NotStarted), ("translated", TranslationStatusWrapper.TranslationState.ManuallyConfirmed),
                ("reviewed", TranslationStatusWrapper.TranslationState.Reviewer1Confirmed), ("final", TranslationStatusWrapper.TranslationState.Proofread) };
            foreach (var (xliffState, state) in import)
                Xliff2RentaZoStateMapping.Add(new Xliff2RentazoStateMapping { XliffState = xliffState, RentaZoStateEnum = state });
            foreach (TranslationStatusWrapper.TranslationState state in Enum.GetValues(typeof(TranslationStatusWrapper.TranslationState)))
                RentaZoXliff2StateMapping.Add(new Xliff2RentazoStateMapping { RentaZoStateEnum = state,
                    XliffState = state == TranslationStatusWrapper.TranslationState.ManuallyConfirmed ? "translated"
                        : state == TranslationStatusWrapper.TranslationState.Reviewer1Confirmed ? "reviewed"
                        : state == TranslationStatusWrapper.TranslationState.Proofread ? "final" : "initial" });
        }

        public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, false, false, true, false, true);

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            XLIFF2Configuration other = config as XLIFF2Configuration;
            if (other == null || other == this)
                return;
            baseCopyData(config);
            NewLineBreak = other.NewLineBreak;
            ReflectSegmentation = other.ReflectSegmentation;
            ImportWS = other.ImportWS;
            StatusAtExport = other.StatusAtExport;
            EmptySource = other.EmptySource;
            OnlyWSSource = other.OnlyWSSource;
            ExportTrgLang = other.ExportTrgLang;
            AppendSegmentIDs = other.AppendSegmentIDs;
            FileImportMode = other.FileImportMode;
            SegmentationMode = other.SegmentationMode;
            copyMappings(other.Xliff2RentaZoStateMapping, Xliff2RentaZoStateMapping);
            copyMappings(other.RentaZoXliff2StateMapping, RentaZoXliff2StateMapping);
        }

        private static void copyMappings(BindingList<Xliff2RentazoStateMapping> from, BindingList<Xliff2RentazoStateMapping> to)
        {
            to.Clear();
            foreach (Xliff2RentazoStateMapping m in from)
                to.Add(new Xliff2RentazoStateMapping { XliffState = m.XliffState, RentaZoStateEnum = m.RentaZoStateEnum });
        }

        public override void SaveDataContent(Stream stream)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
            writer.WriteStartElement("RentaZoFilterConfiguration");
            writer.WriteAttributeString(Att_FilterName, FilterNameValue);
            writer.WriteAttributeString("version", "v1");
            writer.WriteAttributeString(nameof(NewLineBreak), NewLineBreak.ToString());
            writer.WriteAttributeString(nameof(ReflectSegmentation), ReflectSegmentation.ToString());
            writer.WriteAttributeString(nameof(ImportWS), ImportWS.ToString());
            writer.WriteAttributeString(nameof(StatusAtExport), StatusAtExport.ToString());
            writer.WriteAttributeString(nameof(EmptySource), EmptySource.ToString());
            writer.WriteAttributeString(nameof(OnlyWSSource), OnlyWSSource.ToString());
            writer.WriteAttributeString(nameof(ExportTrgLang), ExportTrgLang.ToString());
            writer.WriteAttributeString(nameof(AppendSegmentIDs), AppendSegmentIDs.ToString());
            writer.WriteAttributeString(nameof(FileImportMode), FileImportMode.ToString());
            writer.WriteAttributeString(nameof(SegmentationMode), SegmentationMode.ToString());
            writer.WriteStartElement(Tag_ImportStatusMappings);
            foreach (Xliff2RentazoStateMapping m in Xliff2RentaZoStateMapping)
                m.SaveDataContent(writer);
            writer.WriteEndElement();
            writer.WriteStartElement(Tag_ExportStatusMappings);
            foreach (Xliff2RentazoStateMapping m in RentaZoXliff2StateMapping)
                m.SaveDataContent(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
        }

        public override void LoadDataContent(Stream stream)
        {
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            if (!reader.ReadToFollowing("RentaZoFilterConfiguration") || !reader.MoveToAttribute(Att_FilterName) || reader.Value != FilterNameValue)
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            NewLineBreak = readBool(reader, nameof(NewLineBreak), NewLineBreak);
            ReflectSegmentation = readBool(reader, nameof(ReflectSegmentation), ReflectSegmentation);
            ImportWS = readBool(reader, nameof(ImportWS), ImportWS);
            StatusAtExport = readBool(reader, nameof(StatusAtExport), StatusAtExport);
            EmptySource = readBool(reader, nameof(EmptySource), EmptySource);
            OnlyWSSource = readBool(reader, nameof(OnlyWSSource), OnlyWSSource);
            ExportTrgLang = readBool(reader, nameof(ExportTrgLang), ExportTrgLang);
            AppendSegmentIDs = readBool(reader, nameof(AppendSegmentIDs), AppendSegmentIDs);
            if (reader.MoveToAttribute(nameof(FileImportMode)))
                FileImportMode = (Xliff2FileImportMode)Enum.Parse(typeof(Xliff2FileImportMode), reader.Value);
            if (reader.MoveToAttribute(nameof(SegmentationMode)))
                SegmentationMode = (Xliff2SegmentationMode)Enum.Parse(typeof(Xliff2SegmentationMode), reader.Value);
            readMappings(reader, Tag_ImportStatusMappings, Xliff2RentaZoStateMapping);
            readMappings(reader, Tag_ExportStatusMappings, RentaZoXliff2StateMapping);
        }

        private static bool readBool(XmlTextReader reader, string name, bool current)
        {
            return reader.MoveToAttribute(name) ? bool.Parse(reader.Value) : current;
        }

        private static void readMappings(XmlTextReader reader, string listTag, BindingList<Xliff2RentazoStateMapping> list)
        {
            list.Clear();
            if (!reader.ReadToFollowing(listTag) || reader.IsEmptyElement)
                return;
            while (reader.Read() && !(reader.Name == listTag && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == Xliff2RentazoStateMapping.Tag_StateMapping)
                    list.Add(Xliff2RentazoStateMapping.LoadDataContent(reader));
            }
        }
    }
}
