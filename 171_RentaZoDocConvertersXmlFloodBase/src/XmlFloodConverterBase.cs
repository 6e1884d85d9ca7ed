/*
 * Base for character-based converters that hand all document work to one private XMLConverter,
 * which is set up with an XML filter configuration loaded from an embedded resource at
 * construction. OpenDocument and ExportDocument copy the working directory, file name, progress
 * listener and configuration onto the inner converter before forwarding. GetNextChar, FillTag,
 * ReplaceCurrentSegmentPartWithID, ImportFinished and the cancel paths forward directly. Derived
 * classes supply FloodFilterName, and the two IsMyConfiguration overloads match it against a saved
 * configuration's floodfilter attribute or FilterName.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.XmlFloodBase
{
    public abstract class XmlFloodConverterBase : CharacterBasedConverterBase
    {
        /// <summary>
        /// A single inner converter is reused across open, read and export calls on this instance.
        /// </summary>
        private XMLConverter xmlConverter = new XMLConverter();
        protected XmlFilterConfiguration_v2 xmlconfiguration;

        public XmlFloodConverterBase()
        {
            xmlconfiguration = new XmlFilterConfiguration_v2();
            // The resource name comes from the runtime type's namespace and is looked up in its
            // assembly, so each derived converter loads the xmlfilterconfig.xml embedded beside
            // it.
            using (Stream stream = this.GetType().Assembly.GetManifestResourceStream(this.GetType().Namespace + ".xmlfilterconfig.xml"))
            {
                xmlconfiguration.LoadDataContent(stream);
            }
        }

        public abstract string FloodFilterName { get; }

        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                // Each read builds a new default configuration from the derived class, and the
                // setter discards assigned values, so changes made to a returned object are not
                // kept here.
                return this.GetDefaultConfiguration(null, null);
            }
            set
            {
            }
        }
        public abstract override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null);

        public override char GetNextChar()
        {
            // ProgressN takes the inner converter's value as it stood before this character is
            // read.
            this.ProgressN = xmlConverter.ProgressN;
            
            return this.xmlConverter.GetNextChar();
        }
        public override bool IsMyConfiguration(TextReader xmlConfigReader)
        {
            bool result;
            try
            {
                XmlTextReader reader = new XmlTextReader(xmlConfigReader);
                reader.XmlResolver = null;
                bool existing = false;
                // Stops at the first element named RentaZoChainedFilterConfiguration or
                // RentaZoFilterConfiguration, and the attribute checks below read from that
                // element.
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (reader.Name == "RentaZoChainedFilterConfiguration" || reader.Name == "RentaZoFilterConfiguration")
                        {
                            existing = true;
                            break;
                        }
                    }
                }

                if (!existing)
                    return false;

                // filter name
                bool flag2 = !reader.MoveToAttribute("filtername");
                if (flag2)
                {
                    result = false;
                }
                else
                {
                    // Both checks must pass: filtername must be present and equal XmlFlood filter,
                    // then floodfilter must be present and equal FloodFilterName; for example
                    // floodfilter="Other" against a FloodFilterName of Foo gives false.
                    bool flag3 = reader.Value != "XmlFlood filter";
                    if (flag3)
                    {
                        result = false;
                    }
                    else
                    {
                        bool flag4 = !reader.MoveToAttribute("floodfilter");
                        result = (!flag4 && reader.Value == this.FloodFilterName);
                    }
                }
            }
            catch
            {
                // Malformed XML or any other exception counts as not this converter's
                // configuration.
                result = false;
            }
            return result;
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            XmlFloodConfigBase xmlFloodConfigBase = config as XmlFloodConfigBase;
            // Matches only XmlFloodConfigBase instances whose FilterName equals FloodFilterName
            // exactly; null or any other config type gives false.
            return xmlFloodConfigBase != null && xmlFloodConfigBase.FilterName == this.FloodFilterName;
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            this.xmlConverter.WorkingDirectory = this.workingDirectory;
            this.xmlConverter.WorkingFileName = this.workingFileName;
            this.xmlConverter.CreatePreview = this.createPreview;
            this.xmlConverter.SetProgressListener(this.ProgressListener);
            this.xmlConverter.LanguagePair = this.languagePair;
            // The inner converter always gets the XML configuration loaded in the constructor and
            // the normal XML type, whatever configuration object this converter hands out.
            this.xmlConverter.Configuration = this.xmlconfiguration;
            this.xmlConverter.FileType = XmlType.normal;
            this.xmlConverter.OpenDocument(filePath, importTask);
            // MaxProgress is copied after the inner open, so it reflects the document just opened.
            this.MaxProgress = this.xmlConverter.MaxProgress;
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
        {
            this.xmlConverter.WorkingDirectory = this.workingDirectory;
            this.xmlConverter.WorkingFileName = this.workingFileName;
            this.xmlConverter.SetProgressListener(this.ProgressListener);
            // Export sets the same inner fields as OpenDocument except CreatePreview and
            // LanguagePair.
            this.xmlConverter.Configuration = this.xmlconfiguration;
            this.xmlConverter.FileType = XmlType.normal;
            this.xmlConverter.ExportDocument(segmentedText, status, targetPath, documentExportInfo, rows);
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            return this.xmlConverter.FillTag(tagToBeFilled);
        }

        public override void ImportFinished()
        {
            this.xmlConverter.ImportFinished();
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }
        public override void Cancel()
        {
            // Cancels the base first, then the inner converter, then runs CleanupAfterException,
            // which passes cleanup on to the inner converter as well.
            base.Cancel();
            this.xmlConverter.Cancel();
            CleanupAfterException();
        }
        public override void CleanupAfterException()
        {
            this.xmlConverter.CleanupAfterException();
        }

        public override abstract string ToString();
        public override bool AvailableForNewFilterConfigResourceCreation
        {
            get
            {
                return false;
            }
        }
    }
}
