/*
 * Merges per-language exports into one multilingual XML file. The first export is the base
 * document; for each other export, the import rules of that export's language select content nodes
 * by XPath in both documents, and the inner XML is copied across by position. The merged document
 * then has nodes listed as completed removed, is rewritten node by node so that root namespace
 * attributes and mq:ch elements come out in their final form, and finally gets its stored DTD text
 * put back in.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using RentaZo.DocConverters.MuLiXML.ConfigPopulation;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Wmhelp.XPath2;


namespace RentaZo.DocConverters.MuLiXML
{
    public partial class MuLiXMLConfig
    {
        /// <summary>
        /// Prepare the files to be unified.
        /// </summary>
        /// <param name="targetFilePath">the unified output filepath</param>
        /// <param name="files">the paths of the target-language skeleton files to be merged.</param>
        /// <param name="progressContext"></param>
        public void UniteExports(string targetFilePath, List<ExportUnitBase.Document> files,
            IProgressContext progressContext)
        {
            // The progress context is not passed on; the whole merge runs in doUnification.
            doUnification(targetFilePath, files);
        }

        private void doUnification(string targetFilePath,
            List<ExportUnitBase.Document> files)
        {
            // files[0] is the base and is opened with the configured input encoding; an empty list
            // throws here. The other exports are loaded with XmlDocument's own encoding detection
            // and wrapped with the Unicode code page.
            var doc1 = BasicDotNetExport.CreateXmlDocumentForExport(files[0].ExportPath, this.inputEncodingKey);
            namespaceManager = new XmlNamespaceManager(doc1.WrappedDocument.NameTable);
            namespaceManager.AddNamespace("mq", "mmq-mulixml");
            for (int docIdx = 1; docIdx < files.Count; docIdx++)
            {
                
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;

                using (Stream ss = fileSystem.File.OpenRead(files[docIdx].ExportPath))
                    xdoc.Load(ss);

                var dw = new XmlDocumentWrapper(xdoc, Encoding.Unicode.CodePage);
                // Only rules whose RentaZoLanguageCode equals this export's LangCode apply, so an
                // export with no matching rule contributes nothing.
                var rules = importRules.Where(p => p.RentaZoLanguageCode == files[docIdx].LangCode).ToList();
                foreach (var rule in rules)
                {


                    var q = doc1.SelectNodes(rule.ContentXPath);
                    var q2 = dw.SelectNodes(rule.ContentXPath);

                    // Nodes are paired by position, so both documents must yield the same count
                    // for a rule; otherwise the merge stops before any output file is written.
                    if (q.Count != q2.Count)
                    {
                        throw new Exception("Different number of content nodes for the same rule.");

                    }

                    for (int i = 0, l = q.Count; i < l; i++)
                    {
                        ((IHasXmlNode)q[i]).GetNode().InnerXml = ((IHasXmlNode)q2[i]).GetNode().InnerXml;
                    }
                }
            }
            var stoShortPath = MuLiXmlFileInfo.CreateFilePath(files[0].SkeletonStorageDir);
            MuLiXmlFileInfo fInfo = MuLiXmlFileInfo.ReadFromFile(stoShortPath);
                    
            postProcessContent(doc1, targetFilePath, fInfo, files[0].SkeletonStorageDir);
        }

        private static void postProcessContent(XmlDocumentWrapper doc, string outputPath, MuLiXmlFileInfo fileInfo, string skeletonDir)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            var encoding = Encoding.GetEncoding(doc.CodePage);

            // A UTF-8 base is written without a byte order mark when the original file had none,
            // since Encoding.UTF8 itself writes one.
            if (encoding.Equals(Encoding.UTF8) && !fileInfo.HasBom)
            {
                encoding = new UTF8Encoding(false);
            }

            // Completed nodes are removed before the document is serialized, so they never reach
            // the output.
            dropCompletedNodes(doc, fileInfo.CompletedXPaths);

            

            var w = new StringReader(doc.WrappedDocument.OuterXml);
            using (XmlTextReader xtr = new XmlTextReader(w))
            {
                using (var fs = fileSystem.File.Create(outputPath))
                {
                    using (XmlTextWriter xtw = new XmlTextWriter(fs, encoding))
                    {
                        bool readnew = true;
                        bool firstelement = false;
                        while (!xtr.EOF)
                        {
                            if (readnew)
                                xtr.Read();
                            // WriteNode already moves the reader past the node it copies, so
                            // readnew is turned off after it to avoid skipping a node.
                            readnew = true;
                            switch (xtr.NodeType)
                            {
                                case XmlNodeType.Element:
                                    // Only the first element with content, normally the root, is
                                    // rebuilt by hand. If the mq:hadnsdeclaration marker is there,
                                    // the marker and xmlns:mq are dropped; if not, every attribute
                                    // is copied. In both cases the placeholder attribute is
                                    // written back as xmlns.
                                    if (!firstelement && !xtr.IsEmptyElement) //the first mulixml element only
                                    {
                                        firstelement = true;
                                        bool addxmlns = false;
                                        if (xtr.MoveToAttribute("mq:hadnsdeclaration"))
                                            xtr.MoveToElement();
                                        else
                                            addxmlns = true; //the original didn't have ns
                                        xtw.WriteStartElement(xtr.Name);
                                        while (xtr.MoveToNextAttribute())
                                        {
                                            if (xtr.Name == "xmlnsRentaZoDoesNotAllowDefaultNamespace28374s")
                                                xtw.WriteAttributeString("xmlns", xtr.Value);
                                            else if (!addxmlns && (xtr.Name == "xmlns:mq" || xtr.Name == "mq:hadnsdeclaration"))
                                                continue;
                                            else
                                                xtw.WriteAttributeString(xtr.Name, xtr.Value);
                                        }
                                    }
                                    else if (xtr.Name == "mq:ch")
                                    {
                                        string val = xtr.GetAttribute("val");
                                        // A blank val keeps the mq:ch element as it is; otherwise
                                        // it becomes an entity reference with that name, so val
                                        // "nbsp" is written as &nbsp;.
                                        if (val.Trim().Length == 0)
                                            StaticMethods.WriteElement(xtw, xtr);
                                        else
                                            xtw.WriteEntityRef(xtr.GetAttribute("val"));
                                    }
                                    else
                                    {
                                        StaticMethods.ChangeAttributeName(xtr, xtw, "xmlnsRentaZoDoesNotAllowDefaultNamespace28374s", "xmlns", false);
                                    }
                                    break;
                                default:
                                    xtw.WriteNode(xtr, false);
                                    readnew = false;
                                    break;

                            }
                        }
                    }
                }
            }       

            // The DTD is inserted only after the writer has closed the file, because AddDTDInfo
            // reads the finished file and writes it anew.
            AddDTDInfo(outputPath, skeletonDir);
        }

        internal static void AddDTDInfo(string filePath, string skeletonDir)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            var dtdInfo = DTDHandler.ReadDTDFromXml(DTDHandler.CreateFilePath(skeletonDir));
            // Line and Column are 1-based; a Line of -1 means no DTD was stored for this skeleton.
            if (dtdInfo.Line == -1)
                return;
            string[] lines = fileSystem.File.ReadAllLines(filePath);
            using (var fs = fileSystem.File.Create(filePath))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    for (int i = 0; i < dtdInfo.Line - 1; i++)
                        sw.WriteLine(lines[i]);
                    for (int i = 0; i < dtdInfo.Column - 1; i++)
                        sw.Write(lines[dtdInfo.Line - 1][i]);
                    sw.Write(dtdInfo.DTD);
                    // The target line gets its line break whether or not it is empty, so the text
                    // that follows stays on its own line.
                    if (lines[dtdInfo.Line - 1].Length == 0)
                        sw.WriteLine(lines[dtdInfo.Line - 1]);
                    else
                    {
                        for (int i = dtdInfo.Column - 1; i < lines[dtdInfo.Line - 1].Length; i++)
                            sw.Write(lines[dtdInfo.Line - 1][i]);
                        sw.WriteLine();
                    }
                    for (int i = dtdInfo.Line; i < lines.Length; i++)
                        sw.WriteLine(lines[i]);
                }
            }
        }

        private static void dropCompletedNodes(XmlDocumentWrapper doc, string[] xPaths)
        {
            if (xPaths == null)
                return;

            foreach (var xp in xPaths)
            {
                // Each path is evaluated with XPath 2.0 on the document as already changed, so
                // earlier removals can affect later paths; only the first matching node is
                // dropped.
                var n = doc.WrappedDocument.XPath2SelectSingleNode(xp);

                if (n != null)
                {
                    // An attribute has no parent node, so it is removed through its owner element;
                    // every other node is removed from its parent.
                    if (n is XmlAttribute)
                    {
                        var a = n as XmlAttribute;
                        a.OwnerElement.RemoveAttributeNode(a);
                    }
                    else
                    {
                        n.ParentNode.RemoveChild(n);
                    }
                }
            }
        }
    }
}
