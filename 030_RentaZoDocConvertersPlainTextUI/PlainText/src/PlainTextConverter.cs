using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.PlainText
{
    /// <summary>
    /// The plain-text filter, written from its callers (148's DocConverterNames.PlainText, 082's factory, which orders its
    /// assembly first) and its settings (034's PlainTextFilterConfiguration, 030's settings UI): no part holds it. Each
    /// line with text is a paragraph. As the TXML filter does, it hands the lines to the XML filter through an intermediate
    /// XML (one &lt;l&gt; a line, its leading and trailing whitespace kept aside); the export puts each translated line in
    /// place of the original line's text, the line breaks and whitespace as they were, in the output encoding the settings
    /// give (the input's, or the chosen one) with a byte order mark as the settings' BOM mode says.
    /// </summary>
    public class PlainTextConverter : CharacterBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "Plain text files (*.txt)";
        private static readonly Regex lineBreak = new Regex("\r\n|\n|\r");

        // Protected: the PDF filter (025) reads its extracted text through this filter, as UTF-8 text it wrote itself.
        protected PlainTextFilterConfiguration config = new PlainTextFilterConfiguration();
        protected Encoding currentEncoding;
        private readonly XMLConverter xmlConverter = new XMLConverter();

        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            get { return config; }
            set { config = value as PlainTextFilterConfiguration; }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new PlainTextFilterConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is PlainTextFilterConfiguration;
        }

        public override string ToString()
        {
            return "Plain Text Filter";
        }

        // The copy of the original text (in UTF-8, its encoding and BOM noted in the first line) and the intermediate XML.
        private string workingPath(string extension)
        {
            return Path.Combine(workingDirectory, workingFileName + extension);
        }

        private void configureXmlConverter()
        {
            xmlConverter.WorkingDirectory = workingDirectory;
            xmlConverter.WorkingFileName = workingFileName;
            xmlConverter.FileType = XmlType.normal;
            xmlConverter.SetProgressListener(progressListener);
            xmlConverter.LanguagePair = languagePair;
            xmlConverter.CreatePreview = createPreview;
            xmlConverter.Configuration = xmlConverter.GetDefaultConfiguration();
        }

        // The file's encoding: from its byte order mark when the settings detect it, else the settings' input encoding.
        private Encoding inputEncoding(byte[] bytes, out bool hasBom)
        {
            foreach (Encoding candidate in new[] { Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode, Encoding.UTF32 })
            {
                byte[] preamble = candidate.GetPreamble();
                if (bytes.Length >= preamble.Length && bytes.Take(preamble.Length).SequenceEqual(preamble)
                    && !(candidate == Encoding.Unicode && bytes.Length >= 4 && bytes[2] == 0 && bytes[3] == 0))
                {
                    hasBom = true;
                    return config.AutoDetectImportEncoding ? candidate : config.CurrentEncoding;
                }
            }
            hasBom = false;
            return config.CurrentEncoding;
        }

        private static List<string> lines(string text, out List<string> breaks)
        {
            var result = new List<string>();
            breaks = new List<string>();
            int start = 0;
            foreach (Match m in lineBreak.Matches(text))
            {
                result.Add(text.Substring(start, m.Index - start));
                breaks.Add(m.Value);
                start = m.Index + m.Length;
            }
            result.Add(text.Substring(start));
            return result;
        }

        public override void OpenDocument(string filePath, ImportTask importTask)
        {
            Directory.CreateDirectory(workingDirectory);
            byte[] bytes = FileSystem.File.ReadAllBytes(filePath);
            bool hasBom;
            Encoding encoding = inputEncoding(bytes, out hasBom);
            int skip = hasBom && config.AutoDetectImportEncoding ? encoding.GetPreamble().Length : 0;
            string text = encoding.GetString(bytes, skip, bytes.Length - skip);
            if (text.IndexOf('\0') >= 0)
            {
                throw new InvalidDataException("The file is not a plain text file in " + encoding.WebName + ": it holds NUL characters.");
            }
            if (config.OutputEncodingSameAsInput)
            {
                config.OutputEncoding = encoding;
            }
            // The original, for the export: its BOM noted on the first line, then its text.
            FileSystem.File.WriteAllText(workingPath(".txt"), (hasBom ? "bom" : "nobom") + "\n" + text, new UTF8Encoding(false));

            var intermediate = new XElement("lines");
            foreach (string line in lines(text, out _))
            {
                if (line.Trim().Length > 0)
                {
                    intermediate.Add(new XElement("l", line.Trim()));
                }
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
                Queue<string> targets = new Queue<string>(translated.Root.Elements("l").Select(l => l.Value));

                string original = FileSystem.File.ReadAllText(workingPath(".txt"), Encoding.UTF8);
                int firstBreak = original.IndexOf('\n');
                bool hadBom = original.Substring(0, firstBreak) == "bom";
                List<string> breaks;
                List<string> source = lines(original.Substring(firstBreak + 1), out breaks);
                var output = new StringBuilder();
                for (int i = 0; i < source.Count; i++)
                {
                    string line = source[i];
                    string core = line.Trim();
                    if (core.Length > 0 && targets.Count > 0)
                    {
                        int lead = line.IndexOf(core, StringComparison.Ordinal);
                        line = line.Substring(0, lead) + targets.Dequeue() + line.Substring(lead + core.Length);
                    }
                    output.Append(line);
                    if (i < breaks.Count)
                    {
                        output.Append(breaks[i]);
                    }
                }

                Encoding encoding = config.OutputEncoding;
                bool writeBom = config.WriteBom == WriteBomMode.Write || (config.WriteBom == WriteBomMode.SameAsImport && hadBom);
                using (Stream stream = FileSystem.File.Create(targetPath))
                {
                    byte[] preamble = encoding.GetPreamble();
                    if (writeBom)
                    {
                        stream.Write(preamble, 0, preamble.Length);
                    }
                    byte[] body = encoding.GetBytes(output.ToString());
                    stream.Write(body, 0, body.Length);
                }
            }
        }

        public override void CleanupAfterException()
        {
            xmlConverter.CleanupAfterException();
        }
    }
}
