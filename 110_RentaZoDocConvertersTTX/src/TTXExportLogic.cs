/*
 * Rebuilds a translated TTX file from the files stored in the skeleton directory. These are a
 * skeleton, a units file mapping unit numbers to section indices, and a languages file. Export
 * reads the languages and the unit map first, then streams the skeleton line by line through
 * replaceUnit. That method swaps placeholder markers for Tu/Tuv markup built from the sections. It
 * also fills an empty UserSettings target language until the first line with a unit. On failure,
 * any partly written target is deleted and the exception is rethrown.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TTX
{
    class TTXExportLogic : TTXLogicBase
    {
        private readonly ParagraphBasedDocumentExportInfo ei;
        private readonly TTXConverterConfig config;

        private readonly string skeletonFileNameFull;
        private readonly string langsFileNameFull;
        private readonly string unitsFileNameFull;

        private string srcLangCode;
        private string trgLangCode;

        /// <summary>
        /// Matches a UserSettings element whose TargetLanguage attribute is empty. Group 1 captures
        /// everything up to and including the opening quote, so the target code can be appended
        /// right after it.
        /// </summary>
        private Regex reUserSettings = new Regex("(<UserSettings[^>]+TargetLanguage=\")\"");
        /// <summary>
        /// Raw placeholder; group 1 is the unit number, which is looked up in the units file.
        /// </summary>
        private Regex reTuRaw = new Regex(@"#X￼([0-9]+)￼X#");

        private TTXLanguageCodes ttxLangCodes = new TTXLanguageCodes();

        /// <summary>
        /// Cleared at the first skeleton line containing any unit placeholder. After that,
        /// UserSettings is no longer searched for.
        /// </summary>
        private bool lookForUserSettings = true;

        private readonly IFileSystem fileSystem;

        public TTXExportLogic(ParagraphBasedDocumentExportInfo exportInfo, TTXConverterConfig config)
        {
            fileSystem = DocConverterFileSystem.Default;
            ei = exportInfo;
            this.config = config;

            this.skeletonFileNameFull = Path.Combine(ei.SkeletonStorageDir, sklFileName);
            this.unitsFileNameFull = Path.Combine(ei.SkeletonStorageDir, sklUnitsFileName);
            this.langsFileNameFull = Path.Combine(ei.SkeletonStorageDir, sklLangsFileName);
        }

        public void Export(List<TranslatableSection> sections)
        {
            // Any existing target is removed before rebuilding, so a failed export does not leave
            // an old file looking current.
            if (fileSystem.File.Exists(ei.TargetPath))
                fileSystem.File.Delete(ei.TargetPath);

            // read skeleton+units according to skl encoding

            Encoding sklEncoding = getEncoding(skeletonFileNameFull);
            StreamReader sr = null;
            StreamWriter sw = null;
            try
            {
                // Must run before the loop, because replaceUnit and createRawContent use the
                // language codes and the unit map.
                identifyLangs();
                Dictionary<int, int> cuIdxToLabelIdx = readUnitsFile();

                // start reading actual preskeleton
                sr = new StreamReader(fileSystem.File.OpenRead(skeletonFileNameFull), sklEncoding);
                // The target is written with the skeleton's encoding. Each line ends with the
                // writer's newline, whatever the skeleton used.
                sw = new StreamWriter(fileSystem.File.Create(ei.TargetPath), sklEncoding);
                string sklLine;
                while ((sklLine = sr.ReadLine()) != null)
                {
                    // replace units with skeleton fragments to create target
                    string lineReplaced = replaceUnit(sklLine, sections, cuIdxToLabelIdx);
                    sw.WriteLine(lineReplaced);
                }
                sw.Flush();
                sw.Close(); sw.Dispose(); sw = null;
                sr.Close(); sr.Dispose(); sr = null;
            }
            catch
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                    if (fileSystem.File.Exists(ei.TargetPath))
                    {
                        try { fileSystem.File.Delete(ei.TargetPath); } catch { }
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Each line must hold at least two colons. The first two fields are parsed as the unit
        /// number and the section index, and text after the second colon is ignored. For example,
        /// "12:3:x" maps unit 12 to section 3. A line with fewer colons makes Substring throw, and
        /// a repeated unit number overwrites the earlier one.
        /// </summary>
        private Dictionary<int, int> readUnitsFile()
        {
            Dictionary<int, int> cuIdxToLabelIdx = new Dictionary<int, int>();
            using (FileSystemStream fs = fileSystem.File.OpenRead(unitsFileNameFull))
            using (StreamReader sr = new StreamReader(fs))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    int i = line.IndexOf(':', 0);
                    int j = line.IndexOf(':', i + 1);

                    string key = line.Substring(0, i);
                    string val = line.Substring(i + 1, j - i - 1);

                    cuIdxToLabelIdx[int.Parse(key)] = int.Parse(val);
                }
            }

            return cuIdxToLabelIdx;
        }

        /// <summary>
        /// The first line is the source entry and the second is the target entry, so the file must
        /// have both lines. Only the first ';'-separated field of each is used, and only if it is
        /// not empty. Otherwise the code falls back to the Trados code for the project's language
        /// pair.
        /// </summary>
        private void identifyLangs()
        {
            using (FileSystemStream fs = fileSystem.File.OpenRead(langsFileNameFull))
            using (StreamReader sr = new StreamReader(fs))
            {
                string srcLine = sr.ReadLine();
                // Only if a language set property was defined will the langFile have a corresponding property value, 
                // thus we need to check that it was defined.
                string[] srcLineComponents = srcLine.Split(';');
                if ((srcLineComponents.Length != 0) && (srcLineComponents[0] != ""))
                    srcLangCode = srcLineComponents[0];

                string trgLine = sr.ReadLine();
                string[] trgLineComponents = trgLine.Split(';');
                if ((trgLineComponents.Length != 0) &&(trgLineComponents[0]!="")) 
                    trgLangCode = trgLineComponents[0];
            }

            if (srcLangCode == null)
                srcLangCode = ttxLangCodes.GetTradosCode(ei.LanguagePair.Source.LangCode);

            if (trgLangCode == null)
                trgLangCode = ttxLangCodes.GetTradosCode(ei.LanguagePair.Target.LangCode);
        }

        private string replaceUnit(string sklLine, List<TranslatableSection> sections, Dictionary<int, int> cuIdxToLabelIdx)
        {
            Match m = null;
            if (lookForUserSettings)
                m = reUserSettings.Match(sklLine);
            if (m != null && m.Success)
            {
                // change target language in user settings
                string userSetting = m.Groups[1].Value;
                userSetting += trgLangCode;
                // String.Replace changes every occurrence of the captured prefix on the line, not
                // just the match.
                sklLine = sklLine.Replace(m.Groups[1].Value, userSetting);
            }

            // Matches are collected on the unchanged line, and each group 1 holds a unit number. A
            // unit missing from the map makes the dictionary lookup throw KeyNotFoundException.
            MatchCollection mcRaw = reTuRaw.Matches(sklLine);
            MatchCollection mcTuv = reTuvTarget.Matches(sklLine);
            MatchCollection mcTu = reTuMQ.Matches(sklLine);

            if (mcRaw.Count == 0 && mcTuv.Count == 0 && mcTu.Count == 0)
                return sklLine;

            lookForUserSettings = false;

            // start replacing        
            StringBuilder updatedLine = new StringBuilder(sklLine);

            // Unit tags take their match rate, translation state and lock from the first segment's
            // metadata only.
            foreach (Match m3 in mcTu)
            {
                int unit = int.Parse(m3.Groups[1].Value);
                int cuIdx = cuIdxToLabelIdx[unit];
                var ts = sections[cuIdx];

                string newSrcFull = createTuTag(ts.MetaList[0].InsertedMatchSet ? ts.MetaList[0].InsertedMatch.MatchRate : 0,
                    ts.MetaList[0].TranslationState, ts.MetaList[0].Locked);

                updatedLine.Replace(m3.Value, newSrcFull);
            }

            foreach (Match m1 in mcTuv)
            {
                int unit = int.Parse(m1.Groups[1].Value);
                int cuIdx = cuIdxToLabelIdx[unit];
                var ts = sections[cuIdx];
                var strToUse = ts.Target;
                StringBuilder newTgtFull = new StringBuilder(strToUse.Length); ;
                // The whole target text goes into the target Tuv, as the range runs from 0 to its
                // length.
                createTuvContent(newTgtFull, strToUse, 0, strToUse.Length);
                updatedLine.Replace(m1.Value, newTgtFull.ToString());
            }

            foreach (Match m2 in mcRaw)
            {
                int unit = int.Parse(m2.Groups[1].Value);
                int cuIdx = cuIdxToLabelIdx[unit];
                var ts = sections[cuIdx];

                string newRaw = createRawContent(ts);

                updatedLine.Replace(m2.Value, newRaw);
            }

            return updatedLine.ToString();
        }

        /// <summary>
        /// Emits one Tu for each segment. Segment i spans from the previous end point (or 0) up to
        /// end point i. Leading and trailing whitespace, taken from the target characters, is
        /// written outside the Tu. The same counts are also trimmed from the source Tuv. For
        /// example, with target end points [10,25], StartingWsCount 1 and EndingWsCount 2, segment
        /// 1 writes char 10 before the Tu. Its Tuv then holds chars 11 to 22, and chars 23 and 24
        /// follow the Tu.
        /// </summary>
        private string createRawContent(TranslatableSection ts)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < ts.MetaList.Count; i++)
            {
                var meta = ts.MetaList[i];

                int firstSrcSeg = (i == 0) ? 0 : ts.SourceSegEndPoints[i - 1];
                int firstTrgSeg = (i == 0) ? 0 : ts.TargetSegEndPoints[i - 1];

                int srcSegLen = ts.SourceSegEndPoints[i] - firstSrcSeg;
                int trgSegLen = ts.TargetSegEndPoints[i] - firstTrgSeg;

                for (int n = firstTrgSeg; n != firstTrgSeg + meta.StartingWsCount; n++)
                    sb.Append(escapeXml(ts.Target.Chars[n].Char.Value, false));

                sb.Append("<Tu");

                int matchRate = meta.InsertedMatchSet ? meta.InsertedMatch.MatchRate : 0;
                // Rates above 100 are clamped, so MatchPercent stays in the range 0 to 100.
                if (matchRate > 100)
                    matchRate = 100;

                // Confirmed and Proofread are written as manual, Reserved gets no Origin
                // attribute, and every other state is written as undefined.
                string strOrigin = " Origin=\"undefined\"";
                if (meta.TranslationState == Constants.TransStatus.Confirmed ||
                    meta.TranslationState == Constants.TransStatus.Proofread)
                    strOrigin = " Origin=\"manual\"";
                else if (meta.TranslationState == Constants.TransStatus.Reserved)
                    strOrigin = "";

                sb.Append(strOrigin);
                sb.Append(" MatchPercent=\"" + matchRate.ToString() + "\">");

                sb.Append("<Tuv Lang=\"" + srcLangCode + "\">");
                createTuvContent(sb, ts.Source, firstSrcSeg + meta.StartingWsCount, srcSegLen - meta.StartingWsCount - meta.EndingWsCount);
                sb.Append("</Tuv>");

                sb.Append("<Tuv Lang=\"" + trgLangCode + "\">");
                createTuvContent(sb, ts.Target, firstTrgSeg + meta.StartingWsCount, trgSegLen - meta.StartingWsCount - meta.EndingWsCount);
                sb.Append("</Tuv>");

                sb.Append("</Tu>");

                for (int n = firstTrgSeg + trgSegLen - meta.EndingWsCount; n != firstTrgSeg + trgSegLen; n++)
                    sb.Append(escapeXml(ts.Target.Chars[n].Char.Value, false));
            }

            return sb.ToString();
        }
    }
}
