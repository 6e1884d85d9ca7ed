using System;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using CompatibilityHandlingDuringImport = RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport;

namespace RentaZo.DocConverters.PPTX
{
    /// <summary>
    /// Settings of the PPTX filter (no part held the class; written from its settings controls and the PowerPoint
    /// filter, which keeps one inside its own configuration and saves it as text). Enums are saved by name.
    /// </summary>
    [Serializable]
    public class PPTXConverterConfiguration : DocumentConverterConfigurationBase
    {
        public const string Val_FilterName = "PPTX Filter";

        public bool ImportMaster { get; set; }
        public bool ImportNotes { get; set; } = true;
        public bool ImportSoftBreakAsInlineTag { get; set; }
        public bool ImportComments { get; set; } = true;
        public bool ImportSections { get; set; }
        public bool ImportHiddenSlides { get; set; } = true;
        public bool ImportAltTexts { get; set; } = true;
        public bool IgnoreSpacingAndKerning { get; set; }
        public PPTXImportType ImportType { get; set; } = PPTXImportType.RentaZo;
        public CompatibilityHandlingDuringImport CompatibilityHandling { get; set; }

        public PPTXConverterConfiguration() : base(true, true, true) { }

        private static readonly string[] BoolNames = { nameof(ImportMaster), nameof(ImportNotes), nameof(ImportSoftBreakAsInlineTag),
            nameof(ImportComments), nameof(ImportSections), nameof(ImportHiddenSlides), nameof(ImportAltTexts), nameof(IgnoreSpacingAndKerning) };

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            baseCopyData(config);
            var other = (PPTXConverterConfiguration)config;
            foreach (string name in BoolNames)
                GetType().GetProperty(name).SetValue(this, other.GetType().GetProperty(name).GetValue(other));
            ImportType = other.ImportType;
            CompatibilityHandling = other.CompatibilityHandling;
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var writer = new XmlTextWriter(new NonClosingStream(stream), Encoding.UTF8))
            {
                writer.WriteStartElement("RentaZoFilterConfiguration");
                writer.WriteAttributeString("filtername", Val_FilterName);
                foreach (string name in BoolNames)
                    writer.WriteAttributeString(name, (bool)GetType().GetProperty(name).GetValue(this) ? "yes" : "no");
                writer.WriteAttributeString(nameof(ImportType), ImportType.ToString());
                writer.WriteAttributeString(nameof(CompatibilityHandling), CompatibilityHandling.ToString());
                writer.WriteEndElement();
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            using (var reader = new XmlTextReader(stream))
            {
                if (!reader.ReadToFollowing("RentaZoFilterConfiguration") || reader.GetAttribute("filtername") != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                foreach (string name in BoolNames)
                    if (reader.GetAttribute(name) is string value)
                        GetType().GetProperty(name).SetValue(this, value == "yes");
                if (reader.GetAttribute(nameof(ImportType)) is string importType)
                    ImportType = (PPTXImportType)Enum.Parse(typeof(PPTXImportType), importType);
                if (reader.GetAttribute(nameof(CompatibilityHandling)) is string compatibility)
                    CompatibilityHandling = (CompatibilityHandlingDuringImport)Enum.Parse(typeof(CompatibilityHandlingDuringImport), compatibility);
            }
        }
    }
}
