using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace RentaZo.DocConverters.PPTX
{
    /// <summary>
    /// The PPTX filter (in no part; 148 names it, 191's MSPowerPointConverter drives it, its settings are
    /// <see cref="PPTXConverterConfiguration"/>). The presentation is read with the served DocumentFormat.OpenXml package
    /// into a converted form, a <c>para</c> element a text paragraph of the slides (and of their notes, when the settings
    /// import notes; hidden slides only when they import hidden slides), which the XML filter imports. The export has the
    /// XML filter write the translated form and puts each changed paragraph's translation into its first run (whose
    /// formatting it keeps; the paragraph's other runs, breaks and fields go). Slide masters, comments, sections and
    /// alternative texts are not imported.
    /// </summary>
    public class PPTXConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "Microsoft PowerPoint 2007-2019 (*.pptx, *.pptm)";

        private const string FormFile = "pptxform.xml";
        private const string MapFile = "pptxmap.txt";
        private const string SkeletonFile = "pptxskel.pptx";

        private readonly XMLConverter xmlConverter = new XMLConverter();
        private PPTXConverterConfiguration configuration;

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return this.configuration; }
            set { this.configuration = value as PPTXConverterConfiguration; }
        }

        public new int MaxProgress { get { return base.MaxProgress; } set { base.MaxProgress = value; } }
        public new int ProgressN { get { return base.ProgressN; } set { base.ProgressN = value; } }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new PPTXConverterConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is PPTXConverterConfiguration;
        }

        public override bool AvailableForNewFilterConfigResourceCreation => true;

        public override string ToString()
        {
            return "PPTX Filter";
        }

        /// <summary>The XML filter's settings for the converted form: every paragraph a block of text.</summary>
        private static XmlFilterConfiguration_v2 formConfiguration()
        {
            return (XmlFilterConfiguration_v2)new XMLConverter().GetDefaultConfiguration();
        }

        private void setUpXmlConverter()
        {
            this.xmlConverter.WorkingDirectory = this.workingDirectory;
            this.xmlConverter.WorkingFileName = this.workingFileName;
            this.xmlConverter.SetProgressListener(this.ProgressListener);
            this.xmlConverter.LanguagePair = this.languagePair;
            this.xmlConverter.CanEmitBreakingWS = this.CanEmitBreakingWS;
            this.xmlConverter.Configuration = formConfiguration();
            this.xmlConverter.FileType = XmlType.normal;
        }

        /// <summary>
        /// The text paragraphs the settings import, in slide order: a map line each ("slide index, S or N, paragraph
        /// index in the slide or its notes").
        /// </summary>
        private List<KeyValuePair<string, A.Paragraph>> paragraphs(PresentationDocument doc)
        {
            var config = this.configuration ?? new PPTXConverterConfiguration();
            var ret = new List<KeyValuePair<string, A.Paragraph>>();
            PresentationPart presentationPart = doc.PresentationPart ?? throw new InvalidDataException("The package has no presentation.");
            var slideIds = presentationPart.Presentation.SlideIdList?.Elements<P.SlideId>().ToList() ?? new List<P.SlideId>();
            for (int s = 0; s < slideIds.Count; s++)
            {
                if (!(presentationPart.GetPartById(slideIds[s].RelationshipId.Value) is SlidePart slidePart))
                {
                    continue;
                }
                if (slidePart.Slide.Show != null && !slidePart.Slide.Show.Value && !config.ImportHiddenSlides)
                {
                    continue;
                }
                var slideParagraphs = slidePart.Slide.Descendants<A.Paragraph>().ToList();
                for (int i = 0; i < slideParagraphs.Count; i++)
                {
                    ret.Add(new KeyValuePair<string, A.Paragraph>(s + "\tS\t" + i, slideParagraphs[i]));
                }
                if (config.ImportNotes && slidePart.NotesSlidePart?.NotesSlide != null)
                {
                    var noteParagraphs = slidePart.NotesSlidePart.NotesSlide.Descendants<A.Paragraph>().ToList();
                    for (int i = 0; i < noteParagraphs.Count; i++)
                    {
                        ret.Add(new KeyValuePair<string, A.Paragraph>(s + "\tN\t" + i, noteParagraphs[i]));
                    }
                }
            }
            return ret;
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            string formPath = Path.Combine(this.workingDirectory, FormFile);
            var map = new StringBuilder();
            try
            {
                using (var doc = PresentationDocument.Open(filePath, false))
                using (var writer = new XmlTextWriter(formPath, new UTF8Encoding(false)))
                {
                    writer.WriteStartElement("pptx");
                    foreach (var paragraph in this.paragraphs(doc))
                    {
                        if (string.IsNullOrWhiteSpace(paragraphText(paragraph.Value)))
                        {
                            continue;
                        }
                        writer.WriteElementString("para", paragraphText(paragraph.Value));
                        map.Append(paragraph.Key).Append('\n');
                    }
                    writer.WriteEndElement();
                }
            }
            catch (Exception e) when (e is OpenXmlPackageException || e is FileFormatException || e is InvalidDataException || e is XmlException)
            {
                throw new Exception(RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile"), e);
            }
            File.WriteAllText(Path.Combine(this.workingDirectory, MapFile), map.ToString());
            File.Copy(filePath, Path.Combine(this.workingDirectory, SkeletonFile), true);

            this.setUpXmlConverter();
            this.xmlConverter.CreatePreview = this.createPreview;
            this.xmlConverter.OpenDocument(formPath, importTask);
            this.MaxProgress = this.xmlConverter.MaxProgress;
        }

        /// <summary>
        /// A paragraph is the text of its runs and fields, a line break as a space.
        /// </summary>
        private static string paragraphText(A.Paragraph paragraph)
        {
            var text = new StringBuilder();
            foreach (var child in paragraph.ChildElements)
            {
                switch (child)
                {
                    case A.Run run: text.Append(run.Text?.Text); break;
                    case A.Field field: text.Append(field.Text?.Text); break;
                    case A.Break _: text.Append(' '); break;
                }
            }
            return text.ToString();
        }

        public override char GetNextChar()
        {
            this.ProgressN = this.xmlConverter.ProgressN;
            return this.xmlConverter.GetNextChar();
        }

        public override ExITag FillTag(ExITag tagToBeFilled)
        {
            return this.xmlConverter.FillTag(tagToBeFilled);
        }

        public override void ImportFinished()
        {
            this.xmlConverter.ImportFinished();
            this.previewCreationFailed = this.xmlConverter.PreviewCreationFailed;
        }

        /// <summary>The XML filter's segment part, by its id (191's MSPowerPointConverter calls it).</summary>
        public SegmentPartInfo ReplaceSegmentPart(string segmentPartStringID, int length, int offset)
        {
            return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
        {
            return this.ReplaceSegmentPart(segmentPartStringID, length, offset);
        }

        public override void Cancel()
        {
            base.Cancel();
            this.xmlConverter.Cancel();
            this.CleanupAfterException();
        }

        public override void CleanupAfterException()
        {
            this.xmlConverter.CleanupAfterException();
        }

        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            string translatedForm = Path.Combine(this.workingDirectory, "pptxform.translated.xml");
            this.setUpXmlConverter();
            this.xmlConverter.ExportDocument(segmentedText, status, translatedForm, docExportInfo, rows);

            var texts = new XmlDocument { PreserveWhitespace = true };
            texts.Load(translatedForm);
            var elements = texts.DocumentElement.ChildNodes.OfType<XmlElement>().ToList();
            var map = File.ReadAllLines(Path.Combine(this.workingDirectory, MapFile)).Where(l => l.Length > 0).ToList();
            if (map.Count != elements.Count)
            {
                throw new InvalidDataException("The document's skeleton does not match its presentation.");
            }

            File.Copy(Path.Combine(this.workingDirectory, SkeletonFile), targetPath, true);
            using (var doc = PresentationDocument.Open(targetPath, true))
            {
                var byKey = this.paragraphs(doc).ToDictionary(p => p.Key, p => p.Value);
                for (int i = 0; i < map.Count; i++)
                {
                    rebuildParagraph(byKey[map[i]], elements[i]);
                }
                foreach (var slidePart in doc.PresentationPart.SlideParts)
                {
                    slidePart.Slide.Save();
                    slidePart.NotesSlidePart?.NotesSlide.Save();
                }
            }
        }

        /// <summary>
        /// The translation goes into the paragraph's first run, which keeps its formatting; the paragraph's other runs,
        /// breaks and fields go (a paragraph whose text is unchanged is left as it is).
        /// </summary>
        private static void rebuildParagraph(A.Paragraph paragraph, XmlElement translated)
        {
            var runs = paragraph.Elements<A.Run>().ToList();
            if (runs.Count == 0 || paragraphText(paragraph) == translated.InnerText)
            {
                return;
            }
            foreach (var child in paragraph.ChildElements.Where(c => (c is A.Run && c != runs[0]) || c is A.Break || c is A.Field).ToList())
            {
                child.Remove();
            }
            runs[0].Text = new A.Text(translated.InnerText);
        }
    }
}
