/*
 * Writes one translation document as a bilingual XLIFF "file" element, through the members of an
 * export-policy interface. UpdatePolicyData has to run first: it stores the document info, export
 * options, working directory and progress form, and it preprocesses the source and target segment
 * lists that every later call reads. OpenFileTag starts the file element and writes its
 * attributes. WriteHeader writes the header, which can hold a zipped Base64 skeleton and the
 * serialized filter settings. WriteRow writes one trans-unit for an index below RowCount.
 * CreateSkeletalData builds that zip in memory and adds to the caller's usedProgress, and
 * CalculateMaxProgress estimates the matching progress total.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.Project;
// Built in 120's project by path (193's BilingXliff export policy interface and base are built there): the older record
// DocumentInfo is the project's ProjectTranslationDocumentInfo, IDocumentInfo 071's; Bridarix.Utils' ByteBuffer and helpers.
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationViewInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Translation.Exchange
{
    /// <summary>
    /// Implements the interface partly by forwarding to static helpers on ExportPolicyBase, such as
    /// ConvertToANSIString, CleanUpFiles and WriteSegmentToXLIFF, so the instance itself only holds
    /// the per-document state set in UpdatePolicyData.
    /// </summary>
    public class TranslationDocXliffExportPolicy : ExportPolicyBase, RentaZo.DocConverters.XLIFF.BilingXliff.IExportPolicy
    {
        /// <summary>
        /// Document taken from di in UpdatePolicyData. Its status collection and filter
        /// configuration are read directly while rows and the header are written.
        /// </summary>
        private TranslationDocument td;
        /// <summary>
        /// Document info cast from the IDocumentInfo passed to UpdatePolicyData. All three type
        /// aliases above name the same project type.
        /// </summary>
        private DocumentInfo di;
        /// <summary>
        /// Preprocessed source segments. Their count is RowCount, and each index lines up with the
        /// same index in exportableTarget and in the document's status collection.
        /// </summary>
        private SegmentCollection exportableSource;
        private SegmentCollection exportableTarget;
        /// <summary>
        /// Export options that decide whether the skeleton, the preview files and the export path
        /// are written, and whether CalculateMaxProgress doubles its total.
        /// </summary>
        private BiLingualExportOption bilingExportOption;
        /// <summary>
        /// Folder holding the document's working files (.mrd, other same-named files, and the
        /// .preview directory), read when the skeleton is built.
        /// </summary>
        private string workingDir;
        /// <summary>
        /// May be null. Every progress step below checks for null before calling it.
        /// </summary>
        private ProgressForm progressForm;

        /// <summary>
        /// Must be called before any other member, because every writer method dereferences the
        /// fields set here. Calling it again with another document replaces all of that state.
        /// </summary>
        public void UpdatePolicyData(IDocumentInfo di, BiLingualExportOption bilingExportOption, string workingDir, ProgressForm progressForm)
        {
            this.bilingExportOption = bilingExportOption;
            this.workingDir = workingDir;
            this.progressForm = progressForm;

            // The cast yields null if the passed info is not the project type, and the dereference
            // on the next line would then throw.
            this.di = di as DocumentInfo;

            td = this.di.Document;

            // Source and target are run through the same preprocessing with the document's
            // language pair and differ only in the boolean flag. WriteRow relies on both results
            // having matching indexes.
            exportableSource = SegmentCollection.PreprocessBeforeExport(td._data._source, true, this.di.documentLanguagePair);
            exportableTarget = SegmentCollection.PreprocessBeforeExport(td._data._target, false, this.di.documentLanguagePair);
        }

        /// <summary>
        /// Opens the "file" element and writes its attributes, then leaves it open so that the
        /// header and rows written afterwards nest inside it.
        /// </summary>
        public void OpenFileTag(XmlTextWriter xliff)
        {
            xliff.WriteStartElement("file");
            // Because && binds tighter than ||, the condition reads as: view, or abstract
            // document, or skeleton not included. In those cases "original" gets the document
            // name; otherwise it gets the original document path.
            if (di is TranslationViewInfo || (di is TranslationDocInfo && di.IsAbstractDocument || !bilingExportOption.BilingualXLIFFIncludeSkeleton))
            {
                xliff.WriteAttributeString("original", td.Name);
                xliff.WriteAttributeString("mq:id", di.DocumentGuid.ToString());
            }
            else
            {
                xliff.WriteAttributeString("original", td.OriginalDocPath);
                xliff.WriteAttributeString("mq:id", di.DocumentGuid.ToString());
            }

            // Both languages go through the same mapping from ISO short names and are lower-cased
            // with the invariant culture, so the attribute does not depend on the machine's
            // culture.
            string sourceLanguage = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(di.documentLanguagePair.Source.ShortName).ToLower(CultureInfo.InvariantCulture);
            string targetLanguage = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(di.documentLanguagePair.Target.ShortName).ToLower(CultureInfo.InvariantCulture);

            xliff.WriteAttributeString("source-language", sourceLanguage);
            xliff.WriteAttributeString("target-language", targetLanguage);

            string filterName = "";

            // Only a concrete imported document carries a converter filter name. Views, abstract
            // and transit documents are all tagged with the generic "rentazo" datatype.
            if (!(di is TranslationViewInfo) && !di.IsAbstractDocument && !di.IsTransitDocument)
            {
                TranslationDocInfo tdi = di as TranslationDocInfo;
                // Maps the converter's full type name to a short datatype suffix. For example, the
                // XML converter gives "xml" and so the attribute "x-xml".
                switch (tdi.FilterName)
                {
                    case "RentaZo.DocConverters.XML.XMLConverter": filterName = "xml"; break;
                    case "RentaZo.DocConverters.XLIFF.XLIFFConverter": filterName = "xliff"; break;
                    case "RentaZo.DocConverters.TTX.TTXConverter": filterName = "ttx"; break;
                    case "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter": filterName = "trados-rtf"; break;
                    case "RentaZo.DocConverters.RESX.ResXConverter": filterName = "resx"; break;
                    case "RentaZo.DocConverters.PlainText.PlainTextConverter": filterName = "plaintext"; break;
                    case "RentaZo.DocConverters.MSWord.MSWordConverter": filterName = "rtf"; break;
                    case "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter": filterName = "ppt"; break;
                    case "RentaZo.DocConverters.MIF.MifConverter": filterName = "mif"; break;
                    case "RentaZo.DocConverters.INX.InxConverter": filterName = "inx"; break;
                    case "RentaZo.DocConverters.MSExcel.MSExcelConverter": filterName = "xls"; break;
                    case "RentaZo.DocConverters.HTML.HTMLConverter": filterName = "html"; break;
                    case "RentaZo.DocConverters.PPTX.PPTXConverter": filterName = "pptx"; break;
                    case "RentaZo.DocConverters.DOCX.DOCXConverter": filterName = "docx"; break;
                    case "RentaZo.DocConverters.XLSX.XLSXConverter": filterName = "xlsx"; break;
                    case "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter": filterName = "pdfptx"; break;
                    case "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter": filterName = "javaprop"; break;
                    case "RentaZo.DocConverters.AuthorIT.AuthorITConverter": filterName = "authit"; break;
                    case "RentaZo.DocConverters.DITA.DITAConverter": filterName = "dita"; break;
                    case "RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter": filterName = "excel2003"; break;
                    case "RentaZo.DocConverters.FreeMind.FreeMindConverter": filterName = "freemind"; break;
                    case "RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter": filterName = "msvisiochart"; break;
                    case "RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter": filterName = "mshelp"; break;
                    case "RentaZo.DocConverters.RESXFlood.RESXConverter": filterName = "resxflood"; break;
                    case "RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter": filterName = "svg"; break;
                    case "RentaZo.DocConverters.Typo3.Typo3Converter": filterName = "typo3"; break;
                    case "RentaZo.DocConverters.IDML.IdmlConverter": filterName = "idml"; break;

                    default:
                        // A filter name not in the list raises a noncritical processing exception
                        // instead of writing a made-up datatype.
                        AsyncProcessingBase.ProcessingNoncriticalException.Throw("Unknown filtername.");
                        break;
                }
            }
            else
                filterName = "rentazo";

            // Every datatype carries the "x-" prefix, for example "x-rentazo" for views, abstract
            // and transit documents.
            xliff.WriteAttributeString("datatype", "x-" + filterName);
            xliff.WriteWhitespace("\r\n");
        }

        /// <summary>
        /// Writes the complete header element, opening and closing it. usedProgress is passed by
        /// reference so that the skeleton copy can add one step per chunk written.
        /// </summary>
        public void WriteHeader(XmlTextWriter xliff, ref long usedProgress)
        {
            xliff.WriteStartElement("header");
            xliff.WriteWhitespace("\r\n");


            if (bilingExportOption.BilingualXLIFFIncludeSkeleton || (bilingExportOption.BilingualXLIFFIncludePreview && new DirectoryInfo(workingDir).GetDirectories(di.Name + ".preview").Length > 0))
            {
                // Views get no skl element at all, even when the options ask for it.
                if (!(di is TranslationViewInfo))
                {
                    xliff.WriteStartElement("skl");
                    xliff.WriteWhitespace("\r\n");
                    // The zipped skeleton is streamed as Base64 text directly inside
                    // internal-file, so the two elements are closed only after CreateSkeletalData
                    // returns.
                    xliff.WriteStartElement("internal-file");

                    CreateSkeletalData(di, workingDir, progressForm, xliff, ref usedProgress, bilingExportOption);

                    xliff.WriteFullEndElement();
                    xliff.WriteWhitespace("\r\n");
                    xliff.WriteFullEndElement();
                    xliff.WriteWhitespace("\r\n");
                }
            }

            // Identifies the exporting tool. The version comes from the product's main version at
            // run time.
            xliff.WriteStartElement("tool");
            xliff.WriteAttributeString("tool-id", "MQ");
            xliff.WriteAttributeString("tool-name", "RentaZo");
            xliff.WriteAttributeString("tool-version", RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().ToString() /* 202's static handler: the older Activator instance is in no part */);
            xliff.WriteAttributeString("tool-company", "Bridarix");
            xliff.WriteEndElement();
            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("mq:export-path");
            // The export path is written empty for views or when the skeleton is left out. The
            // same condition sets the abstract marker on docinformation below.
            if (di is TranslationViewInfo || !bilingExportOption.BilingualXLIFFIncludeSkeleton)
            {
                xliff.WriteString("");
            }
            else
            {
                xliff.WriteString(di.ExportPath);
            }
            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("mq:docinformation");
            if (di is TranslationViewInfo || !bilingExportOption.BilingualXLIFFIncludeSkeleton)
            {
                xliff.WriteAttributeString("mq:isabstract", "isabstract");
            }
            xliff.WriteEndElement();
            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("mq:filterinformation");
            // The filterinformation element is always written, and stays empty when the document
            // has no filter configuration from import.
            if (td.FilterConfigUsedDuringImport != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // OnSerializing is called by hand before BinaryFormatter serializes the
                    // configuration into ms.
                    td.FilterConfigUsedDuringImport.OnSerializing();
                    formatter.Serialize(ms, td.FilterConfigUsedDuringImport);

                    using (MemoryStream ms2 = new MemoryStream())
                    {
                        // The serialized bytes are packed as a single zip entry named
                        // "FilterConfig" at compression level 9, then Base64-encoded into the
                        // element text.
                        using (ZipOutputStream o2 = new ZipOutputStream(ms2))
                        {
                            ZipEntry document = new ZipEntry("FilterConfig");
                            o2.PutNextEntry(document);
                            o2.SetLevel(9);

                            byte[] msoutput = ms.ToArray();
                            o2.Write(msoutput, 0, msoutput.Length);

                            // Finish writes the zip's closing records into ms2 without closing it,
                            // so ms2.ToArray on the next lines returns a complete archive.
                            o2.Finish();

                            string validADStreamCompress = Convert.ToBase64String(ms2.ToArray());
                            xliff.WriteString(validADStreamCompress);

                        }
                    }
                }
            }
            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");

            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");
        }

        public string ConvertToANSIString(string name)
        {
            return ExportPolicyBase.ConvertToANSIString(name);
        }

        /// <summary>
        /// Passes the list straight to the base helper, which decides what happens to the files.
        /// </summary>
        public void CleanUpFiles(List<string> usedFiles)
        {
            ExportPolicyBase.CleanUpFiles(usedFiles);
        }

        /// <summary>
        /// Number of trans-units the caller can request from WriteRow, taken from the preprocessed
        /// source list.
        /// </summary>
        public int RowCount
        {
            get { return exportableSource.Count; }
        }

        /// <summary>
        /// Constant namespace string reported to the caller. It is not used within this class.
        /// </summary>
        public string NamespaceURI
        {
            get { return "MQXliff"; }
        }

        /// <summary>
        /// Writes one trans-unit for row i. i must be a valid index into the status collection and
        /// both preprocessed segment lists. Attributes come first, then source, target, optional
        /// context, note, and permanent errors and warnings.
        /// </summary>
        public void WriteRow(XmlTextWriter xliff, int i)
        {
            TranslationSegmentStatus currentStatus = td._data._translationStatusCollection[i];

            xliff.WriteStartElement("trans-unit");
            // The id is one-based, so row 0 is written as id "1".
            xliff.WriteAttributeString("id", (i + 1).ToString());

            // A locked segment is marked twice: with the standard translate="no" here and with
            // mq:locked further down.
            if (currentStatus.Locked)
            {
                xliff.WriteAttributeString("translate", "no");
            }

            // The status is written as the enum member's name.
            string translatorStateString = currentStatus.TranslationState.ToString();
            xliff.WriteAttributeString("mq:status", translatorStateString);

            if (currentStatus.Repetition)
            {
                xliff.WriteAttributeString("mq:rep", "rep");
            }

            if (currentStatus.Propagated)
            {
                xliff.WriteAttributeString("mq:propagated", "propagated");
            }

            // A match rate of 0 is left out rather than written as "0".
            if (currentStatus.MatchRate != 0)
            {
                xliff.WriteAttributeString("mq:percent", currentStatus.MatchRate.ToString());
            }

            // Only these three states carry the auto-split-join marker; every other state writes
            // nothing here.
            switch (currentStatus.TranslationState)
            {
                case TranslationState.HasJoinedParts:
                case TranslationState.HasJoinedParts_Edited:
                case TranslationState.HasSplitParts_Edited:
                    xliff.WriteAttributeString("mq:auto-split-join", "auto-split-join");
                    break;
            }

            if (currentStatus.Locked)
            {
                xliff.WriteAttributeString("mq:locked", "locked");
            }

            // The segment GUID comes from the preprocessed source segment, not from the status
            // record.
            xliff.WriteAttributeString("mq:segmentguid", exportableSource[i].Id.ToString());

            if (currentStatus.ProofRead)
            {
                xliff.WriteAttributeString("mq:segmentproofread", "segmentproofread");
            }

            if (currentStatus.FragmentAssembledMatch)
            {
                xliff.WriteAttributeString("mq:fragmentassembledmatch", "fragmentassembledmatch");
            }

            // As with MatchRate, a zero commit match rate and a null user name are omitted, but
            // the three timestamps below are always written.
            if (currentStatus.TranslatorCommitMatchRate != 0)
            {
                xliff.WriteAttributeString("mq:translatorcommitmatchrate", currentStatus.TranslatorCommitMatchRate.ToString());
            }

            if (currentStatus.TranslatorCommitUserName != null)
            {
                xliff.WriteAttributeString("mq:translatorcommitusername", currentStatus.TranslatorCommitUserName);
            }

            xliff.WriteStartAttribute("mq:translatorcommittimestamp");
            // WriteValue formats the DateTime the way XmlTextWriter formats any DateTime value,
            // not with the current culture.
            xliff.WriteValue(currentStatus.TranslatorCommitTimestamp);
            xliff.WriteEndAttribute();


            if (currentStatus.Reviewer1CommitUserName != null)
            {
                xliff.WriteAttributeString("mq:reviewer1commitusername", currentStatus.Reviewer1CommitUserName);
            }

            xliff.WriteStartAttribute("mq:reviewer1committimestamp");
            xliff.WriteValue(currentStatus.Reviewer1CommitTimestamp);
            xliff.WriteEndAttribute();

            if (currentStatus.Reviewer2CommitUserName != null)
            {
                xliff.WriteAttributeString("mq:reviewer2commitusername", currentStatus.Reviewer2CommitUserName);
            }

            xliff.WriteStartAttribute("mq:reviewer2committimestamp");
            xliff.WriteValue(currentStatus.Reviewer2CommitTimestamp);
            xliff.WriteEndAttribute();

            xliff.WriteStartAttribute("mq:lastchangedtimestamp");
            // The last-change time is converted to UTC before it is written, unlike the commit
            // timestamps above.
            xliff.WriteValue(currentStatus.LastModifiedTime.AsUtcDateTime());
            xliff.WriteEndAttribute();

            // The maximum length is first turned into a string with ToString, so it is written
            // with the current culture's formatting.
            xliff.WriteStartAttribute("mq:maxlengthchars");
            xliff.WriteValue(currentStatus.MaxLengthChars.ToString());
            xliff.WriteEndAttribute();

            xliff.WriteStartAttribute("mq:nosplitjoin");
            xliff.WriteValue(exportableSource[i].NoSplitJoinMQ);
            xliff.WriteEndAttribute();

            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("source");
            // Takes the part ID from the last tag of the source segment. If that tag is not a
            // SegmentPart, the as-cast gives null and reading PartID throws.
            xliff.WriteAttributeString("mq:segpart", (exportableSource[i].Tags[exportableSource[i].Tags.Count - 1] as SegmentPart).PartID);
            if (exportableSource[i].HasFollowingObject)
            {
                xliff.WriteAttributeString("mq:hasfollowingobject", "hasfollowingobject");
            }

            ExportPolicyBase.WriteSegmentToXLIFF(exportableSource[i], xliff);
            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");

            xliff.WriteStartElement("target");
            ExportPolicyBase.WriteSegmentToXLIFF(exportableTarget[i], xliff);
            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");

            // Context is written whenever it is non-null. An empty string still produces a
            // context-group with an empty context element.
            if (exportableSource[i].Context != null)
            {
                xliff.WriteStartElement("context-group");
                xliff.WriteWhitespace("\r\n");

                xliff.WriteStartElement("context");
                xliff.WriteAttributeString("context-type", "x-mmq-context");
                xliff.WriteString(exportableSource[i].Context);
                xliff.WriteFullEndElement();
                xliff.WriteWhitespace("\r\n");

                xliff.WriteFullEndElement();
                xliff.WriteWhitespace("\r\n");
            }

            // A null or empty note is skipped.
            if (!string.IsNullOrEmpty(currentStatus.Note))
            {
                xliff.WriteStartElement("note");
                xliff.WriteString(currentStatus.Note);
                xliff.WriteFullEndElement();
                xliff.WriteWhitespace("\r\n");
            }

            // Counting first makes sure the errors40 wrapper is written only when at least one
            // error is permanent. Non-permanent errors are never exported.
            int permanentErrorCount = 0;
            foreach (var item in currentStatus.Errors)
            {
                if (item.Permanent)
                {
                    permanentErrorCount++;
                }
            }

            if (permanentErrorCount != 0)
            {
                xliff.WriteStartElement("mq:errors40");
                xliff.WriteWhitespace("\r\n");
                foreach (var item in currentStatus.Errors)
                {
                    if (item.Permanent)
                    {
                        xliff.WriteStartElement("mq:errorwarning");
                        xliff.WriteAttributeString("mq:errorwarning-code", item.GeneratorAndCode);
                        if (item.Ignore)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-ignored", "errorwarning-ignored");
                        }

                        xliff.WriteAttributeString("mq:errorwarning-shorttext", item.DisplayText);

                        if (item.ProblemName != null)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-problemname", item.ProblemName);
                        }

                        if (item.DataSpecific)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-dataspecific", "errorwarning-dataspecific");
                        }

                        if (item.IgnoreNote != null)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-ignorenote", item.IgnoreNote);
                        }

                        xliff.WriteAttributeString("mq:errorwarning-segmenthash", item.SegmentHash.ToString());
                        xliff.WriteAttributeString("mq:errorwarning-combinedposstart", item.CombinedPosStart.ToString());
                        xliff.WriteAttributeString("mq:errorwarning-combinedposlength", item.CombinedPosLength.ToString());

                        // Any exception thrown while reading PosInSource is caught, and the
                        // attribute is simply left out for that entry.
                        try
                        {
                            if (item.PosInSource)
                            {
                                xliff.WriteAttributeString("mq:errorwarning-posinsource", "errorwarning-posinsource");
                            }
                        }
                        catch (Exception)
                        {
                        }

                        if (item.Correction != null)
                        {
                            // CompactSave writes the correction into the buffer. Only the first
                            // Position bytes of the raw buffer are encoded, because the raw buffer
                            // may be longer than what was written.
                            ByteBuffer bb = new ByteBuffer(1);
                            item.Correction.CompactSave(bb);
                            byte[] transferBytes = bb.GetRawBuffer();
                            string validADStreamCompress = System.Convert.ToBase64String(transferBytes, 0, bb.Position);
                            xliff.WriteAttributeString("mq:errorwarning-correction", validADStreamCompress);
                        }

                        xliff.WriteEndElement();
                        xliff.WriteWhitespace("\r\n");
                    }
                }
                xliff.WriteFullEndElement();
                xliff.WriteWhitespace("\r\n");
            }

            // Warnings follow the same two-pass pattern as errors: count the permanent ones, and
            // write the warnings40 wrapper only if there is at least one.
            int permanentWarningCount = 0;
            foreach (var item in currentStatus.Warnings)
            {
                if (item.Permanent)
                {
                    permanentWarningCount++;
                }
            }

            if (permanentWarningCount != 0)
            {
                xliff.WriteStartElement("mq:warnings40");
                xliff.WriteWhitespace("\r\n");
                foreach (var item in currentStatus.Warnings)
                {
                    if (item.Permanent)
                    {
                        xliff.WriteStartElement("mq:errorwarning");
                        xliff.WriteAttributeString("mq:errorwarning-code", item.GeneratorAndCode);
                        // Unlike errors, warnings also carry the ignorable marker, which is
                        // separate from whether the warning was actually ignored.
                        if (item.Ignorable)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-ignorable", "errorwarning-ignorable");
                        }

                        if (item.Ignore)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-ignored", "errorwarning-ignored");
                        }

                        xliff.WriteAttributeString("mq:errorwarning-shorttext", item.DisplayText);

                        if (item.ProblemName != null)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-problemname", item.ProblemName);
                        }

                        if (item.DataSpecific)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-dataspecific", "errorwarning-dataspecific");
                        }

                        if (item.IgnoreNote != null)
                        {
                            xliff.WriteAttributeString("mq:errorwarning-ignorenote", item.IgnoreNote);
                        }

                        xliff.WriteAttributeString("mq:errorwarning-segmenthash", item.SegmentHash.ToString());
                        xliff.WriteAttributeString("mq:errorwarning-combinedposstart", item.CombinedPosStart.ToString());
                        xliff.WriteAttributeString("mq:errorwarning-combinedposlength", item.CombinedPosLength.ToString());

                        try
                        {
                            if (item.PosInSource)
                            {
                                xliff.WriteAttributeString("mq:errorwarning-posinsource", "errorwarning-posinsource");
                            }
                        }
                        catch (Exception)
                        {

                        }

                        if (item.Correction != null)
                        {
                            ByteBuffer bb = new ByteBuffer(1);
                            item.Correction.CompactSave(bb);
                            byte[] transferBytes = bb.GetRawBuffer();
                            string validADStreamCompress = System.Convert.ToBase64String(transferBytes, 0, bb.Position);
                            xliff.WriteAttributeString("mq:errorwarning-correction", validADStreamCompress);
                        }

                        xliff.WriteEndElement();
                        xliff.WriteWhitespace("\r\n");
                    }
                }
                xliff.WriteFullEndElement();
                xliff.WriteWhitespace("\r\n");
            }

            xliff.WriteFullEndElement();
            xliff.WriteWhitespace("\r\n");
        }



        /// <summary>
        /// Builds a zip archive in a memory stream from the document's working files and optional
        /// preview files, then writes it as Base64 into the open XML element. Each 64 KiB chunk
        /// copied steps the progress form and adds one to usedProgress.
        /// </summary>
        private static void CreateSkeletalData(DocumentInfo docInfo, string workingDir, ProgressForm progressForm, XmlTextWriter xliff, ref long usedProgress, BiLingualExportOption bilingExportOptions)
        {
            MemoryStream tmpMemoryStream = new MemoryStream();
            MemoryStream tmpStream = null;
            FileStream tmpFileStream = null;
            FileStream tmpMRD = null;

            ZipOutputStream s = null;
            TranslationDocument td = docInfo.Document;
            // 0x10000 is 65536 bytes. It is the chunk size both for copying files into the zip and
            // for copying the finished zip into Base64.
            int megaBuffer = 0x10000;
            try
            {
                byte[] data = new byte[megaBuffer];
                int size;
                string ansiName = ExportPolicyBase.ConvertToANSIString(td.Name);
                s = new ZipOutputStream(tmpMemoryStream);
                s.SetLevel(9);

                if (bilingExportOptions.BilingualXLIFFIncludeSkeleton)
                {
                    // The .mrd file is opened only for documents that are neither views nor
                    // abstract. For the others tmpFileStream stays null, and the .mrd entry
                    // further down is created empty.
                    string tempFileName = workingDir + "\\" + docInfo.Name + ".mrd";
                    if (!(td.IsView || docInfo.IsAbstractDocument))
                    {
                        tmpFileStream = File.OpenRead(tempFileName);
                    }

                    // The document data is copied without its collections and serialized into
                    // memory. That copy becomes the .mtd entry.
                    TranslationDocData docData = td._data.CopyWithoutCollections();
                    tmpStream = SerializationHelper.SerializeToMemory(docData);

                    // Builds a fresh info record with the same GUID and copies of the counts,
                    // paths, name and timestamps. Views, transit and abstract documents are marked
                    // abstract in it.
                    TranslationDocInfo td2 = TranslationDocInfo.CreateNew(docInfo.DocumentGuid);
                    td2.Version = docInfo.Version;
                    td2.documentLanguagePair = docInfo.documentLanguagePair;
                    td2.AllSegmentCount = docInfo.AllSegmentCount;
                    td2.CompletedSegmentCount = docInfo.CompletedSegmentCount;
                    td2.ProofreadSegmentCount = docInfo.ProofreadSegmentCount;
                    td2.LockedSegmentCount = docInfo.LockedSegmentCount;
                    td2.StatusPercent = docInfo.StatusPercent;
                    td2.SourceFilePath = (docInfo is TranslationDocInfo) ? (docInfo as TranslationDocInfo).SourceFilePath : docInfo.Name;
                    td2.ExportPath = docInfo.ExportPath;
                    td2.Name = docInfo.Name;
                    td2.LastChanged = docInfo.LastChanged;

                    td2.FilterName = (docInfo is TranslationDocInfo) ? (docInfo as TranslationDocInfo).FilterName : "";
                    if (td.IsView || docInfo.IsTransitDocument || docInfo.IsAbstractDocument)
                    {
                        td2.IsAbstractDocument = true;
                    }

                    // The record is written to "<name>.xml" in the working directory and read back
                    // from that file to fill the zip entry.
                    SerializationHelper.SerializeXML(td2, workingDir + "\\" + docInfo.Name + ".xml");
                    tmpMRD = File.OpenRead(workingDir + "\\" + docInfo.Name + ".xml");

                    ZipEntry entryDoc = new ZipEntry(ansiName + ".xml");
                    s.PutNextEntry(entryDoc);
                    // This loop has no cancellation check, unlike the copy loops that follow.
                    do
                    {
                        size = tmpMRD.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            s.Write(data, 0, size);
                            if (progressForm != null)
                            {
                                progressForm.SafeStepOnlyProgress();
                            }

                            usedProgress += 1;
                        }
                    } while (size > 0);

                    ZipEntry entry = new ZipEntry(ansiName + ".mtd");
                    s.PutNextEntry(entry);
                    tmpStream.Seek(0, SeekOrigin.Begin);

                    // A cancel request ends the copy of this entry early, but the later entries
                    // are still created and the archive is still finished.
                    while (!isCancelled(progressForm))
                    {
                        size = tmpStream.Read(data, 0, data.Length);
                        if (size <= 0)
                        {
                            break;
                        }

                        s.Write(data, 0, size);
                        if (progressForm != null)
                        {
                            progressForm.SafeStepOnlyProgress();
                        }

                        usedProgress += 1;
                    }

                    ZipEntry entry2 = new ZipEntry(ansiName + ".mrd");
                    s.PutNextEntry(entry2);

                    if (!(td.IsView || docInfo.IsAbstractDocument))
                    {
                        while (!isCancelled(progressForm))
                        {
                            size = tmpFileStream.Read(data, 0, data.Length);
                            if (size <= 0)
                            {
                                break;
                            }

                            s.Write(data, 0, size);
                            if (progressForm != null)
                            {
                                progressForm.SafeStepOnlyProgress();
                            }

                            usedProgress += 1;
                        }
                    }

                    // Adds every other working file named "<ANSI name>.<ext>" except .mrd, .mtd
                    // and .xml, which were written above. Entry names are converted with
                    // ConvertToANSIString.
                    DirectoryInfo tmpDir = new DirectoryInfo(workingDir);
                    FileInfo[] tmpFileArray = tmpDir.GetFiles(ansiName + ".*");

                    for (int j = 0; j < tmpFileArray.Length; j++)
                    {
                        if (tmpFileArray[j].Extension != ".mrd" && tmpFileArray[j].Extension != ".mtd" && tmpFileArray[j].Extension != ".xml")
                        {
                            string fileName = ExportPolicyBase.ConvertToANSIString(tmpFileArray[j].Name);

                            ZipEntry entry3 = new ZipEntry(fileName);
                            s.PutNextEntry(entry3);

                            using (FileStream currentFile = new FileStream(tmpFileArray[j].FullName, FileMode.Open, FileAccess.Read))
                            {
                            while (!isCancelled(progressForm))
                            {
                                size = currentFile.Read(data, 0, data.Length);
                                if (size <= 0)
                                {
                                    break;
                                }

                                s.Write(data, 0, size);
                                if (progressForm != null)
                                {
                                    progressForm.SafeStepOnlyProgress();
                                }

                                usedProgress += 1;
                            }

                            currentFile.Close();
                            }
                        }
                    }
                }

                if (bilingExportOptions.BilingualXLIFFIncludePreview)
                {
                    // Preview files from every subfolder are added only when exactly one matching
                    // preview directory exists.
                    DirectoryInfo tmpDir = new DirectoryInfo(workingDir);
                    DirectoryInfo[] previewDirs = tmpDir.GetDirectories(docInfo.Name + ".preview");

                    string previewDirPath = Path.Combine(workingDir, docInfo.Name + ".preview\\");
                    if (previewDirs.Length == 1)
                    {
                        FileInfo[] previewFiles = previewDirs[0].GetFiles("*.*", SearchOption.AllDirectories);

                        for (int i = 0; i < previewFiles.Length; i++)
                        {
                            // The entry name is the path relative to the preview folder with
                            // ".preview" appended. For example, "C:\w\Doc.preview\img\a.png" with
                            // working dir "C:\w" becomes "img\a.png.preview".
                            string fileName = ExportPolicyBase.ConvertToANSIString(previewFiles[i].FullName.Replace(previewDirPath, "") + ".preview");
                            ZipEntry entry4 = new ZipEntry(fileName);
                            s.PutNextEntry(entry4);

                            using (FileStream currentFile = new FileStream(previewFiles[i].FullName, FileMode.Open, FileAccess.Read))
                            {
                            while (!isCancelled(progressForm))
                            {
                                size = currentFile.Read(data, 0, data.Length);
                                if (size <= 0)
                                {
                                    break;
                                }

                                s.Write(data, 0, size);
                                if (progressForm != null)
                                {
                                    progressForm.SafeStepOnlyProgress();
                                }

                                usedProgress += 1;
                            }

                            currentFile.Close();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Finish writes the zip's closing records but leaves the memory stream open, so
                // the archive can still be read after the finally block.
                if (s != null)
                {
                    s.Finish();
                }

                if (tmpMRD != null)
                {
                    tmpMRD.Close();
                }

                if (tmpFileStream != null)
                {
                    tmpFileStream.Close();
                }

                if (tmpStream != null)
                {
                    tmpStream.Close();
                }
            }

            // Rewinds and copies the archive into the writer as Base64 in 64 KiB pieces. For
            // example, 150000 bytes go out as 65536, 65536 and 18928 bytes. Cancellation can stop
            // this copy partway through.
            tmpMemoryStream.Position = 0;
            BinaryReader br = new BinaryReader(tmpMemoryStream);
            int bufferSize = megaBuffer;
            byte[] bin = new byte[bufferSize];

            while ((tmpMemoryStream.Position != tmpMemoryStream.Length) && !isCancelled(progressForm))
            {
                long size = Math.Min(bufferSize, tmpMemoryStream.Length - tmpMemoryStream.Position);
                bin = br.ReadBytes((int)size);
                xliff.WriteBase64(bin, 0, (int)size);
            }

            // Closing is done only after the copy, because closing a SharpZipLib output stream
            // closes the memory stream under it by default.
            if (s != null)
            {
                s.Close();
            }
        }

        /// <summary>
        /// Progress total for one document: its segment count, plus the skeleton's share when the
        /// skeleton is included, doubled when compressed output is chosen. For example, 200
        /// segments plus 50 skeleton steps gives 250, or 500 when compressed.
        /// </summary>
        public static long CalculateMaxProgress(BiLingualExportOption bleo, DocumentInfo docinfo, string workingDir)
        {
            long maxProgress = 0;

            maxProgress += docinfo.AllSegmentCount;
            if (bleo.BilingualXLIFFIncludeSkeleton)
            {
                maxProgress += BilingXliffExporter.CalculateProgress(workingDir, docinfo.Name);
            }

            if (bleo.BilingualXLIFFSaveAsCompressed)
            {
                maxProgress *= 2;
            }

            return maxProgress;
        }

        /// <summary>
        /// Public wrapper so that callers holding the interface can query the inherited
        /// cancellation check for a given progress form.
        /// </summary>
        public bool IsCancelled(ProgressForm progressForm)
        {
            return isCancelled(progressForm);
        }
    }
}
