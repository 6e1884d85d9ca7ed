/*
 * Persists a list of FilterLabelMapping into a storage directory and reads it back.
 * SaveLabelMappingInfo writes LabelMappingInfo.xml with one LabelMapping element per mapping, each
 * holding MainFilterLabel, SectionLabel and SubFilterLabel child elements. It then compresses that
 * file into LabelMappingInfo.zip and deletes the XML. LoadLabelMappingInfo extracts the zip into a
 * scoped temporary folder and rebuilds the list with a manually driven XmlReader loop. A missing
 * zip, or a zip without the XML, gives an empty list instead of an error.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    public class LabelMappingInfo
    {
        private const string LabelMappingInfoZip = "LabelMappingInfo.zip";
        private const string LabelMappingInfoXml = "LabelMappingInfo.xml";

        // xml elements
        private const string LabelMappingInfoElement = "LabelMappingInfo";
        private const string LabelMappingsElement = "LabelMappings";
        private const string LabelMappingElement = "LabelMapping";
        
        private const string MainFilterLabelElement = "MainFilterLabel";
        private const string SectionLabelElement = "SectionLabel";
        private const string SubFilterLabelElement = "SubFilterLabel";

        /// <summary>
        /// Holds the list passed to the constructor, not a copy, and LabelMappings exposes that
        /// same list, which is how the loader fills the returned instance.
        /// </summary>
        private List<FilterLabelMapping> labelMappings = new List<FilterLabelMapping>();
        public List<FilterLabelMapping> LabelMappings
        {
            get
            {
                return this.labelMappings;
            }
        }

        public LabelMappingInfo(List<FilterLabelMapping> labelMappings)
        {
            this.labelMappings = labelMappings;
        }

        /// <summary>
        /// storageDirPath must already exist, because XmlWriter.Create cannot create the XML file
        /// otherwise.
        /// </summary>
        public void SaveLabelMappingInfo(string storageDirPath)
        {
            string labelMappingFile = Path.Combine(storageDirPath, LabelMappingInfoXml);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            settings.Indent = true;
            using (XmlWriter xw = XmlWriter.Create(labelMappingFile, settings))
            {
                xw.WriteStartDocument();
                xw.WriteStartElement(LabelMappingInfoElement);

                xw.WriteStartElement(LabelMappingsElement);

                foreach (FilterLabelMapping labelMapping in this.labelMappings)
                {
                    xw.WriteStartElement(LabelMappingElement);

                    xw.WriteStartElement(MainFilterLabelElement);
                    // An int is written as plain invariant digits, which ReadElementContentAsInt
                    // parses back on load.
                    xw.WriteValue(labelMapping.MainFilterLabel);
                    xw.WriteEndElement();

                    xw.WriteStartElement(SectionLabelElement);
                    xw.WriteValue(labelMapping.FirstSectionLabel);
                    xw.WriteEndElement();

                    xw.WriteStartElement(SubFilterLabelElement);
                    xw.WriteValue(labelMapping.FirstSubFilterLabel);
                    xw.WriteEndElement();

                    xw.WriteEndElement(); // end of label mapping element
                }

                // WriteFullEndElement always writes a separate closing tag, so an empty list is
                // saved as an open and close LabelMappings pair.
                xw.WriteFullEndElement(); // end of label mappings element
                xw.WriteFullEndElement(); // end of label mapping info element
                xw.WriteEndDocument();
                xw.Close();
            }

            // compress
            string labelMappingZipFile = Path.Combine(storageDirPath, LabelMappingInfoZip);
            ZipIOHelper.CompressFile(labelMappingFile, labelMappingZipFile, LabelMappingInfoXml, null, true);

            // get rid of xml file
            if (File.Exists(labelMappingFile)) 
                IOHelper.DeleteFileRetry(labelMappingFile);
        }

        public static LabelMappingInfo LoadLabelMappingInfo(string storageDirPath)
        {
            // Returned unchanged on the early exits below, so callers get an empty list and never
            // null.
            LabelMappingInfo labelMappingInfo = new LabelMappingInfo(new List<FilterLabelMapping>());

            string labelMappingZipFile = Path.Combine(storageDirPath, LabelMappingInfoZip);
            if (!File.Exists(labelMappingZipFile))
                return labelMappingInfo;

            // extract
            string tempDir;
            // The XML is read from the folder this scope supplies, not from storageDirPath, where
            // only the zip is kept.
            using (TempPathHelper.GetTempFolderForScope(out tempDir))
            {
                ZipIOHelper.ExtractFile(labelMappingZipFile, tempDir);
                // The file is looked up under this name at the root of the extracted folder.
                string labelMappingFile = Path.Combine(tempDir, LabelMappingInfoXml);
                if (!File.Exists(labelMappingFile))
                    return labelMappingInfo;

                // Default of -1, the same as FilterLabelMapping's field initialisers; it remains
                // whenever a mapping lacks the matching child element.
                int mainFilterLabel = -1;
                int sectionLabel = -1;
                int subFilterLabel = -1;
                // ReadElementContentAsInt already moves the reader past the element's end tag onto
                // the next node. This flag makes the next pass examine that node instead of
                // calling Read again. Example: in unindented XML such as
                // <MainFilterLabel>3</MainFilterLabel><SectionLabel>5</SectionLabel>, the reader
                // sits on SectionLabel after reading 3, and an extra Read would skip it.
                bool finishedReadingCurrentNode = false;
                using (FileStream fs = File.OpenRead(labelMappingFile))
                {
                    using (XmlReader reader = XmlReader.Create(fs))
                    {
                        while (!reader.EOF)
                        {
                            if (!finishedReadingCurrentNode)
                                reader.Read();
                            finishedReadingCurrentNode = false;

                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    if (reader.Name == LabelMappingElement)
                                    {
                                        // Reset at each new mapping so values from the previous
                                        // mapping never carry over into one that lacks an element.
                                        mainFilterLabel = -1;
                                        sectionLabel = -1;
                                        subFilterLabel = -1;
                                    }
                                    else if (reader.Name == MainFilterLabelElement)
                                    {
                                        // Non-integer content throws here and aborts the whole
                                        // load.
                                        mainFilterLabel = reader.ReadElementContentAsInt();
                                        finishedReadingCurrentNode = true;
                                    }
                                    else if (reader.Name ==SectionLabelElement)
                                    {
                                        sectionLabel = reader.ReadElementContentAsInt();
                                        finishedReadingCurrentNode = true;
                                    }
                                    else if (reader.Name == SubFilterLabelElement)
                                    {
                                        subFilterLabel = reader.ReadElementContentAsInt();
                                        finishedReadingCurrentNode = true;
                                    }
                                    break;
                                // A mapping is added only when its LabelMapping end tag is
                                // reached. A self-closing LabelMapping produces no EndElement
                                // node, so it adds nothing.
                                case XmlNodeType.EndElement:
                                    if (reader.Name == LabelMappingElement)
                                    {
                                        labelMappingInfo.LabelMappings.Add(new FilterLabelMapping(mainFilterLabel, sectionLabel, subFilterLabel));
                                    }
                                    break;
                            } 
                        }
                        reader.Close();
                    }
                }
            }

            return labelMappingInfo;
        }
    }
}
