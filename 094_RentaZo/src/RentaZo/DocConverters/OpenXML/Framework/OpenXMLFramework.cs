using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.XML;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.OpenXML.Framework
{
    /// <summary>
    /// The engine under the OpenXML converters (no part held it; written from the DOCX converter's calls).
    /// The package is unpacked into the storage folder; each pass (ProcessFile) reads a part token by token,
    /// asks the converter (ReactOnXmlToken) what to do and writes the result into the part's "mmq-" copy,
    /// which the SwapScope puts in place. Trans-units go to "rentazo-trans/trans.xml" in their converted
    /// form, with a "mmq-tu" placeholder in the part; the XML converter imports that file into segments and
    /// on export writes it back with the targets, and the placeholders are replaced by the reverted units.
    /// </summary>
    public class OpenXMLFramework : IOpenXMLFramework
    {
        public enum CompatibilityHandlingDuringImport
        {
            KeepAndImportBothBranches,
            KeepAndImportOnlyFallbackBranch,
            UseStandardFromAlternateContents,
            ImportOnlyIfCompatible,
            ImportMostRecentAlternateContent
        }

        private const string TransFile = "rentazo-trans/trans.xml";
        private const string PackageList = "rentazo-trans/package.lst";
        private const string NamespacesFile = "rentazo-trans/namespaces.xml";
        private const string PlaceholderName = "mmq-tu";
        private const string MqNamespace = "rentazo-mq";
        private readonly IOpenXMLConverter converter;
        private readonly string filePath;
        private XmlTextReader reader;
        private XmlTextWriter writer;
        private OpenXMLStack stack;
        private XmlTextWriter transWriter;
        private long transUnitIdCounter;
        private XMLConverter xmlConverter;
        private string[] transFiles = new string[0];

        public OpenXMLFramework(IOpenXMLConverter converter, string filePath, bool createPreview)
        {
            this.converter = converter;
            this.filePath = filePath;
            TemporaryFolder = converter.WorkingDirectory;
        }

        public OpenXMLFramework(IOpenXMLConverter converter) : this(converter, null, false) { }

        public IFileSystem FileSystem => converter.FileSystem;
        public string FilePath => filePath;
        public string TemporaryFolder { get; private set; }
        public ProcessedFileStack ProcessedFileStack { get; } = new ProcessedFileStack();
        public string TagNamespaceForLastStackEnrty => stack?.LastEntry?.Tag.TagNamespace;

        private string Full(string relPath) => Path.Combine(TemporaryFolder, relPath.Replace('/', Path.DirectorySeparatorChar));

        private string Rel(string fullPath) => fullPath.Substring(TemporaryFolder.Length).TrimStart(Path.DirectorySeparatorChar);

        private static string MmqPath(string relPath) =>
            Path.Combine(Path.GetDirectoryName(relPath), "mmq-" + Path.GetFileName(relPath));

        /// <summary>Unpacks the package; returns the XML parts under the converter's translatable directories.</summary>
        public string[] OpenDocument(ReadOnlyCollection<ImportTask> embeddedTasks, string storageFolder, IProgressContext listener)
        {
            TemporaryFolder = storageFolder;
            // What the storage folder holds before (a filter that hands on to this one keeps its own files there) is no part.
            string[] before = FileSystem.Directory.Exists(storageFolder) ? FileSystem.Directory.GetFiles(storageFolder, "*", SearchOption.AllDirectories) : new string[0];
            if (!ZipIOHelper.ExtractFile(filePath, storageFolder))
                throw new Exception(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"));
            // The package's own files, so that the export packs these and not the import's other files.
            string[] packageFiles = FileSystem.Directory.GetFiles(storageFolder, "*", SearchOption.AllDirectories).Except(before).Select(Rel).ToArray();
            FileSystem.Directory.CreateDirectory(Full("rentazo-trans"));
            FileSystem.File.WriteAllLines(Full(PackageList), packageFiles);
            transFiles = converter.TranslatableDirectories
                .Where(TempFolderContainsDir)
                .SelectMany(GetXmlFilesFromDir).Distinct().ToArray();
            return transFiles;
        }

        /// <summary>Keeps an untouched copy of the parts ("*.orig") beside them.</summary>
        public void CreateSafeCopy(string[] files)
        {
            foreach (string f in files)
                FileSystem.File.Copy(Full(f), Full(f) + ".orig", true);
        }

        public SwapScope GetSwapScope() => new SwapScope(TemporaryFolder);

        public EraseProcessedFileScope GetEraseProcessedFileScope() => new EraseProcessedFileScope(null, TemporaryFolder, false);

        public bool TempFolderContains(string relPath) => FileSystem.File.Exists(Full(relPath));

        public bool TempFolderContainsDir(string relPath) => FileSystem.Directory.Exists(Full(relPath));

        public string[] GetXmlFilesFromDir(string relDir)
        {
            if (!TempFolderContainsDir(relDir))
                return new string[0];
            return FileSystem.Directory.GetFiles(Full(relDir), "*.xml", SearchOption.AllDirectories)
                .Where(f => !Path.GetFileName(f).StartsWith("mmq-"))
                .Select(Rel).ToArray();
        }

        public XmlTextReader GetXmlReader(string relPath) => new XmlTextReader(FileSystem.File.OpenRead(Full(relPath))) { XmlResolver = null };

        public XmlTextWriter GetXmlWriter(string relPath)
        {
            FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(Full(relPath)));
            return new XmlTextWriter(FileSystem.File.Create(Full(relPath)), new System.Text.UTF8Encoding(false));
        }

        /// <summary>
        /// One pass over a part: every token goes to the converter; what it answers decides whether the
        /// token is copied, dropped (with or without its children), or left to the converter (which reads
        /// the node and writes its substitution). The result is the part's "mmq-" copy.
        /// </summary>
        public void ProcessFile(string relPath, string rootQName, ProgressHandler progressHandler)
        {
            // The converter may process another part while it reacts to a token (ProcessedFileStack): the outer
            // part's reader, writer and stack are taken up again afterwards.
            var outer = (reader, writer, stack);
            ProcessedFileStack.FileProcessingStarted(relPath);
            stack = new OpenXMLStack();
            using (reader = GetXmlReader(relPath))
            using (writer = GetXmlWriter(MmqPath(relPath)))
            try
            {
                reader.WhitespaceHandling = WhitespaceHandling.All;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element || reader.NodeType == XmlNodeType.EndElement)
                        stack.ProcessXmlToken(reader);
                    // Taken before the converter reacts: one that reads the whole element leaves the reader on its end tag.
                    bool isOpen = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
                    XmlResponse response = converter.ReactOnXmlToken(reader, stack);
                    // A converter that looked at an attribute may leave the reader on it.
                    if (reader.NodeType == XmlNodeType.Attribute)
                        reader.MoveToElement();
                    switch (response)
                    {
                        case XmlResponse.Interesting_CallMeBack:
                        case XmlResponse.Ignored:
                            converter.HandleInterestingContent(reader);
                            PopIfConsumed(isOpen);
                            break;
                        case XmlResponse.Interesting_CopyAndCallMeBack:
                            CopyToken(reader, writer, false);
                            converter.HandleInterestingContent(reader);
                            break;
                        case XmlResponse.UnInteresting_StepInto_ClearAttributes:
                        case XmlResponse.RemovedAttribuites:
                            CopyToken(reader, writer, true);
                            break;
                        case XmlResponse.UnInteresting_SkipWholeTag:
                        case XmlResponse.IgnoredWithChildren:
                        case XmlResponse.RemovedTag:
                            CopySubtree(true);
                            break;
                        case XmlResponse.RemoveElement:
                            CopySubtree(false);
                            break;
                        case XmlResponse.ElementRemovalHandled:
                        case XmlResponse.FormatData:
                            PopIfConsumed(isOpen);
                            break;
                        case XmlResponse.UnInteresting_RemoveToken:
                            break;
                        default:
                            CopyToken(reader, writer, false);
                            break;
                    }
                }
            }
            finally
            {
                writer.Flush();
                (reader, writer, stack) = outer;
            }
            if (transWriter != null)
                transWriter.Flush();
            ProcessedFileStack.FileProcessingEnded(relPath);
            progressHandler?.PassFinished();
        }

        /// <summary>Copies (or drops) the element with its children, leaving the reader on its end tag.</summary>
        private void CopySubtree(bool copy)
        {
            bool open = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
            int depth = reader.Depth;
            do
            {
                if (copy)
                    CopyToken(reader, writer, false);
            } while (open && reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth));
            if (open)
            {
                if (copy)
                    CopyToken(reader, writer, false);
                stack.ProcessXmlToken(reader);
            }
        }

        /// <summary>A converter that read the whole node leaves the reader on its end tag: the stack closes it.</summary>
        private void PopIfConsumed(bool wasOpen)
        {
            if (wasOpen && reader.NodeType == XmlNodeType.EndElement)
                stack.ProcessXmlToken(reader);
        }

        private void CopyToken(XmlTextReader reader, XmlTextWriter writer, bool clearAttributes)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    bool empty = reader.IsEmptyElement;
                    string[] cleared = clearAttributes ? converter.ClearAttributes ?? new string[0] : new string[0];
                    if (reader.MoveToFirstAttribute())
                    {
                        do
                        {
                            if (!cleared.Contains(reader.Name))
                                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                        } while (reader.MoveToNextAttribute());
                        reader.MoveToElement();
                    }
                    if (empty)
                        writer.WriteEndElement();
                    break;
                case XmlNodeType.EndElement:
                    writer.WriteFullEndElement();
                    break;
                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;
                case XmlNodeType.Comment:
                    writer.WriteComment(reader.Value);
                    break;
                case XmlNodeType.CDATA:
                    writer.WriteCData(reader.Value);
                    break;
                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.ProcessingInstruction:
                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                    break;
            }
        }

        public TransUnitElement ReadXMLNodeIntoElement() => (TransUnitElement)TransUnitElement.ReadFromStream(reader);

        public LinearizedElementCollection.ElementScope ReadXMLNodeIntoLinearizionScope() =>
            new LinearizedElementCollection.ElementScope
            {
                OriginalNamespacesScope = reader.GetNamespacesInScope(XmlNamespaceScope.All),
                Element = ReadXMLNodeIntoElement()
            };

        public TransUnitText ReadXMLNodeIntoText() => new TransUnitText(reader.IsEmptyElement ? string.Empty : reader.ReadString());

        public void WriteSubstitutionElement(ITransUnitObject comm, IDictionary<string, string> namespacesInOriginScope = null) =>
            comm.WriteSimpleXmlForm(writer, namespacesInOriginScope);

        public void WriteSubstitutionElements(List<ITransUnitObject> elements)
        {
            foreach (ITransUnitObject o in elements)
                WriteSubstitutionElement(o);
        }

        /// <summary>The unit goes to the trans file in the converter's converted form; the part keeps its id.</summary>
        public void HandleTransUnitFinished(TransUnit tu, List<TransUnitAttribute> specialAtts)
        {
            if (transWriter == null)
            {
                transWriter = GetXmlWriter(TransFile);
                transWriter.WriteStartElement("rentazo-trans");
                // The converted form names the converter's own tags with the "mq" prefix (a tab is "mq:ch").
                transWriter.WriteAttributeString("xmlns", "mq", null, MqNamespace);
            }
            long id = ++transUnitIdCounter;
            converter.SaveTransUnitConvertedForm(tu, transWriter, id);
            writer.WriteStartElement(PlaceholderName);
            writer.WriteAttributeString("id", id.ToString());
            foreach (TransUnitAttribute a in specialAtts ?? new List<TransUnitAttribute>())
                writer.WriteAttributeString(a.Name, a.Value);
            writer.WriteEndElement();
        }

        public void FilePreprocessionFinished()
        {
            if (transWriter == null)
                return;
            transWriter.WriteEndElement();
            transWriter.Close();
            transWriter = null;
        }

        /// <summary>
        /// The trans file is read by the XML filter: trans-units are its segments' blocks and every other
        /// element of the converted form is an inline tag whose "val" keeps its native form.
        /// </summary>
        public void InitializeXMLConverter(IProgressContext listener)
        {
            FilePreprocessionFinished();
            if (!TempFolderContains(TransFile))
                using (XmlTextWriter w = GetXmlWriter(TransFile)) { w.WriteStartElement("rentazo-trans"); w.WriteEndElement(); }
            // The converter's own XML configuration (IOpenXMLConverterConfiguration) with every other element
            // name of the converted form added as an inline tag ("struct-" ones as structural tags).
            var config = new XmlFilterConfiguration_v2();
            XmlFilterConfiguration_v2 own = (converter.Configuration as IOpenXMLConverterConfiguration)?.XMLConfiguration;
            if (own != null)
                config.CopyData(own);
            var known = new HashSet<string>(((List<XmlTag_v2>)config.TagList).Select(t => t.Name));
            var found = new Dictionary<string, HashSet<string>>();
            using (XmlTextReader r = GetXmlReader(TransFile))
                while (r.Read())
                    if (r.NodeType == XmlNodeType.Element && r.Depth > 1 && !known.Contains(r.Name))
                    {
                        if (!found.TryGetValue(r.Name, out HashSet<string> atts))
                            found[r.Name] = atts = new HashSet<string>();
                        while (r.MoveToNextAttribute())
                            atts.Add(r.Name);
                    }
            foreach (var f in found)
                foreach (XmlFilterConfiguration_v2 c in new[] { config, own }.Where(c => c != null))
                {
                    // The converter's configuration lists them too: the document's tag definition and its export read it.
                    var tag = new XmlTag_v2(f.Key) { Inline = !f.Key.StartsWith("struct-") };
                    tag.AddAttributes(f.Value.ToArray());
                    c.AddHandledTag(tag);
                }
            // The file type (docx) tells the XML filter how formatting tags are read and written back.
            xmlConverter = new XMLConverter { Configuration = config, ProgressListener = listener, FileType = config.XmlType };
            xmlConverter.OnProgressChanged += (max, progress) => XmlProgress = progress;
            xmlConverter.WorkingDirectory = Path.Combine(TemporaryFolder, "rentazo-trans");
            xmlConverter.WorkingFileName = "trans.xml";
        }

        public int XmlProgress { get; private set; }

        /// <summary>Returns the length (progress units) of the trans file.</summary>
        public int StartXmlImport()
        {
            // The namespaces the converter took off the converted form's elements stay with the document: its export puts them back.
            using (XmlTextWriter w = GetXmlWriter(NamespacesFile))
                converter.RemovedNamespaces.Save(w);
            xmlConverter.OpenDocument(Full(TransFile), null);
            return (int)(FileSystem.FileInfo.New(Full(TransFile)).Length);
        }

        public char GetNextChar() => xmlConverter.GetNextChar();
        public ExITag FillTag(ExITag tagToBeFilled) => xmlConverter.FillTag(tagToBeFilled);
        public ExChangeTrackInfo FillChangeTrackInfo(ExChangeTrackInfo ctInfo) => xmlConverter.FillChangeTrackInfo(ctInfo);
        public SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset) =>
            xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);

        public void ImportFinished() => xmlConverter?.ImportFinished();

        public void CleanupAfterException()
        {
            transWriter?.Close();
            transWriter = null;
            xmlConverter?.CleanupAfterException();
        }

        /// <summary>Preview copies are not made by this engine; the folder's "mmq-" leftovers are removed.</summary>
        public void RemoveUnnecessaryPrevFiles(string previewFolderName)
        {
            if (FileSystem.Directory.Exists(previewFolderName))
                foreach (string f in FileSystem.Directory.GetFiles(previewFolderName, "mmq-*", SearchOption.AllDirectories))
                    FileSystem.File.Delete(f);
        }

        /// <summary>
        /// The XML filter writes the targets into the trans file; each part's placeholders are replaced by the
        /// converter's reverted form of its unit, the converter post-processes the parts, and the package is zipped.
        /// </summary>
        public List<ErrorWarningDescription> ExportDocument(ExSegmentCollection segmentedText, string targetPath, DocumentExportInfo docExportInfo,
            List<string> skipFiles, IProgressContext listener)
        {
            var warnings = new List<ErrorWarningDescription>();
            if (TempFolderContains(NamespacesFile))
                using (XmlTextReader r = GetXmlReader(NamespacesFile))
                {
                    r.MoveToContent();
                    converter.RemovedNamespaces = RemovedNamespaceBag.Load(r);
                }
            InitializeXMLConverter(listener);
            string exportedTrans = Full(TransFile) + ".exported";
            xmlConverter.ExportDocument(segmentedText, null, exportedTrans, docExportInfo);
            var units = new Dictionary<string, XmlNode>();
            var doc = new XmlDocument();
            doc.Load(exportedTrans);
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
                if (n.NodeType == XmlNodeType.Element)
                    units[n.Attributes["id"].Value] = n;
            var preloaded = new Dictionary<string, TransUnit>();
            string[] parts = transFiles.Length > 0 ? transFiles : converter.TranslatableDirectories.SelectMany(GetXmlFilesFromDir).Distinct().ToArray();
            parts = converter.SortFiles(parts.Where(p => !skipFiles.Contains(MmqPath(p))).ToArray());
            using (SwapScope swap = GetSwapScope())
                foreach (string part in parts)
                {
                    RevertPart(part, units, preloaded, warnings);
                    swap.AddFile(part);
                }
            // The converter gets the translated parts under their "mmq-" names.
            converter.PostprocessExportedFiles(parts.Select(MmqPath).ToArray(), out List<ErrorWarningDescription> post);
            if (post != null)
                warnings.AddRange(post);
            FileSystem.File.Delete(exportedTrans);
            // The package's files and the parts the converter added in the package's folders.
            var listed = new HashSet<string>(FileSystem.File.ReadAllLines(Full(PackageList)));
            var folders = new HashSet<string>(listed.Where(f => f.Contains(Path.DirectorySeparatorChar)).Select(f => f.Split(Path.DirectorySeparatorChar)[0]));
            using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out string package))
            {
                foreach (string rel in FileSystem.Directory.GetFiles(TemporaryFolder, "*", SearchOption.AllDirectories).Select(Rel))
                {
                    if (!listed.Contains(rel) && (!folders.Contains(rel.Split(Path.DirectorySeparatorChar)[0])
                        || rel.EndsWith(".orig") || Path.GetFileName(rel).StartsWith("mmq-")))
                        continue;
                    string dest = Path.Combine(package, rel);
                    FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    FileSystem.File.Copy(Full(rel), dest, true);
                }
                converter.PostprocessEntirePackage(FileSystem.Directory.GetFiles(package, "*", SearchOption.AllDirectories));
                ZipIOHelper.CompressDirectory(package, targetPath);
            }
            return warnings;
        }

        private void RevertPart(string part, Dictionary<string, XmlNode> units, Dictionary<string, TransUnit> preloaded, List<ErrorWarningDescription> warnings)
        {
            using (XmlTextReader r = GetXmlReader(part))
            using (XmlTextWriter w = GetXmlWriter(MmqPath(part)))
            {
                r.WhitespaceHandling = WhitespaceHandling.All;
                while (r.Read())
                {
                    if (r.NodeType != XmlNodeType.Element || r.Name != PlaceholderName)
                    {
                        CopyToken(r, w, false);
                        continue;
                    }
                    string id = r.GetAttribute("id");
                    var atts = new List<TransUnitAttribute>();
                    while (r.MoveToNextAttribute())
                        if (r.Name != "id")
                            atts.Add(new TransUnitAttribute(r.Name, null, r.Value));
                    using (var ur = new XmlTextReader(new StringReader(units[id].OuterXml)))
                    {
                        ur.MoveToContent();
                        TransUnit tu = converter.LoadConvertedForm(ur, id, out List<ErrorWarningDescription> found, atts, false, preloaded);
                        if (found != null)
                            warnings.AddRange(found);
                        converter.SaveTransUnitRevertedForm(tu, w, false, id);
                    }
                }
            }
        }
    }
}
