/*
 * Turns a formatted transcript into translation rows for one target language. Execute writes the
 * text to a temporary XML file, where each run of bold, italic, underline, subscript or
 * superscript sits between empty marker elements, then imports that file through the XML document
 * converter. The import uses a configuration read from an embedded resource and the caller's
 * segmentation matchers. The imported rows are copied into TranslationRows with a rewritten
 * RowMeta. exportToXml and closeTags share the format flags and closingTags, and Execute sets
 * xmlFilePath before exportToXml writes to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;

namespace RentaZo.Project.ImageLocalization
{
    /// <summary>
    /// Executing an image transcript saving request.
    /// </summary>
    public class ImageTranscriptSavingController
    {
        FormattedString text;
        string sourceLangCode;
        string targetLangCode;
        /// <summary>
        /// Set by Execute to a file inside the temporary folder, then written by exportToXml and
        /// read by the import task.
        /// </summary>
        string xmlFilePath;
        Dictionary<string, ISegmentMatcher> segmentMatchers;
        /// <summary>
        /// Closing markers of the formats currently open, in the order they were opened, so the
        /// last entry is the innermost format.
        /// </summary>
        List<string> closingTags;


        /// <summary>
        /// Gets the result of the importing
        /// </summary>
        public List<TranslationRowImpl> TranslationRows { get; private set; }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="text">The text of the transcription</param>
        /// <param name="targetLangCode">Language of the import</param>
        /// <param name="sourceLangCode">Language of the original file</param>
        /// <param name="segmentMatchers">Segmentation rules</param>
        public ImageTranscriptSavingController(FormattedString text, string targetLangCode, string sourceLangCode, Dictionary<string, ISegmentMatcher> segmentMatchers)
        {
            this.text = text;
            this.sourceLangCode = sourceLangCode;
            this.targetLangCode = targetLangCode;
            this.segmentMatchers = segmentMatchers;
        }

        /// <summary>
        /// Format state of the text written so far; a flag is true while its closing marker is
        /// waiting in closingTags.
        /// </summary>
        bool bold, italic, underline, subscript, superscript;

        private void exportToXml()
        {
            var xdoc = new XDocument();
            var sb = new StringBuilder();
            sb.AppendLine("<text xml:space=\"preserve\">");
            closingTags = new List<string>();
            // use formatted string because deciding what to delete is more easy
            foreach (var ch in this.text)
            {
                // When a format turns on, its opening marker is written and its closer pushed, so
                // later characters stay inside it until the flag turns off.
                if (ch.IsFmtBold && !bold)
                {
                    sb.Append("<if t=\"o\" f=\"b\"/>");
                    closingTags.Add("<if t=\"c\" f=\"b\"/>");
                    bold = ch.IsFmtBold;
                }
                // A format turning off also closes every format opened after it, and the checks
                // below reopen any of those the character still has. Example: 'a' bold and italic,
                // then 'b' italic only, gives the italic and bold closers at 'b' and then a fresh
                // italic opener.
                if (!ch.IsFmtBold && bold)
                {
                    closeTags("<if t=\"c\" f=\"b\"/>", sb);
                }

                if (ch.IsFmtItalic && !italic)
                {
                    sb.Append("<if t=\"o\" f=\"i\"/>");
                    closingTags.Add("<if t=\"c\" f=\"i\"/>");
                    italic = ch.IsFmtItalic;
                }
                if (!ch.IsFmtItalic && italic)
                {
                    closeTags("<if t=\"c\" f=\"i\"/>", sb);
                }

                if (ch.IsFmtUnderline && !underline)
                {
                    sb.Append("<if t=\"o\" f=\"u\"/>");
                    closingTags.Add("<if t=\"c\" f=\"u\"/>");
                    underline = ch.IsFmtUnderline;
                }
                if (!ch.IsFmtUnderline && underline)
                {
                    closeTags("<if t=\"c\" f=\"u\"/>", sb);
                }

                if (ch.IsFmtSub && !subscript)
                {
                    sb.Append("<if t=\"o\" f=\"sub\"/>");
                    closingTags.Add("<if t=\"c\" f=\"sub\"/>");
                    subscript = ch.IsFmtSub;
                }
                if (!ch.IsFmtSub && subscript)
                {
                    closeTags("<if t=\"c\" f=\"sub\"/>", sb);
                }

                if (ch.IsFmtSuper && !superscript)
                {
                    sb.Append("<if t=\"o\" f=\"sup\"/>");
                    closingTags.Add("<if t=\"c\" f=\"sup\"/>");
                    superscript = ch.IsFmtSuper;
                }
                if (!ch.IsFmtSuper && superscript)
                {
                    closeTags("<if t=\"c\" f=\"sup\"/>", sb);
                }

                // SecurityElement.Escape replaces <, >, &, quote and apostrophe with entities, so
                // a transcript character cannot break the XML.
                string escd = SecurityElement.Escape(ch.CharValue.ToString());
                sb.Append(escd);
            }
            sb.AppendLine("</text>");

            // Parsing throws if the built string is not well-formed; the markers are empty
            // elements, so their order does not affect well-formedness.
            xdoc.Add(XElement.Parse(sb.ToString()));
            xdoc.Save(xmlFilePath);
        }

        /// <summary>
        /// Pops closers from the innermost outwards, appending each one and clearing its flag, and
        /// stops after the closer equal to current; if current is not in the list, every open
        /// format is closed.
        /// </summary>
        private void closeTags(string current, StringBuilder sb)
        {
            for (int i = closingTags.Count - 1; i >= 0; i--)
            { 
                string tag = closingTags[i]; ;
                switch (tag)
                {
                    case "<if t=\"c\" f=\"b\"/>":
                        bold = false;
                        break;

                    case "<if t=\"c\" f=\"i\"/>":
                        italic = false;
                        break;

                    case "<if t=\"c\" f=\"u\"/>":
                        underline = false;
                        break;

                    case "<if t=\"c\" f=\"sub\"/>":
                        subscript = false;
                        break;

                    case "<if t=\"c\" f=\"sup\"/>":
                        superscript = false;
                        break;
                }
                sb.Append(tag);
                closingTags.RemoveAt(i);
                if (tag == current)
                    return;
            }
        }

        /// <summary>
        /// Executes the creation of an xml file from the given text and imports the xml in the project with the correct import settings.
        /// </summary>
        public void Execute()
        {
            string tempScope;

            // The XML file is written into a temporary folder obtained for this scope, and the
            // import reads it before the scope ends.
            using (TempPathHelper.GetTempFolderForScope(out tempScope))
            {
                // text -> xml -> docconv(vmd) -> tm4
                xmlFilePath = Path.Combine(tempScope, "transcript.xml");
                this.exportToXml();

                // Search filter data
                var xmlConverter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.XML.XMLConverter", null);
                // Without the XML converter the import cannot run, so execution stops with an
                // exception.
                if (xmlConverter == null)
                {
                    throw new System.ApplicationException("Cannot find XML filter.");
                }

                //Load config
                DocumentConverterConfigurationBase importConfig = null;
                Assembly asm = Assembly.GetExecutingAssembly();
                // The import settings come from a converter configuration embedded in this
                // assembly and are parsed from its XML text.
                using (var s = asm.GetManifestResourceStream("RentaZo.Project.ImageLocalization.Resources.XMLConverter#00 image loca.mqres"))
                using (var sr = new StreamReader(s))
                {
                    importConfig = DocumentConverterFactory.GetConverterConfigFromXmlText(sr.ReadToEnd());
                }

                using (var task = new ImportTask(sourceLangCode, new ImportOptions(this.xmlFilePath, this.targetLangCode) { ImportConfig = importConfig }))
                {
                    // IMPORT
                    var worker = new ImportWorker(segmentMatchers, new[] { task });
                    // DoImport runs synchronously, so TranslationRows is complete when Execute
                    // returns; the accessor runs Execute on a worker task and reads the rows only
                    // after awaiting it.
                    worker.DoImport(new JobInfo(""), true); // Here we cannot use async task - we must wait before returend to the caller ready translation rows 
                    TranslationRows = new List<TranslationRowImpl>();
                    foreach (var row in task.Content.ClonedRowsWithClonedDecoration)
                    {
                        var existingRowMeta = row.Meta;
                        // Each imported row keeps its source, target, decoration, row ID, context
                        // ID and whitespace, while the third RowMeta value is set to "Images!B2"
                        // and the last two values to 1.
                        TranslationRows.Add(new TranslationRowImpl(row.Source, row.Target,
                            new RowMeta(
                                    existingRowMeta.RowID,
                                    existingRowMeta.ContextId,
                                    "Images!B2",
                                    existingRowMeta.StartingWhitespaces,
                                    existingRowMeta.EndingWhitespaces, 1, 1), row.__Decoration));
                    }
                }
            }
        }
    }
}
