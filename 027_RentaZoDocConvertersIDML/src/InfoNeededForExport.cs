/*
 * Keeps two kinds of state between import and export: hidden-text elements keyed by id and a list
 * of story file names, both persisted as infoNeededForExport.xml in a working directory.
 * ExportInfoAsXml writes each list under an InfoNeededForExport root, and only when it is
 * non-empty. GetInfoNeededForExport reads the file back, or returns null when it does not exist.
 * GetSavedStoryNames uses the stored names to locate story files under a folder and falls back to
 * Styles.xml and Story*.xml when none were stored. All file access goes through
 * DocConverterFileSystem.Default.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.IDML
{
    internal class InfoNeededForExport
    { 
        /// <summary>
        /// Ids are unique because AddHiddentTextContent throws on a repeat.
        /// </summary>
        private Dictionary<string, IdmlElement> hiddenTextList = new Dictionary<string, IdmlElement>();
        /// <summary>
        /// Keeps insertion order, which both the export and GetSavedStoryNames follow; duplicates
        /// are rejected.
        /// </summary>
        private List<string> storyFileList = new List<string>();
        private readonly IFileSystem fileSystem;
        private const string exportFileName = "infoNeededForExport.xml";
        private const string infoNeededForExportElement = "InfoNeededForExport";
        private const string hiddenTextListElement = "HiddenTextList";
        private const string hiddenTextElement = "HiddenTextElement";
        private const string hiddenTextIdAttribute = "id";
        private const string storyFileListElement = "StoryFileNameList";
        private const string storyFileElement = "StoryFileName";
        private const string storyFileNameAttribute = "name";

        public InfoNeededForExport()
		{
            fileSystem = DocConverterFileSystem.Default;
		}

        /// <summary>
        /// The argument is a directory; the file name is appended with the platform separator, so
        /// "work" becomes "work/infoNeededForExport.xml" on a '/' platform.
        /// </summary>
        public static InfoNeededForExport GetInfoNeededForExport(string path)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            string path2 = path;
            char directorySeparatorChar = Path.DirectorySeparatorChar;
            string path3 = path2 + directorySeparatorChar + exportFileName;
            if (fileSystem.File.Exists(path3))
            {
                InfoNeededForExport infoNeededForExport = new InfoNeededForExport();
                infoNeededForExport.importInfoNeededForExport(path3);
                return infoNeededForExport;
            }
            return null;
        }

        /// <summary>
        /// Only HiddenTextElement and StoryFileName elements are acted on; the root and list
        /// wrappers match the Element case and are ignored. Any node type not listed, such as a
        /// comment, throws ApplicationException. With DtdProcessing.Prohibit, a DTD makes the
        /// reader throw.
        /// </summary>
        private void importInfoNeededForExport(string importFilePath)
        {
            using (FileSystemStream exportFile = fileSystem.File.OpenRead(importFilePath))
            {
                using (XmlTextReader xtr = new XmlTextReader(exportFile))
                {
                    xtr.DtdProcessing = DtdProcessing.Prohibit;
                    // EOF is checked before Read, so the last Read at the end of input returns a
                    // None node, which the switch ignores.
                    while (!xtr.EOF)
                    {
                        xtr.Read();
                        switch (xtr.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (xtr.LocalName == hiddenTextElement)
                                {
                                    importHiddenTextElement(xtr);
                                }
                                if (xtr.LocalName == storyFileElement)
                                {
                                    importStoryFileElement(xtr);
                                }
                                break;
                            case XmlNodeType.XmlDeclaration:
                            case XmlNodeType.None:
                            case XmlNodeType.ProcessingInstruction:
                            case XmlNodeType.Text:
                            case XmlNodeType.CDATA:
                            case XmlNodeType.Whitespace:
                            case XmlNodeType.SignificantWhitespace:
                            case XmlNodeType.EndElement: break;
                            default: throw new System.ApplicationException();
                        }
                    }
                }
            }
        }

        private void importHiddenTextElement(XmlTextReader reader)
        {
            string hiddenTextId = reader.GetAttribute(hiddenTextIdAttribute);
            if (reader.IsEmptyElement == false)
            {
                // Reads forward to the matching end tag and parses each HiddenText child as an
                // element. A second HiddenText under the same id throws through the duplicate
                // check.
                while (!reader.EOF && !(reader.LocalName == hiddenTextElement && reader.NodeType == XmlNodeType.EndElement))
                {
                    reader.Read();
                    if(reader.LocalName == "HiddenText")
                    {
                        IdmlElement element = IdmlElement.ReadElement(reader, true);
                        AddHiddentTextContent(hiddenTextId, element);
                    }
                }
            }
            
        }

        /// <summary>
        /// A StoryFileName without a name attribute aborts the whole import.
        /// </summary>
        private void importStoryFileElement(XmlTextReader reader)
        {
            if (reader.GetAttribute(storyFileNameAttribute) != null)
            { 
                AddStoryFile(reader.GetAttribute(storyFileNameAttribute));
            }
            else
            {
                throw new Exception("Story file name missing from export info file.");
            }
        }

        /// <summary>
        /// Any existing file is deleted first, so the result holds only the current state. Both
        /// lists are written in the order importInfoNeededForExport can read back.
        /// </summary>
        public void ExportInfoAsXml(string workingDirectory)
        {
            string path = workingDirectory;
            var directorySeparatorChar = Path.DirectorySeparatorChar;
            var filePath = path + directorySeparatorChar + exportFileName;
            if (fileSystem.File.Exists(filePath))
            {
                fileSystem.File.Delete(filePath);
            }
            using (FileSystemStream infoNeededForExportFileStream = fileSystem.File.Create(filePath))
            {
                using (XmlTextWriter xtw = new XmlTextWriter(new StreamWriter(infoNeededForExportFileStream)))
                {
                    xtw.Formatting = Formatting.Indented;
                    xtw.WriteStartDocument();
                    xtw.WriteStartElement(infoNeededForExportElement);
                    exportHiddenTextList(xtw);
                    exportStoryFileNameList(xtw);
                    xtw.WriteEndElement();
                    xtw.WriteEndDocument();
                    xtw.Close();
                }
            }
        }

        /// <summary>
        /// Each stored element is nested inside a HiddenTextElement carrying its id, the shape
        /// importHiddenTextElement expects.
        /// </summary>
        private void exportHiddenTextList(XmlTextWriter writer)
        {
            if (hiddenTextList.Count != 0)
            {
                writer.WriteStartElement(hiddenTextListElement);

                foreach (KeyValuePair<string, IdmlElement> hiddenMarker in hiddenTextList)
                {
                    writer.WriteStartElement(hiddenTextElement);
                    writer.WriteAttributeString(hiddenTextIdAttribute, hiddenMarker.Key);
                    hiddenMarker.Value.WriteToXml(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        private void exportStoryFileNameList(XmlTextWriter writer)
        {
            if (storyFileList.Count != 0)
            {
                writer.WriteStartElement(storyFileListElement);

                foreach (string storyFile in storyFileList)
                {
                    writer.WriteStartElement(storyFileElement);
                    writer.WriteAttributeString(storyFileNameAttribute, storyFile);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// A duplicate id throws instead of overwriting the stored element.
        /// </summary>
        public void AddHiddentTextContent(string id, IdmlElement content)
        {
            if (!hiddenTextList.ContainsKey(id))
            {
                hiddenTextList.Add(id, content);
            }
            else
            {
                throw new Exception("HiddenText tag with duplicate id!");
            }
        }

        /// <summary>
        /// Uses a case-sensitive linear check; a repeated name throws.
        /// </summary>
        public void AddStoryFile(string path)
        {
            if (!storyFileList.Contains(path))
            {
                storyFileList.Add(path);
            }
            else
            {
                throw new Exception("File name already added!");
            }
        }

        /// <summary>
        /// A missing id throws instead of returning null.
        /// </summary>
        public IdmlElement GetHiddenTextContent(string id)
        {
            if (hiddenTextList.ContainsKey(id))
            {
                return hiddenTextList[id];
            }
            else
            {
                throw new Exception("HiddenTextElement with given id not found.");
            }
        }

        /// <summary>
        /// Each stored name is used as a search pattern over all subdirectories, and the results
        /// are appended in stored order. A name with wildcards can therefore match several files.
        /// </summary>
        public List<string> GetSavedStoryNames(string folderPath)
        {
            List<string> storyList = new List<string>();
            if (storyFileList.Count != 0)
            {
                foreach (string storyName in storyFileList)
                {
                    storyList.AddRange(fileSystem.Directory.GetFiles(folderPath, storyName, SearchOption.AllDirectories));
                }
            }
            else
            {
                storyList.AddRange(fileSystem.Directory.GetFiles(folderPath, "Styles.xml", SearchOption.AllDirectories));
                storyList.AddRange(fileSystem.Directory.GetFiles(folderPath, "Story*.xml", SearchOption.AllDirectories));
            }
            return storyList;
        }
    }
}
