/*
 * Collects an XML file and, transitively, the relative files named by href on its import or
 * include elements, as long as each resolved path lies under the first file's folder. The public
 * method's list is both the result and the work queue, and the private overload scans one file and
 * appends new full paths to it. A path outside that folder empties the list, which ends the scan
 * and gives a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XML
{
    class XsltReferenceListFinder
    {
        internal static string[] GetReferencedFiles(string filepath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            // The loop reads Count on every pass, so files added while entry i is scanned are
            // scanned later in turn.
            List<string> foundReferences = new List<string> { filepath };
            string compulsoryBasePath = Path.GetDirectoryName(filepath);
            for (int i = 0; i < foundReferences.Count; i++)
            {
                // An unreadable or malformed file is skipped, and paths found before the error
                // stay in the list.
                try
                {
                    GetReferencedFiles(foundReferences[i], foundReferences, compulsoryBasePath, fileSystem);
                    // An empty list is how the scan reports a reference outside the base folder.
                    if (foundReferences.Count == 0)
                    {
                        return null;
                    }
                }
                catch (IOException)
                { 
                }
                catch (XmlException)
                { 
                }
            }
            return foundReferences.ToArray();
        }

        private static void GetReferencedFiles(string filepath, List<string> foundReferences, string compulsoryBasePath, IFileSystem fileSystem)
        {
            using (FileSystemStream fs = fileSystem.File.OpenRead(filepath))
            using (XmlTextReader xmlreader = new XmlTextReader(fs))
            {
                // With no resolver, DTDs and external entities are not fetched during reading.
                xmlreader.XmlResolver = null;
                while (!xmlreader.EOF && foundReferences.Count > 0)
                {
                    xmlreader.Read();
                    if (xmlreader.LocalName == "import" || xmlreader.LocalName == "include")
                    {
                        if (xmlreader.NodeType == XmlNodeType.Element && xmlreader.MoveToAttribute("href")
                            && !Path.IsPathRooted(xmlreader.Value) && !Uri.TryCreate(xmlreader.Value, UriKind.Absolute, out _))
                        {
                            // A relative href resolves against the including file's folder, so
                            // "lib/a.xsl" inside "C:\x\main.xsl" becomes "C:\x\lib\a.xsl".
                            string foundFilePath = Path.Combine(Path.GetDirectoryName(filepath), xmlreader.Value);
                            IFileInfo foundFile = fileSystem.FileInfo.New(foundFilePath);
                            if (!foundReferences.Contains(foundFile.FullName))
                            {
                                if (foundFile.FullName.Contains(compulsoryBasePath + Path.DirectorySeparatorChar))
                                {
                                    foundReferences.Add(foundFile.FullName);
                                }
                                else
                                {
                                    foundReferences.Clear();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
