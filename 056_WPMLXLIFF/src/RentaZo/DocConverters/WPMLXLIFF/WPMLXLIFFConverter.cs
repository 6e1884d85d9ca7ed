using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.WPMLXLIFF {
    /// <summary>
    /// The WPML XLIFF filter (in no part; DocConverterNames.WPMLXLIFF names it, and the XLIFF filter's examination hands it
    /// the XLIFF files that WPML wrote): each trans-unit's source is read as pieces; each run of text and inline tags is a
    /// row (its label in the meta, the trans-unit's id as its context), what is neither stays in the file. The export
    /// writes each trans-unit's target: its rows' translations, and the other pieces as they were; the HTML that WPML puts
    /// in CDATA goes back as CDATA.
    /// </summary>
    public class WPMLXLIFFConverter : ParagraphBasedConverterBase {
        public const string ExtensionDescriptionConst = "WPML XLIFF files (*.xliff;*.xlf)";

        private const string SkeletonFile = "doc.mrd";

        public override bool IsBilingual => true;

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null) {
            return new WPMLXLIFFConfig();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration) {
            return configuration is WPMLXLIFFConfig;
        }

        public override string ToString() {
            return FilterConfigNames.WPMLXLIFF;
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase config) {
            if (!this.IsMyConfiguration(config))
                throw new Exception("The given configuration is not this filter's configuration.");
            pbio.ProgressListener.MaxProgress = 100;

            XmlDocument doc = load(pbio.FilePath);
            List<XmlElement> transUnits = transUnitsOf(doc);
            var sections = new List<TranslatableSection>();
            int label = 1;
            for (int i = 0; i < transUnits.Count; i++) {
                foreach (TransUnitPieceCollection collection in readCollections(transUnits[i], ref label)) {
                    if (!isRow(collection))
                        continue;
                    SectionText source = new SectionText();
                    foreach (ITransUnitPiece piece in collection.TransUnitPieces) {
                        if (piece is TransUnitITag tag)
                            source.AppendITag(ITagHelper.CreateSectionTagFromElement(tag));
                        else
                            source.AppendString(piece.TargetText);
                    }
                    var section = new TranslatableSection(source, null, SectionSegmentationMode.SegmentSource, SectionSplitJoinMode.EverythingGoes, false);
                    SectionMeta meta = section.CreateNewMeta(false, source.Length, 0);
                    meta.PartLabels.Add(collection.LabelId);
                    meta.Context = collection.TransUnitId;
                    sections.Add(section);
                }
                pbio.ProgressListener.CurrentProgress = WPMLImportHelpers.ProgressToPercent(i + 1, transUnits.Count, 0, 70);
            }

            File.Copy(pbio.FilePath, Path.Combine(pbio.SkeletonStorageDir, SkeletonFile), true);
            XmlElement file = doc.GetElementsByTagName("file").OfType<XmlElement>().FirstOrDefault();
            Exception previewError;
            PreviewState preview = pbio.PreviewStorageDir == null ? PreviewState.NotSupported
                : PreviewGenerator.CreatePreview(pbio, sections, file?.GetAttribute("original"), out previewError);
            return new ParagraphBasedImportResult {
                Sections = sections,
                ConfigAfterImport = config,
                TagDefinition = TagDefinition.CreateEmpty(),
                PreviewSucceeded = preview
            };
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config) {
            XmlDocument doc = load(Path.Combine(docExportInfo.SkeletonStorageDir, SkeletonFile));
            // A row's translation by its label: the import gave each run of text a label of its own.
            var targets = new Dictionary<int, SectionText>();
            foreach (TranslatableSection section in sections)
                foreach (int partLabel in section.MetaList[0].PartLabels)
                    targets[partLabel] = section.Target ?? new SectionText();

            int label = 1;
            foreach (XmlElement transUnit in transUnitsOf(doc)) {
                List<TransUnitPieceCollection> collections = readCollections(transUnit, ref label);
                bool cdata = collections.SelectMany(c => c.TransUnitPieces).OfType<TransUnitPiece>().Any(p => p.Origin == TransUnitPiece.OriginType.HTML);
                var sw = new StringWriter();
                using (var writer = new XmlTextWriter(sw)) {
                    foreach (TransUnitPieceCollection collection in collections) {
                        if (isRow(collection) && targets.TryGetValue(collection.LabelId, out SectionText target))
                            writeTarget(writer, target, cdata);
                        else
                            writePieces(writer, collection.TransUnitPieces, cdata);
                    }
                }
                XmlElement targetElement = transUnit.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "target");
                if (targetElement == null) {
                    targetElement = doc.CreateElement("target", transUnit.NamespaceURI);
                    XmlElement source = transUnit.ChildNodes.OfType<XmlElement>().First(e => e.LocalName == "source");
                    transUnit.InsertAfter(targetElement, source);
                }
                targetElement.InnerXml = sw.ToString();
            }

            using (var writer = new XmlTextWriter(docExportInfo.TargetPath, new UTF8Encoding(false)))
                doc.Save(writer);
        }

        private static XmlDocument load(string path) {
            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            using (var reader = new XmlTextReader(path) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })
                doc.Load(reader);
            return doc;
        }

        private static List<XmlElement> transUnitsOf(XmlDocument doc) {
            return doc.GetElementsByTagName("*").OfType<XmlElement>().Where(e => e.LocalName == "trans-unit").ToList();
        }

        /// <summary>
        /// A trans-unit's source split into collections: each run of text and inline tags, and each other piece, under a
        /// label of its own (counted through the document, from 1).
        /// </summary>
        private static List<TransUnitPieceCollection> readCollections(XmlElement transUnit, ref int label) {
            string id = transUnit.GetAttribute("id");
            if (id.Length == 0)
                throw new InvalidDataException("Trans-unit tag without id attribute.");
            var collections = new List<TransUnitPieceCollection>();
            XmlElement source = transUnit.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "source");
            if (source == null)
                return collections;

            List<ITransUnitPiece> pieces;
            using (var reader = new WPMLXLIFFTextReader(new StringReader(source.OuterXml))) {
                reader.MoveToContent();
                pieces = reader.ReadPieces(id);
            }
            TransUnitPieceCollection current = null;
            foreach (ITransUnitPiece piece in pieces) {
                bool isText = piece.NodeType == XmlNodeType.Text || piece is TransUnitITag;
                if (current == null || !isText || !current.IsTextTypeCollection()) {
                    current = new TransUnitPieceCollection(id, label++);
                    collections.Add(current);
                }
                current.Add(piece);
            }
            return collections;
        }

        /// <summary>A run of text and tags with some text in it is a row; a run of white space or tags alone stays in the file.</summary>
        private static bool isRow(TransUnitPieceCollection collection) {
            return collection.IsTextTypeCollection()
                && collection.TransUnitPieces.Any(p => !(p is TransUnitITag) && !string.IsNullOrWhiteSpace(p.TargetText));
        }

        private static void writeTarget(XmlTextWriter writer, SectionText target, bool cdata) {
            var text = new StringBuilder();
            foreach (SectionChar ch in target.Chars) {
                if (ch.ITag == null) {
                    if (ch.Char.HasValue)
                        text.Append(ch.Char.Value);
                    continue;
                }
                writeText(writer, text, cdata);
                ITagHelper.WriteElementFromSectionTag(writer, ch.ITag);
            }
            writeText(writer, text, cdata);
        }

        private static void writeText(XmlTextWriter writer, StringBuilder text, bool cdata) {
            if (text.Length == 0)
                return;
            if (cdata)
                writer.WriteCData(text.ToString());
            else
                writer.WriteString(text.ToString());
            text.Clear();
        }

        /// <summary>The pieces of a collection the rows don't hold, written back as they were read.</summary>
        private static void writePieces(XmlTextWriter writer, List<ITransUnitPiece> pieces, bool cdata) {
            foreach (ITransUnitPiece piece in pieces) {
                if (piece is TransUnitITag tag)
                    ITagHelper.WriteElementFromTransUnitITag(writer, tag);
                else if (piece.NodeType == XmlNodeType.Comment)
                    writer.WriteComment(piece.TargetText);
                else if (piece.NodeType == XmlNodeType.Text)
                    writeText(writer, new StringBuilder(piece.TargetText), cdata && ((TransUnitPiece)piece).Origin == TransUnitPiece.OriginType.HTML);
            }
        }
    }
}
