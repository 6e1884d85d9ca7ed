/*
 * Exports translated segments to a Trados-style bilingual RTF file, built on the MS Word
 * converter, and returns configurations of its own type. ExportDocument first checks whether any
 * segment carries a "BilingSegment" tag and whether the working ".mrd" file starts with an RTF
 * header. Some combinations hand the whole export to the base class. The other cases write the RTF
 * directly: a resource header, an info comment, then one group per entry of exportData (read after
 * preProcessBeforeExport runs) with hidden source text and markers or plain target text. The
 * output goes to a temporary file, which SaveExportDocument receives and which is deleted
 * afterwards whatever the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MSWord;
using Group = RentaZo.DocConverters.MSWord.Group;
using RentaZo.Languages;
using Bridarix.Utils;

namespace RentaZo.DocConverters.TradosBilingualRTF
{
    public class BilingualRTFConverter : MSWordConverter
    {
        public const bool IsBilingualConst = true;
        public const string ExtensionDescriptionConst = "Bilingual DOC/RTF Files (*.doc, *.rtf, *.bak)";

        public override bool IsBilingual
        {
            get { return IsBilingualConst; }
        }

        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        /// <summary>
        /// Sets Type to TradosBilingual and replaces ExcludedStyles with a new list holding only
        /// "Etw4winExternal".
        /// </summary>
        public BilingualRTFConverter()
        {
            Type = RTFType.TradosBilingual;
            ExcludedStyles = new ArrayList();
            ExcludedStyles.Add("Etw4winExternal");
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
        {
            // The bilingual flag follows the current Type, which the constructor sets to
            // TradosBilingual.
            return new BilingualRTFConverterConfiguration(false, Type == RTFType.TradosBilingual);
        }

        public override DocumentConverterConfigurationBase Configuration
        {
            // Each read builds a new BilingualRTFConverterConfiguration filled from the base
            // configuration through CopyData, so the returned object is never the one the base
            // holds; writes go straight to the base.
            get
            {
                BilingualRTFConverterConfiguration docCop = new BilingualRTFConverterConfiguration();
                docCop.CopyData(base.Configuration);
                return docCop;
            }
            set
            {
                base.Configuration = value;
            }
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
        {
            return config is BilingualRTFConverterConfiguration;
        }

        public override string ToString()
        {
            return "Bilingual DOC/RTF Filter";
        }

        /// <summary>
        /// Export a translated doc to doc or rtf file
        /// </summary>
        /// <param name="segmentedText">Exteded segment collection with the translated segments</param>
        /// <param name="status">not used</param>
        /// <param name="targetPath">the target file name where the doc should be exported</param>
        public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
        {
            // Only the first ITag of each segment is checked, and the scan stops at the first
            // segment whose first tag is "BilingSegment".
            bool hasITags = false;
            for (int i = 0; i < segmentedText.Count; i++)
                if (segmentedText[i].ITags.Length > 0 && segmentedText[i].ITags[0].Name == "BilingSegment")
                {
                    hasITags = true;
                    break;
                }

            // Any failure to open or read the working file is swallowed and leaves xmlStart empty,
            // so pandocXML becomes false; a file shorter than 16 characters leaves the rest of the
            // buffer as '\0' characters.
            string xmlStart = "";
            try
            {
                Stream fs = FileSystem.File.OpenRead(Path.Combine(workingDirectory, workingFileName) + ".mrd");
                StreamReader sr = new StreamReader(fs);
                char[] xmlStartChars = new char[16];
                sr.Read(xmlStartChars, 0, xmlStartChars.Length);
                xmlStart = new string(xmlStartChars);
                sr.Close();
            }
            catch { }
            bool pandocXML = xmlStart != null ? xmlStart.StartsWith("{\\rtf1") : false;

            // Routing: no BilingSegment tags with an RTF working file uses the base simple export;
            // tags without SimpleFormattingForBilingualRTF and with an RTF working file use the
            // base TradosBilingual export; tags without that flag and no RTF file log a warning
            // and fall through. No tags without an RTF file, or tags with the flag set, also reach
            // the direct writer below.
            if (!hasITags & pandocXML)
            {
                base.ExportDocument(segmentedText, targetPath, RTFType.simple, docExportInfo);
                return;
            }

            if (hasITags && !docExportInfo.SimpleFormattingForBilingualRTF)
            {
                if (pandocXML) // export RTF
                {
                    base.ExportDocument(segmentedText, targetPath, RTFType.TradosBilingual, docExportInfo);
                    return;
                }
                else
                    ProgressListener.LogWarningLocalized(
                        ExceptionMessageSources.DocConverters,
                        "DocConverter.MSWord.TradosBilingual.ExportFallbackToSimpleFormatting"
                    );
            }

            // Every piece of text below is encoded with code page 1250, and the output is built in
            // a temporary file rather than at targetPath.
            defaultCodepage = 1250;
            string mrdName = TempPathHelper.GetTempFileNameC();

            Type = RTFType.TradosBilingual;

            initTradosRTFHelper(true);

            try
            {
                ProgressN = 0;
                mrdOutput = new StreamWriter(FileSystem.File.Create(mrdName));
                MaxProgress = segmentedText.Count;

                //Write the header
                StreamReader headerDataReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFHeader.dat"));
                mrdOutput.Write(headerDataReader.ReadToEnd());
                headerDataReader.Close();
                headerDataReader = null;

                // The document birth id and the simple-formatting flag are encoded into the RTF
                // info group's comment field.
                mrdOutput.WriteLine("{\\info{\\doccomm " + encodeBilingualDocNameInRTFComment(docExportInfo.DocumentBirthId, docExportInfo.SimpleFormattingForBilingualRTF) + "}}");
                mrdOutput.WriteLine("\\pard\\plain ");

                // The cs15 mark keywords match the hidden marker groups written literally in the
                // loop below, and cs20 is used for internal codes.
                TradosRTFHelper.Styletw4winInternalCode = new List<SmartKeyword>();
                TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\cs20"));
                TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\f2"));
                TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\cf6"));
                TradosRTFHelper.Styletw4winInternalCode.Add(new SmartKeyword(@"\fs20"));

                TradosRTFHelper.Styletw4winMarkCode = new List<SmartKeyword>();
                TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\cs15"));
                TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\v"));
                TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\f2"));
                TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\cf12"));
                TradosRTFHelper.Styletw4winMarkCode.Add(new SmartKeyword(@"\sub"));

                // This tw:it tag with value "{MQ}" goes between two segment parts when the earlier
                // part HasFollowingObject, never after the last part of a source or target range.
                ExITag eItTag = new ExITag();
                eItTag.Name = "tw:it";
                eItTag.Attributes = new ExAttr[1];
                eItTag.Attributes[0] = new ExAttr();
                eItTag.Attributes[0].Name = "val";
                eItTag.Attributes[0].Value = "{MQ}";

                preProcessBeforeExport(segmentedText);

                // One Group state object is passed to every CreateRTFOutput call, so formatting
                // state carries over from segment to segment.
                Group actualState = new Group(this, null, false);
                actualState.UC = 0;
                actualState.Codepage = defaultCodepage;

                // When a language has no MS id, its text group gets \noproof instead of a \lang
                // keyword.
                int? srcLangId = LanguageInfo.ToMSLangId(RentaZo.Languages.LanguageData.GetLocaleCodeFromIsoCode3Letter(docExportInfo.LanguagePair.Source.LangCode));
                int? trgLangId = LanguageInfo.ToMSLangId(RentaZo.Languages.LanguageData.GetLocaleCodeFromIsoCode3Letter(docExportInfo.LanguagePair.Target.LangCode));
                for (int ind = 0; ind < exportData.Count; ind++)
                {
                    ExportPair ePair = exportData[ind];
                    mrdOutput.Write('{');

                    // Bilingual layout: leading whitespace, hidden "{0>", source parts
                    // 0..lastSourceSPIdx, "<}" plus matchRate plus "{>", target parts, "<0}",
                    // trailing whitespace. For example, with 4 parts and lastSourceSPIdx 1, parts
                    // 0-1 are source and 2-3 are target; if lastSourceSPIdx is the last index, the
                    // target group is empty.
                    if (!ePair.nonBiling)
                    {
                        mrdOutput.Write(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ePair.segment, true, defaultCodepage, 0, lastFontCode + 1));
                        mrdOutput.Write(@"\v {\cs15\v\f2\cf12\sub\noproof \{0>}");

                        mrdOutput.Write('{');
                        if (srcLangId.HasValue)
                            mrdOutput.Write(@"\lang{0} ", srcLangId.Value);
                        else
                            mrdOutput.Write(@"\noproof ");

                        for (int spInd = 0; spInd <= ePair.lastSourceSPIdx; spInd++)
                        {
                            mrdOutput.Write(RTFDocumentHelper.CreateRTFOutput(ePair.segment, ePair.segment.SegmentParts[spInd], defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));
                            if (spInd != ePair.lastSourceSPIdx && ePair.segment.SegmentParts[spInd].HasFollowingObject)
                                mrdOutput.Write(RTFDocumentHelper.SetITagForDirectRTFStream(eItTag, defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));
                        }
                        mrdOutput.Write('}');

                        // The \v opened before the first marker hides the source text, and this
                        // \v0 ends hidden text so the target stays visible.
                        mrdOutput.Write(@"{\cs15\v\f2\cf12\sub\noproof <\}" + ePair.matchRate + @"\{>}\v0 ");
                        mrdOutput.Write('{');
                        if (trgLangId.HasValue)
                            mrdOutput.Write(@"\lang{0} ", trgLangId.Value);
                        else
                            mrdOutput.Write(@"\noproof ");

                        for (int spInd = ePair.lastSourceSPIdx + 1; spInd < ePair.segment.SegmentParts.Length; spInd++)
                        {
                            mrdOutput.Write(RTFDocumentHelper.CreateRTFOutput(ePair.segment, ePair.segment.SegmentParts[spInd], defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));

                            if (spInd != ePair.segment.SegmentParts.Length - 1
                                && ePair.segment.SegmentParts[spInd].HasFollowingObject)
                                mrdOutput.Write(RTFDocumentHelper.SetITagForDirectRTFStream(eItTag, defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));
                        }
                        mrdOutput.Write('}');

                        mrdOutput.Write(@"\v {\cs15\v\f2\cf12\sub\noproof <0\}}\v0 ");
                        mrdOutput.Write(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ePair.segment, false, defaultCodepage, 0, lastFontCode + 1));
                    }
                    else
                    {
                        // Pairs marked nonBiling are written as visible target-language text only,
                        // with no markers.
                        mrdOutput.Write('{');
                        if (trgLangId.HasValue)
                            mrdOutput.Write("\\lang{0} ", trgLangId.Value);
                        else
                            mrdOutput.Write(@"\noproof ");

                        mrdOutput.Write(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ePair.segment, true, defaultCodepage, 0, lastFontCode + 1));

                        foreach (ExSegmentPart sp in ePair.segment.SegmentParts)
                        {
                            mrdOutput.Write(RTFDocumentHelper.CreateRTFOutput(ePair.segment, sp, defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));

                            // The last part is recognised by reference comparison with the final
                            // array element.
                            if (sp != ePair.segment.SegmentParts[ePair.segment.SegmentParts.Length - 1]
                                && sp.HasFollowingObject)
                                mrdOutput.Write(RTFDocumentHelper.SetITagForDirectRTFStream(eItTag, defaultCodepage, actualState, TradosRTFHelper, lastFontCode + 1));
                        }

                        mrdOutput.Write(RTFDocumentHelper.CreateStartingEndingWhitespaceRTFOutput(ePair.segment, false, defaultCodepage, 0, lastFontCode + 1));
                        mrdOutput.Write('}');
                    }

                    // \par goes between pairs but not after the last one, so the document gets no
                    // trailing empty paragraph.
                    if (ind < exportData.Count - 1)
                        mrdOutput.Write("\\par");

                    mrdOutput.Write('}');
                    mrdOutput.WriteLine();

                    // The cap keeps ProgressN within MaxProgress, which counts segments and not
                    // exportData entries.
                    if (ProgressN < MaxProgress)
                        ProgressN++;
                }
                // Every group written since the header is balanced, so this brace closes a group
                // that the header left open.
                mrdOutput.Write('}');
                mrdOutput.Close();

                SaveExportDocument(targetPath, mrdName);
            }
            catch
            {
                // On failure the writer is closed so the finally block can delete the temporary
                // file, and the exception is rethrown unchanged.
                if (mrdOutput != null)
                {
                    mrdOutput.Close();
                    mrdOutput = null;
                }
                throw;
            }
            finally
            {
                tryDeleteFile(mrdName, 3, 300);
            }
        }

        /// <summary>
        /// Initiate the trados tag replacer helper class
        /// </summary>
        protected void initTradosRTFHelper(bool enable)
        {
            // Enabled is set before Init, so Init runs with the requested state.
            TradosRTFHelper.Enabled = enable;
            TradosRTFHelper.Init();
        }
    }
}
