using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.TXML
{
    /// <summary>
    /// The TXML (Wordfast) filter, written from its callers (148's DocConverterNames/FilterConfigNames, 071's filter name
    /// mapping, 064's help switch) and its configuration: no part holds it. As the MIF and HTML filters do, it hands the
    /// character stream to the XML filter: the segments' sources are written to an intermediate XML (one &lt;seg&gt; a
    /// segment, each &lt;ut&gt; native-code element an inline mq:txml-ut tag with its x and its code in val, the tag the
    /// configuration's TagList defines); on export the XML filter writes the translated intermediate, and each segment's
    /// translation goes into its &lt;target&gt; (made after the &lt;source&gt; where missing), the &lt;ut&gt; elements
    /// copied from the source by x.
    /// </summary>
    public class TXMLConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "TXML Files (*.txml)";
        private static readonly XNamespace Mq = "urn:rentazo:txml";

        private TXMLConfiguration config = new TXMLConfiguration();
        private readonly XMLConverter xmlConverter = new XMLConverter();

        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return config; }
            set { config = value as TXMLConfiguration; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new TXMLConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is TXMLConfiguration;
        }

        public override string ToString()
        {
            return "Txml Converter";
        }

        // The intermediate XML and the copy of the original TXML that the export fills, in the working folder.
        private string workingPath(string extension)
        {
            return Path.Combine(workingDirectory, workingFileName + extension);
        }

        // The XML filter set up for the intermediate file: every element a structural one, the configuration's tags inline.
        private void configureXmlConverter()
        {
            xmlConverter.WorkingDirectory = workingDirectory;
            xmlConverter.WorkingFileName = workingFileName;
            xmlConverter.FileType = XmlType.normal;
            xmlConverter.SetProgressListener(progressListener);
            xmlConverter.LanguagePair = languagePair;
            xmlConverter.CreatePreview = createPreview;
            var xmlConfig = (XmlFilterConfiguration_v2)xmlConverter.GetDefaultConfiguration();
            // The intermediate's root, which declares the mq prefix.
            var root = new XmlTag_v2("txml-segments");
            root.AddAttribute(new XmlAttribute_v2("xmlns:mq") { Translatable = AttributeTranslatabilityType.no });
            xmlConfig.AddHandledTag(root);
            // The configuration's tag, inline; its attributes (the code and its id) are not text to translate.
            foreach (XmlTag_v2 tag in (List<XmlTag_v2>)(config ?? new TXMLConfiguration()).TagList)
            {
                var inline = new XmlTag_v2(tag);
                foreach (XmlAttribute_v2 attribute in inline.GetAllAttributes())
                {
                    attribute.Translatable = AttributeTranslatabilityType.no;
                }
                xmlConfig.AddHandledTag(inline);
            }
            xmlConverter.Configuration = xmlConfig;
        }

        private static IEnumerable<XElement> segments(XDocument doc)
        {
            return doc.Descendants().Where(e => e.Name.LocalName == "segment");
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            Directory.CreateDirectory(workingDirectory);
            XDocument txml;
            using (Stream stream = FileSystem.File.OpenRead(filePath))
            {
                txml = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
            }
            if (txml.Root == null || txml.Root.Name.LocalName != "txml")
            {
                throw new InvalidDataException("The file is not a TXML file: its root element is not <txml>.");
            }
            FileSystem.File.Copy(filePath, workingPath(".txml"), true);

            var intermediate = new XElement("txml-segments", new XAttribute(XNamespace.Xmlns + "mq", Mq.NamespaceName));
            foreach (XElement segment in segments(txml))
            {
                XElement source = segment.Elements().FirstOrDefault(e => e.Name.LocalName == "source");
                var seg = new XElement("seg");
                if (source != null)
                {
                    foreach (XNode node in source.Nodes())
                    {
                        XElement ut = node as XElement;
                        seg.Add(ut == null ? node : new XElement(Mq + "txml-ut", new XAttribute("x", (string)ut.Attribute("x") ?? ""), new XAttribute("val", ut.Value)));
                    }
                }
                intermediate.Add(seg);
            }
            string xmlPath = workingPath(".xml");
            using (Stream stream = FileSystem.File.Create(xmlPath))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", null), intermediate).Save(stream, SaveOptions.DisableFormatting);
            }

            configureXmlConverter();
            xmlConverter.OpenDocument(xmlPath, importTask);
            MaxProgress = xmlConverter.MaxProgress;
            ProgressN = 0;
        }

        public override char GetNextChar()
        {
            ProgressN = xmlConverter.ProgressN;
            return xmlConverter.GetNextChar();
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            return xmlConverter.FillTag(tagToBeFilled);
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        public override void ImportFinished()
        {
            xmlConverter.ImportFinished();
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath,
            DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            configureXmlConverter();
            string translatedXml;
            using (TempPathHelper.GetTempFileForScope(out translatedXml))
            {
                xmlConverter.ExportDocument(segmentedText, status, translatedXml, docExportInfo, rows);
                XDocument translated;
                using (Stream stream = FileSystem.File.OpenRead(translatedXml))
                {
                    translated = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
                }
                XDocument txml;
                using (Stream stream = FileSystem.File.OpenRead(workingPath(".txml")))
                {
                    txml = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
                }

                List<XElement> segs = translated.Root.Elements("seg").ToList();
                int i = 0;
                foreach (XElement segment in segments(txml))
                {
                    XElement seg = segs[i++];
                    XElement source = segment.Elements().FirstOrDefault(e => e.Name.LocalName == "source");
                    XElement target = segment.Elements().FirstOrDefault(e => e.Name.LocalName == "target");
                    if (target == null)
                    {
                        target = new XElement(segment.Name.Namespace + "target");
                        if (source != null) source.AddAfterSelf(target); else segment.Add(target);
                    }
                    target.RemoveNodes();
                    foreach (XNode node in seg.Nodes())
                    {
                        XElement tag = node as XElement;
                        if (tag == null)
                        {
                            target.Add(node);
                            continue;
                        }
                        // The source's native-code element with the tag's x, else one made from the tag.
                        string x = (string)tag.Attribute("x") ?? "";
                        XElement ut = source?.Elements().FirstOrDefault(e => ((string)e.Attribute("x") ?? "") == x);
                        target.Add(ut != null ? new XElement(ut) : new XElement(segment.Name.Namespace + "ut", new XAttribute("x", x), (string)tag.Attribute("val")));
                    }
                }

                using (Stream stream = FileSystem.File.Create(targetPath))
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    txml.Declaration = new XDeclaration("1.0", "UTF-8", null);
                    txml.Save(writer, SaveOptions.DisableFormatting);
                }
            }
        }

        public override void CleanupAfterException()
        {
            xmlConverter.CleanupAfterException();
        }
    }
}
