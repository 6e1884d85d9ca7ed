/*
 * Records flags for each segment position: whether the source and the target content sat in a
 * CDATA section, whether the target was empty, and whether the source had importable content.
 * These flags are saved to and loaded from cdataInfo.xml. During import,
 * SetCDataPropsForCurrentNode is called once for each content node of each language, with the
 * node's position within its language, so all languages write into the same entry for a given
 * position. WriteSegmentsCDataPropsInXml then numbers the entries and saves them, and
 * ReadSegmentsCDataPropsFromXml loads them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
    public class CDataHandler
    {
        public const string FileName = "cdataInfo.xml";
        /// <summary>
        /// Indexed by segment position; each new entry starts with SourceHasImportableContent true
        /// and all other flags false.
        /// </summary>
        public List<CDataProps> SegmentsCDataProps;

        public CDataHandler()
        {
            SegmentsCDataProps = new List<CDataProps>();
        }

        public void SetCDataPropsForCurrentNode(XmlNode node, int segmentPos, string ruleLangCode, string projectSourceLangCode)
        {
            // Only one entry is appended per call, so positions are expected to arrive in
            // ascending order without gaps.
            if (SegmentsCDataProps.Count < segmentPos + 1)
            {
                SegmentsCDataProps.Add(new CDataProps(false, false, false, true));
            }
            if (ruleLangCode == projectSourceLangCode)
            {
                // A source node with no child, empty inner XML or an empty first-child value
                // counts as having no importable content. An element first child has a null Value,
                // not an empty one, so it still counts as importable.
                if (node.FirstChild == null || node.InnerXml == "" || node.FirstChild.Value == "")
                {
                        SegmentsCDataProps[segmentPos].SourceHasImportableContent = false;
                }

                // A source whose first child is a CDATA node is marked as wrapped in CDATA.
                if ((node.FirstChild != null || node.InnerXml != "") && node.FirstChild.NodeType == XmlNodeType.CDATA)
                {
                    SegmentsCDataProps[segmentPos].SourceSurroundedByCData = true;
                }
            }
            else
            {
                // A target with no child or empty inner XML is only marked empty; the CDATA check
                // runs only when content exists.
                if (node.FirstChild == null || node.InnerXml == "")
                {
                    SegmentsCDataProps[segmentPos].TargetEmpty = true;
                    return;
                }
                if (node.FirstChild.NodeType == XmlNodeType.CDATA)
                {
                    SegmentsCDataProps[segmentPos].TargetSurroundedByCData = true;
                }
            }
        }

        /// <summary>
        /// Writes one CdataInfo element per entry. Sequential SegIds go only to entries whose
        /// source has importable content, and the id is stored back into the entry; the other
        /// entries keep their current id, which is -1 unless set before. For example, importable
        /// flags [true, false, true] give SegIds 0, -1, 1.
        /// </summary>
        public void WriteSegmentsCDataPropsInXml(string path)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            using (Stream stream = fileSystem.File.Create(path))
            using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8))
            {
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("CdataInfos");
                int segIdCounter = 0;
                for (int i = 0; i < SegmentsCDataProps.Count; i++)
                {
                    CDataProps cdataProps = SegmentsCDataProps[i];

                    xmlWriter.WriteStartElement("CdataInfo");
                    if (cdataProps.SourceHasImportableContent)
                    {
                        cdataProps.SegmentId = segIdCounter;
                        segIdCounter++;
                    }
                    xmlWriter.WriteAttributeString("SegId", cdataProps.SegmentId.ToString());
                    // Flags are written with bool.ToString, as True or False, which bool.Parse
                    // accepts when the file is read back.
                    xmlWriter.WriteElementString("SourceInCData", cdataProps.SourceSurroundedByCData.ToString());
                    xmlWriter.WriteElementString("TargetInCData", cdataProps.TargetSurroundedByCData.ToString());
                    xmlWriter.WriteElementString("TargetEmpty", cdataProps.TargetEmpty.ToString());
                    xmlWriter.WriteElementString("SourceImported", cdataProps.SourceHasImportableContent.ToString());
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Returns null when the file does not exist, and otherwise one entry per CdataInfo
        /// element. Each flag is read from the text node right after its child start tag, and a
        /// missing child keeps the constructor default.
        /// </summary>
        public static List<CDataProps> ReadSegmentsCDataPropsFromXml(string path)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            List<CDataProps> cdataInfos = new List<CDataProps>();
            if (!fileSystem.File.Exists(path))
            {
                return null;
            }

            using (Stream xmlStream = fileSystem.File.OpenRead(path))
            using (XmlTextReader xmlReader = new XmlTextReader(xmlStream))
            {
                xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "CdataInfo")
                    {
                        cdataInfos.Add(new CDataProps(false, false, false, true));
                        cdataInfos.Last().SegmentId = int.Parse(xmlReader.GetAttribute("SegId"));
                        // The inner loop reads until the matching CdataInfo end tag, so the outer
                        // loop resumes after this element.
                        while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != "CdataInfo")
                        {
                            xmlReader.Read();
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "SourceInCData")
                            {
                                xmlReader.Read();
                                cdataInfos.Last().SourceSurroundedByCData = bool.Parse(xmlReader.Value);
                            }
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "TargetInCData")
                            {
                                xmlReader.Read();
                                cdataInfos.Last().TargetSurroundedByCData = bool.Parse(xmlReader.Value);
                            }
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "TargetEmpty")
                            {
                                xmlReader.Read();
                                cdataInfos.Last().TargetEmpty = bool.Parse(xmlReader.Value);
                            }
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "SourceImported")
                            {
                                xmlReader.Read();
                                cdataInfos.Last().SourceHasImportableContent = bool.Parse(xmlReader.Value);
                            }
                        }
                    }
                }
            }
            return cdataInfos;
        }

        public static string CreateFilePath(string folder)
        {
            return Path.Combine(folder, CDataHandler.FileName);
        }

        /// <summary>
        /// Flags for one segment position; a SegmentId of -1 means no id has been assigned.
        /// </summary>
        public class CDataProps
        {
            public int SegmentId = -1;
            public bool SourceSurroundedByCData = false;
            public bool TargetSurroundedByCData = false;
            public bool TargetEmpty = false;
            public bool SourceHasImportableContent = true;

            public CDataProps(bool sourceSurrounded, bool targetSurrounded, bool targetEmpty, bool sourceEmpty, int segId = -1)
            {
                SourceSurroundedByCData = sourceSurrounded;
                TargetSurroundedByCData = targetSurrounded;
                TargetEmpty = targetEmpty;
                SourceHasImportableContent = sourceEmpty;
                SegmentId = segId;
            }
        }
    }
}
