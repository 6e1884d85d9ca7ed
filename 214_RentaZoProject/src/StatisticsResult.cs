/*
 * Holds the serializable result model of a statistics and TM analysis job, plus the arithmetic
 * that fills it. Segment-level Step calls add counts into CountInfoBase buckets, either through
 * CountInfos (by match rate), PostTranslationCountInfo (per user, per document and per slice) or
 * UserCounts (per user and role). FromRawCountInfo and FromRawAnalysisInfo turn raw totals into
 * report entries with floored integer percents and two-decimal percent strings. The Merge methods
 * sum several results into one. Percent strings use a static format with a '.' separator next to a
 * copy of the current culture. AddTagsToCharAndWordCounts folds weighted tag counts into char and
 * word counts, and for TMAnalysisInfo the stored percents stay stale until RecalculatePercents
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Project {
    /// <summary>
    /// Has no fields or methods of its own and only groups the nested report types.
    /// Project.CountInfo in several signatures is a separate type at namespace level, not the
    /// nested StatisticsResult.CountInfo, and the code converts between the two.
    /// </summary>
    public class StatisticsResult {
        /// <summary>
        /// A value type. Copying a HeaderInfo copies both option structs by value, so option
        /// changes made on a copy never reach the original.
        /// </summary>
        [Serializable]
        public struct HeaderInfo {
            public string Title;
            public CountOptions CountOptions;
            public TMAnalysisOptions TMAnalysisOptions;
        }

        [Serializable]
        public struct CountOptions {
            public bool ShowCounts;
            public bool IncludeTarget;
            public bool StatusReport;
            public bool ShowForEachDocument;
            public bool ShowAsianNonAsianForSource;
            public bool ShowAsianNonAsianForTarget;
            /// <summary>
            /// OptionalField lets formatter-serialized data that lacks this member still
            /// deserialize. The flag is then left at false.
            /// </summary>
            [OptionalField]
            public bool ShowWeightedCounts;
        }

        [Serializable]
        public struct TMAnalysisOptions {
            public bool ShowResultsForEachFile;
            public bool Analysis;
            public bool Homogenity;
            public bool AnalysisByTM;
            public bool ShowAsianNonAsian;
        }

        [Serializable]
        public struct AnalysisGroup {
            public CountInfo CountInfo;
            public TMAnalysisInfo TMAnalysisInfo;
            public TMAnalysisInfo[] TMAnalysisInfoByTM;
            /// <summary>
            /// May be null after deserializing data written without it, so readers must check
            /// before use.
            /// </summary>
            [OptionalField]
            public TMAnalysisInfo AnalysisWithMTInfo;
        }

        [Serializable]
        [JobResultType]
        public class StatInfo {
            public StatisticsResult.HeaderInfo HeaderInfo;
            public StatisticsResult.SummaryInfo SummaryInfo;
            public StatisticsResult.DocumentInfo[] DocumentInfos;
            public StatisticsResult.UserCounts UserCounts;
            public PostTranslationCounts PostTranslationCounts;
            public String ProjectTMDataFile;
            /// <summary>
            /// Each optional Guid below becomes Guid.Empty when the stored data does not contain
            /// it.
            /// </summary>
            [OptionalField]
            public Guid AnalysisReportID;
            [OptionalField]
            public Guid ProjectGuid;
            [OptionalField]
            public Guid AnalysisWithMTReportId;
        }

        [Serializable]
        public class DocumentInfo {
            public String Name;
            public Guid DocGuid;
            public String FullPath;
            /// <summary>
            /// Null when absent from older serialized data.
            /// </summary>
            [OptionalField]
            public string FullPackagePath;
            public String FileName;
            
            public AnalysisGroup AnalysisGroup;


            /// <summary>
            /// XmlIgnore keeps these live references out of XML output. After an XML round trip
            /// DocInfo and SliceAnalysisData are null, and only the Guid and path fields identify
            /// the document.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public IDocumentInfo DocInfo;
            [System.Xml.Serialization.XmlIgnore]
            [OptionalField]
            public SliceInfo[] SliceAnalysisData;

        }

        [Serializable]
        public class SliceInfo {
            public Guid SliceGuid;
            public TMAnalysisInfo TMAnalysis;

            [System.Xml.Serialization.XmlIgnore]
            public IDocumentSliceInfo Slice;
        }

        [Serializable]
        public class SummaryInfo {
            public String Name;
            public AnalysisGroup AnalysisGroup;
        }

        [Serializable]
        public class TMAnalysisInfo {
            public String Scope;
            public String ScopeHTML;
            public String Resources;
            /// <summary>
            /// Null either when the raw corpus Guid was Guid.Empty or when the stored data lacks
            /// the field.
            /// </summary>
            [OptionalField]
            public Nullable<Guid> ResourceGuid;
            public AnalysisInfo.AnalysisInfoEntry TMAll;
            public AnalysisInfo.AnalysisInfoEntry TMNoHits;
            public AnalysisInfo.AnalysisInfoEntry TMHits50_74;
            public AnalysisInfo.AnalysisInfoEntry TMHits75_84;
            public AnalysisInfo.AnalysisInfoEntry TMHits85_94;
            public AnalysisInfo.AnalysisInfoEntry TMHits95_99;
            public AnalysisInfo.AnalysisInfoEntry TMHits100;
            public AnalysisInfo.AnalysisInfoEntry TMHits101;
            public AnalysisInfo.AnalysisInfoEntry TMRepetition;
            public AnalysisInfo.AnalysisInfoEntry XTranslated;
            public AnalysisInfo.AnalysisInfoEntry Fragments;
            [OptionalField]
            public AnalysisInfo.AnalysisInfoEntry MachineTranslated;
            
            /// <summary>
            /// Shared by every instance and thread. It is written only in the static constructor
            /// and then only read, as the fixed-separator format for PercentEx strings.
            /// </summary>
            static NumberFormatInfo avgCharNumberFormat;

            public static NumberFormatInfo AvgCharNumberFormat{
                get{
                    return avgCharNumberFormat;
                }
            }
            
            /// <summary>
            /// Runs once, before the type is first used. The clone is needed because CurrentInfo
            /// can be read-only, and NumberFormatInfo.Clone returns a writable copy. It takes the
            /// culture of whichever thread first touches the type. Only the decimal separator and
            /// digit count are overridden, so 12.5 with "0.00" prints "12.50" even under a
            /// comma-decimal culture.
            /// </summary>
            static TMAnalysisInfo() {
                avgCharNumberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                avgCharNumberFormat.NumberDecimalDigits = 2;
                avgCharNumberFormat.NumberDecimalSeparator = ".";
            }

            /// <summary>
            /// Sums each category with the entry type's + operator, starting from a fresh instance.
            /// A null list makes the foreach throw, and so does a null element when its TMAll is
            /// read. Percent fields are not recomputed here, so callers needing percents on the
            /// merged table must compute them afterwards, for example with RecalculatePercents.
            /// </summary>
            public static TMAnalysisInfo MergeAnalysisInfos(List<TMAnalysisInfo> analysisInfosToMerge) {
                TMAnalysisInfo result = new TMAnalysisInfo();
                foreach (TMAnalysisInfo readInfo in analysisInfosToMerge) {
                    result.TMAll += readInfo.TMAll;
                    result.TMHits101 += readInfo.TMHits101;
                    result.TMHits100 += readInfo.TMHits100;
                    result.TMHits50_74 += readInfo.TMHits50_74;
                    result.TMHits75_84 += readInfo.TMHits75_84;
                    result.TMHits85_94 += readInfo.TMHits85_94;
                    result.TMHits95_99 += readInfo.TMHits95_99;
                    result.TMNoHits += readInfo.TMNoHits;
                    result.TMRepetition += readInfo.TMRepetition;
                    result.XTranslated += readInfo.XTranslated;
                    result.MachineTranslated += readInfo.MachineTranslated;
                }

                // The text and Guid fields come from the first item only, and differing values in
                // later items are dropped. An empty list returns a blank instance whose strings
                // and ResourceGuid are null.
                if (analysisInfosToMerge.Count > 0) {
                    result.Resources = analysisInfosToMerge[0].Resources;
                    result.ResourceGuid = analysisInfosToMerge[0].ResourceGuid;
                    result.Scope = analysisInfosToMerge[0].Scope;
                    result.ScopeHTML = analysisInfosToMerge[0].ScopeHTML;
                }
                return result;
            }

            /// <summary>
            /// Builds a report table from a raw AnalysisInfo. Every category gets the same
            /// treatment: its entry is copied over, then given an integer percent, a '.'-separated
            /// string and a culture-formatted string, each measured against one shared denominator.
            /// Scope, HTML scope and resources come from the arguments, not from src.
            /// </summary>
            public static TMAnalysisInfo FromRawAnalysisInfo(AnalysisInfo src, string scope, string scopeHTML, string resources) {
                TMAnalysisInfo myAnalysisInfo = new TMAnalysisInfo();
                // The denominator is the sum of the ten category word counts. TMAll and Fragments
                // are not part of it, so TMAll's own percent is its word count measured against
                // this sum.
                int WordCount = src.TMHits101.SourceWordCount + src.TMHits100.SourceWordCount + src.TMHits95_99.SourceWordCount + src.TMHits85_94.SourceWordCount + src.TMHits75_84.SourceWordCount + src.TMHits50_74.SourceWordCount + src.TMNoHits.SourceWordCount + src.TMRepetition.SourceWordCount + src.XTranslated.SourceWordCount + src.MachineTranslated.SourceWordCount;
                // A writable copy of the caller's culture, used only for the PercentExLocal
                // strings. It is cloned on each call, so it follows the current thread's culture
                // at call time, unlike the static format.
                NumberFormatInfo currentInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                double exactPercent = 0;
                
                myAnalysisInfo.TMAll = src.TMAll;
                // The integer percent is floored. For example, 37 words out of 120 gives 30.83, so
                // Percent is 30. A zero denominator yields 0 instead of a division by zero, which
                // for doubles would give NaN or Infinity.
                myAnalysisInfo.TMAll.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMAll.SourceWordCount) * 100 / (double)WordCount);
                // The exact value keeps two decimals. In the 37 of 120 example it is 30.83, which
                // PercentEx shows as "30.83" and a comma-decimal culture shows in PercentExLocal
                // as "30,83". Math.Round rounds a midpoint to the even neighbour.
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMAll.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMAll.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMAll.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMNoHits = src.TMNoHits;
                myAnalysisInfo.TMNoHits.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMNoHits.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMNoHits.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMNoHits.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMNoHits.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                // The following category blocks repeat the TMAll steps with their own word count
                // over the same denominator. The denominator is exactly their sum, and each
                // percent is floored, so the integer percents add up to 100 or less. Three equal
                // thirds, for example, give 33 + 33 + 33 = 99.
                myAnalysisInfo.TMHits50_74 = src.TMHits50_74;
                myAnalysisInfo.TMHits50_74.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits50_74.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits50_74.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits50_74.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits50_74.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMHits75_84 = src.TMHits75_84;
                myAnalysisInfo.TMHits75_84.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits75_84.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits75_84.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits75_84.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits75_84.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMHits85_94 = src.TMHits85_94;
                myAnalysisInfo.TMHits85_94.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits85_94.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits85_94.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits85_94.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits85_94.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMHits95_99 = src.TMHits95_99;
                myAnalysisInfo.TMHits95_99.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits95_99.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits95_99.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits95_99.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits95_99.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMHits100 = src.TMHits100;
                myAnalysisInfo.TMHits100.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits100.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits100.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits100.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits100.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMHits101 = src.TMHits101;
                myAnalysisInfo.TMHits101.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMHits101.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMHits101.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMHits101.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMHits101.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.TMRepetition = src.TMRepetition;
                myAnalysisInfo.TMRepetition.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.TMRepetition.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.TMRepetition.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.TMRepetition.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.TMRepetition.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.XTranslated = src.XTranslated;
                myAnalysisInfo.XTranslated.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.XTranslated.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.XTranslated.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.XTranslated.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.XTranslated.PercentExLocal = exactPercent.ToString("0.00", currentInfo);

                myAnalysisInfo.MachineTranslated = src.MachineTranslated;
                myAnalysisInfo.MachineTranslated.Percent = WordCount == 0 ? 0 : (int)Math.Floor(((double)src.MachineTranslated.SourceWordCount) * 100 / (double)WordCount);
                exactPercent = WordCount == 0 ? 0 : Math.Round(((double)src.MachineTranslated.SourceWordCount) * 100 / (double)WordCount, 2);
                myAnalysisInfo.MachineTranslated.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                myAnalysisInfo.MachineTranslated.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                
                myAnalysisInfo.Scope = scope;
                myAnalysisInfo.ScopeHTML = scopeHTML;
                myAnalysisInfo.Resources = resources;
                // Guid.Empty from the raw data is stored as null, so a missing corpus is told
                // apart by HasValue rather than by an empty Guid.
                myAnalysisInfo.ResourceGuid = src.TMCorpusGuid == Guid.Empty ? (Nullable<Guid>)null : src.TMCorpusGuid;
                return myAnalysisInfo;

            }

            /// <summary>
            /// Adds round(tagCount × weight) to each category's source char count and word count,
            /// then rebuilds TMAll as the sum of the ten categories. A weight of 0 skips that half
            /// entirely, and a negative weight subtracts. Stored percents are not updated, so
            /// RecalculatePercents must follow if percents are shown.
            /// </summary>
            public void AddTagsToCharAndWordCounts(double charWeight, double  wordWeight) {

                if (charWeight != 0) {
                    // Math.Round rounds midpoints to even. With a weight of 0.5, 5 tags add 2 and
                    // 7 tags add 4.
                    TMHits101.SourceCharCount += (int)Math.Round((double)TMHits101.SourceTagCount * charWeight);
                    TMHits100.SourceCharCount += (int)Math.Round((double)TMHits100.SourceTagCount * charWeight);
                    TMHits50_74.SourceCharCount += (int)Math.Round((double)TMHits50_74.SourceTagCount * charWeight);
                    TMHits75_84.SourceCharCount += (int)Math.Round((double)TMHits75_84.SourceTagCount * charWeight);
                    TMHits85_94.SourceCharCount += (int)Math.Round((double)TMHits85_94.SourceTagCount * charWeight);
                    TMHits95_99.SourceCharCount += (int)Math.Round((double)TMHits95_99.SourceTagCount * charWeight);
                    TMNoHits.SourceCharCount += (int)Math.Round((double)TMNoHits.SourceTagCount * charWeight);
                    TMRepetition.SourceCharCount += (int)Math.Round((double)TMRepetition.SourceTagCount * charWeight);
                    XTranslated.SourceCharCount += (int)Math.Round((double)XTranslated.SourceTagCount * charWeight);
                    MachineTranslated.SourceCharCount += (int)Math.Round((double)MachineTranslated.SourceTagCount * charWeight);

                    // TMAll is overwritten rather than incremented, so its own tag count is never
                    // applied. The ten-category sum replaces its previous char total.
                    TMAll.SourceCharCount = TMHits101.SourceCharCount + TMHits100.SourceCharCount + TMHits50_74.SourceCharCount + TMHits75_84.SourceCharCount + TMHits85_94.SourceCharCount + TMHits95_99.SourceCharCount + TMNoHits.SourceCharCount + TMRepetition.SourceCharCount + XTranslated.SourceCharCount + MachineTranslated.SourceCharCount;
                }
                if (wordWeight != 0) {
                    TMHits101.SourceWordCount += (int)Math.Round((double)TMHits101.SourceTagCount * wordWeight);
                    TMHits100.SourceWordCount += (int)Math.Round((double)TMHits100.SourceTagCount * wordWeight);
                    TMHits50_74.SourceWordCount += (int)Math.Round((double)TMHits50_74.SourceTagCount * wordWeight);
                    TMHits75_84.SourceWordCount += (int)Math.Round((double)TMHits75_84.SourceTagCount * wordWeight);
                    TMHits85_94.SourceWordCount += (int)Math.Round((double)TMHits85_94.SourceTagCount * wordWeight);
                    TMHits95_99.SourceWordCount += (int)Math.Round((double)TMHits95_99.SourceTagCount * wordWeight);
                    TMNoHits.SourceWordCount += (int)Math.Round((double)TMNoHits.SourceTagCount * wordWeight);
                    TMRepetition.SourceWordCount += (int)Math.Round((double)TMRepetition.SourceTagCount * wordWeight);
                    XTranslated.SourceWordCount += (int)Math.Round((double)XTranslated.SourceTagCount * wordWeight);
                    MachineTranslated.SourceWordCount += (int)Math.Round((double)MachineTranslated.SourceTagCount * wordWeight);
                    // The same rebuild for words. Only after this does TMAll.SourceWordCount equal
                    // the denominator that FromRawAnalysisInfo used.
                    TMAll.SourceWordCount = TMHits101.SourceWordCount + TMHits100.SourceWordCount + TMHits50_74.SourceWordCount + TMHits75_84.SourceWordCount + TMHits85_94.SourceWordCount + TMHits95_99.SourceWordCount + TMNoHits.SourceWordCount + TMRepetition.SourceWordCount + XTranslated.SourceWordCount + MachineTranslated.SourceWordCount;
                }

            }

            /// <summary>
            /// Replaces each listed entry with a new default one, so every count and percent starts
            /// over. Scope, ScopeHTML, Resources and ResourceGuid keep their values.
            /// </summary>
            internal void Reset() {
                TMAll = new AnalysisInfo.AnalysisInfoEntry();
                TMHits100 = new AnalysisInfo.AnalysisInfoEntry();
                TMHits101 = new AnalysisInfo.AnalysisInfoEntry();
                TMHits50_74 = new AnalysisInfo.AnalysisInfoEntry();
                TMHits75_84 = new AnalysisInfo.AnalysisInfoEntry();
                TMHits85_94 = new AnalysisInfo.AnalysisInfoEntry();
                TMHits95_99 = new AnalysisInfo.AnalysisInfoEntry();
                TMNoHits = new AnalysisInfo.AnalysisInfoEntry();
                TMRepetition = new AnalysisInfo.AnalysisInfoEntry();
                XTranslated = new AnalysisInfo.AnalysisInfoEntry();
                MachineTranslated = new AnalysisInfo.AnalysisInfoEntry();
            }

            /// <summary>
            /// Recomputes each entry's percents through the entry type's RecalculatePercent, whose
            /// result is assigned back into the field. The denominator is TMAll.SourceWordCount,
            /// read after TMAll has been reassigned, so TMAll must go first. FromRawAnalysisInfo
            /// instead divides by the ten-category sum. The two agree after
            /// AddTagsToCharAndWordCounts has run with a nonzero word weight, because that rebuilds
            /// TMAll as the sum.
            /// </summary>
            internal void RecalculatePercents() {
                NumberFormatInfo currentInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                TMAll = TMAll.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits101 = TMHits101.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits100 = TMHits100.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits50_74 = TMHits50_74.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits75_84 = TMHits75_84.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits85_94 = TMHits85_94.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMHits95_99 = TMHits95_99.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMNoHits = TMNoHits.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                TMRepetition = TMRepetition.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                XTranslated = XTranslated.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
                MachineTranslated = MachineTranslated.RecalculatePercent(avgCharNumberFormat, currentInfo, TMAll.SourceWordCount);
            }
        }


        [Serializable]
        public class CountInfo {
            /// <summary>
            /// A separate static format with the same settings as the one in TMAnalysisInfo. It is
            /// captured the same way, on the thread that first touches CountInfo.
            /// </summary>
            static NumberFormatInfo avgCharNumberFormat;
            public static NumberFormatInfo AvgCharNumberFormat{
                get{
                    return avgCharNumberFormat;
                }
            }
            
            static CountInfo() {
                avgCharNumberFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                avgCharNumberFormat.NumberDecimalDigits = 2;
                avgCharNumberFormat.NumberDecimalSeparator = ".";
            }

            /// <summary>
            /// Source characters divided by source words, rounded to two decimals. It is set only
            /// by FromRawCountInfo, and 0 when there are no words.
            /// </summary>
            public double AverageCharacterNumberPerWord;
            public string AverageCharacterNumberPerWordTradosString;
            public StatisticsResult.CountStatusReport CountStatusReport;
            public Project.CountInfo.CountInfoEntry All;
            public Project.CountInfo.CountInfoEntry Repetition;
            public Project.CountInfo.CountInfoEntry XTranslated;
            public Project.CountInfo.CountInfoEntry Locked;
            /// <summary>
            /// Default empty strings keep the scope fields non-null on instances not built through
            /// FromRawCountInfo. FromRawCountInfo overwrites them with whatever it is passed, null
            /// included.
            /// </summary>
            public string Scope = String.Empty;
            public string ScopeHTML = "";


            /// <summary>
            /// Sums report tables into the raw Project.CountInfo type, the same type
            /// FromRawCountInfo accepts, using that type's + operator on each entry. A null list or
            /// null element throws on access.
            /// </summary>
            public static Project.CountInfo MergeCountInfos(List<StatisticsResult.CountInfo> countInfosToMerge) {
                Project.CountInfo result = new Project.CountInfo();
                NumberFormatInfo currentInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                double exactPercent = 0;

                foreach (StatisticsResult.CountInfo readInfo in countInfosToMerge) {
                    result.All += readInfo.All;
                    result.Locked += readInfo.Locked;
                    result.Repetition += readInfo.Repetition;
                    result.XTranslated += readInfo.XTranslated;
                    // Items without a status report add only their All, Locked, Repetition and
                    // XTranslated entries, and the status totals of the result grow only from
                    // items that have one.
                    if (readInfo.CountStatusReport != null) {
                        result.NotStarted += readInfo.CountStatusReport.NotStarted;
                        result.Confirmed += readInfo.CountStatusReport.Confirmed;
                        result.Reviewer1Confirmed += readInfo.CountStatusReport.Reviewer1Confirmed;
                        result.Edited += readInfo.CountStatusReport.Edited;
                        result.Rejected += readInfo.CountStatusReport.Rejected;
                        result.FragAssembled += readInfo.CountStatusReport.FragAssembled;
                        result.Pretranslated += readInfo.CountStatusReport.Pretranslated;
                        result.Proofread += readInfo.CountStatusReport.Proofread;
                        result.MTTranslated += readInfo.CountStatusReport.MTTranslated;
                    }
                }
                // All is measured against itself, so its percent is 100 and its strings are
                // "100.00" whenever the total is nonzero, and 0 and "0.00" when it is zero.
                result.All.Percent = result.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)result.All.SourceWordCount) * 100 / (double)result.All.SourceWordCount);
                exactPercent = result.All.SourceWordCount == 0 ? 0 : Math.Round(((double)result.All.SourceWordCount) * 100 / (double)result.All.SourceWordCount, 2);
                result.All.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.All.PercentExLocal = exactPercent.ToString("0.00",currentInfo);

                // Only All and Repetition get percents here. Locked, XTranslated and the status
                // entries of the result keep whatever the + operator produced.
                result.Repetition.Percent = result.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)result.Repetition.SourceWordCount) * 100 / (double)result.All.SourceWordCount);
                exactPercent = result.All.SourceWordCount == 0 ? 0 : Math.Round(((double)result.Repetition.SourceWordCount) * 100 / (double)result.All.SourceWordCount, 2);
                result.Repetition.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.Repetition.PercentExLocal = exactPercent.ToString("0.00",currentInfo);

                return result;
            }

            /// <summary>
            /// Copies each raw entry and measures it against src.All.SourceWordCount, then sets its
            /// two target-count flags from includeTarget, so all entries in one result agree on
            /// whether target counts are marked as present. Unlike MergeCountInfos, it gives every
            /// status entry a percent as well.
            /// </summary>
            public static CountInfo FromRawCountInfo(Project.CountInfo src, bool statusReport, bool includeTarget, string scope, string scopeHTML) {
                CountInfo result = new CountInfo();
                NumberFormatInfo currentInfo = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
                double exactPercent = 0;


                result.All = src.All;
                // As in MergeCountInfos, All over itself gives 100 for any nonzero total.
                result.All.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.All.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.All.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.All.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.All.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.All.TargetWordCountSpecified = includeTarget;
                result.All.TargetCharCountSpecified = includeTarget;

                result.Repetition = src.Repetition;
                // For example, 25 repeated words out of 200 give Percent 12 and the strings
                // "12.50" and, in a comma-decimal culture, "12,50".
                result.Repetition.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Repetition.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Repetition.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.Repetition.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.Repetition.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.Repetition.TargetWordCountSpecified = includeTarget;
                result.Repetition.TargetCharCountSpecified = includeTarget;

                result.XTranslated = src.XTranslated;
                result.XTranslated.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.XTranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.XTranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.XTranslated.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.XTranslated.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.XTranslated.TargetWordCountSpecified = includeTarget;
                result.XTranslated.TargetCharCountSpecified = includeTarget;

                result.Locked = src.Locked;
                result.Locked.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Locked.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Locked.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.Locked.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.Locked.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.Locked.TargetWordCountSpecified = includeTarget;
                result.Locked.TargetCharCountSpecified = includeTarget;

                // For example, 540 characters over 100 words give 5.4, stored as the double 5.4
                // and the string "5.40". Zero words give 0 and "0.00" instead of a division by
                // zero.
                result.AverageCharacterNumberPerWord = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.All.SourceCharCount / (double)src.All.SourceWordCount),2);
                result.AverageCharacterNumberPerWordTradosString = result.AverageCharacterNumberPerWord.ToString("0.00",avgCharNumberFormat);
                // A new status report is always created, so a result from this method never has a
                // null CountStatusReport, whatever statusReport says. Instances obtained otherwise
                // can still have one, which is why the other methods check.
                result.CountStatusReport = new StatisticsResult.CountStatusReport();

                // Each status block below follows the same pattern: copy, floored percent, two
                // strings, target flags. Every status entry is measured against the All total, not
                // against the sum of the status entries.
                result.CountStatusReport.NotStarted = src.NotStarted;
                result.CountStatusReport.NotStarted.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.NotStarted.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.NotStarted.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.NotStarted.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.NotStarted.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.NotStarted.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.NotStarted.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Pretranslated = src.Pretranslated;
                result.CountStatusReport.Pretranslated.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Pretranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Pretranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Pretranslated.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.Pretranslated.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.Pretranslated.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Pretranslated.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.FragAssembled = src.FragAssembled;
                result.CountStatusReport.FragAssembled.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.FragAssembled.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.FragAssembled.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.FragAssembled.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.FragAssembled.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.FragAssembled.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.FragAssembled.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.MTTranslated = src.MTTranslated;
                result.CountStatusReport.MTTranslated.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.MTTranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.MTTranslated.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.MTTranslated.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                result.CountStatusReport.MTTranslated.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                result.CountStatusReport.MTTranslated.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.MTTranslated.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Rejected = src.Rejected;
                result.CountStatusReport.Rejected.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Rejected.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Rejected.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Rejected.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.Rejected.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.Rejected.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Rejected.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Edited = src.Edited;
                result.CountStatusReport.Edited.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Edited.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Edited.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Edited.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.Edited.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.Edited.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Edited.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Confirmed = src.Confirmed;
                result.CountStatusReport.Confirmed.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Confirmed.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Confirmed.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Confirmed.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.Confirmed.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.Confirmed.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Confirmed.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Reviewer1Confirmed = src.Reviewer1Confirmed;
                result.CountStatusReport.Reviewer1Confirmed.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Reviewer1Confirmed.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Reviewer1Confirmed.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Reviewer1Confirmed.PercentEx = exactPercent.ToString("0.00", avgCharNumberFormat);
                result.CountStatusReport.Reviewer1Confirmed.PercentExLocal = exactPercent.ToString("0.00", currentInfo);
                result.CountStatusReport.Reviewer1Confirmed.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Reviewer1Confirmed.TargetCharCountSpecified = includeTarget;

                result.CountStatusReport.Proofread = src.Proofread;
                result.CountStatusReport.Proofread.Percent = src.All.SourceWordCount == 0 ? 0 : (int)Math.Floor(((double)src.Proofread.SourceWordCount) * 100 / (double)src.All.SourceWordCount);
                exactPercent = src.All.SourceWordCount == 0 ? 0 : Math.Round(((double)src.Proofread.SourceWordCount) * 100 / (double)src.All.SourceWordCount, 2);
                result.CountStatusReport.Proofread.PercentEx = exactPercent.ToString("0.00",avgCharNumberFormat);
                result.CountStatusReport.Proofread.PercentExLocal = exactPercent.ToString("0.00",currentInfo);
                result.CountStatusReport.Proofread.TargetWordCountSpecified = includeTarget;
                result.CountStatusReport.Proofread.TargetCharCountSpecified = includeTarget;

                result.Scope = scope;
                result.ScopeHTML = scopeHTML;
                
                return result;
            }

			/// <summary>
			/// Adds round(tagCount × weight) to the char counts, then to the word counts, with a
			/// zero weight skipping its half. Unlike TMAnalysisInfo, All is adjusted from its own
			/// tag counts instead of being rebuilt from the other entries. Percents, PercentEx
			/// strings and the average characters per word are not refreshed.
			/// </summary>
			public void AddTagsToCharAndWordCounts(double charWeight, double wordWeight)
			{
				if (charWeight != 0)
				{
					// Only All's target counts take tags into account. Target counts of the other
					// entries are left unchanged.
					All.TargetCharCount += (int)Math.Round((double)All.TargetTagCount * charWeight);
					
					Locked.SourceCharCount += (int)Math.Round((double)Locked.SourceTagCount * charWeight);
					Repetition.SourceCharCount += (int)Math.Round((double)Repetition.SourceTagCount * charWeight);
					XTranslated.SourceCharCount += (int)Math.Round((double)XTranslated.SourceTagCount * charWeight);
					// Because each entry is rounded on its own, All can drift from its parts. If
					// All's 10 tags come from two entries of 5 tags each, a weight of 0.5 adds 5
					// to All but only 2 to each part, since 2.5 rounds to even.
					All.SourceCharCount += (int)Math.Round((double)All.SourceTagCount * charWeight);

					// The status entries are adjusted only when a report exists, and a null report
					// is skipped without error.
					if (CountStatusReport != null) {
						CountStatusReport.Confirmed.SourceCharCount += (int)Math.Round((double)CountStatusReport.Confirmed.SourceTagCount * charWeight);
						CountStatusReport.Reviewer1Confirmed.SourceCharCount += (int)Math.Round((double)CountStatusReport.Reviewer1Confirmed.SourceTagCount * charWeight);
						CountStatusReport.Edited.SourceCharCount += (int)Math.Round((double)CountStatusReport.Edited.SourceTagCount * charWeight);
						CountStatusReport.Rejected.SourceCharCount += (int)Math.Round((double)CountStatusReport.Rejected.SourceTagCount * charWeight);
						CountStatusReport.FragAssembled.SourceCharCount += (int)Math.Round((double)CountStatusReport.FragAssembled.SourceTagCount * charWeight);
						CountStatusReport.NotStarted.SourceCharCount += (int)Math.Round((double)CountStatusReport.NotStarted.SourceTagCount * charWeight);
						CountStatusReport.Pretranslated.SourceCharCount += (int)Math.Round((double)CountStatusReport.Pretranslated.SourceTagCount * charWeight);
						CountStatusReport.Proofread.SourceCharCount += (int)Math.Round((double)CountStatusReport.Proofread.SourceTagCount * charWeight);
						CountStatusReport.MTTranslated.SourceCharCount += (int)Math.Round((double)CountStatusReport.MTTranslated.SourceTagCount * charWeight);
					}
				}

				// The same adjustments for word counts, including All's target word count from its
				// target tag count.
				if (wordWeight != 0)
				{
					All.TargetWordCount += (int)Math.Round((double)All.TargetTagCount * wordWeight);

					Locked.SourceWordCount += (int)Math.Round((double)Locked.SourceTagCount * wordWeight);
					Repetition.SourceWordCount += (int)Math.Round((double)Repetition.SourceTagCount * wordWeight);
					XTranslated.SourceWordCount += (int)Math.Round((double)XTranslated.SourceTagCount * wordWeight);
					All.SourceWordCount += (int)Math.Round((double)All.SourceTagCount * wordWeight);

					if (CountStatusReport != null) {
						CountStatusReport.Confirmed.SourceWordCount += (int)Math.Round((double)CountStatusReport.Confirmed.SourceTagCount * wordWeight);
						CountStatusReport.Reviewer1Confirmed.SourceWordCount += (int)Math.Round((double)CountStatusReport.Reviewer1Confirmed.SourceTagCount * wordWeight);
						CountStatusReport.Edited.SourceWordCount += (int)Math.Round((double)CountStatusReport.Edited.SourceTagCount * wordWeight);
						CountStatusReport.Rejected.SourceWordCount += (int)Math.Round((double)CountStatusReport.Rejected.SourceTagCount * wordWeight);
						CountStatusReport.FragAssembled.SourceWordCount += (int)Math.Round((double)CountStatusReport.FragAssembled.SourceTagCount * wordWeight);
						CountStatusReport.NotStarted.SourceWordCount += (int)Math.Round((double)CountStatusReport.NotStarted.SourceTagCount * wordWeight);
						CountStatusReport.Pretranslated.SourceWordCount += (int)Math.Round((double)CountStatusReport.Pretranslated.SourceTagCount * wordWeight);
						CountStatusReport.Proofread.SourceWordCount += (int)Math.Round((double)CountStatusReport.Proofread.SourceTagCount * wordWeight);
						CountStatusReport.MTTranslated.SourceWordCount += (int)Math.Round((double)CountStatusReport.MTTranslated.SourceTagCount * wordWeight);
					}
				}
			}
		}

        [Serializable]
        public class CountInfoBase {
            public int SegmentCount;
            public int SourceWordCount;
            public int SourceCharCount;
            public int SourceTagCount;
            public int TargetWordCount;
            public int TargetCharCount;
            public int TargetTagCount;
            public int SourceNonAsianWordCount;
            public int SourceAsianCharCount;
            public int TargetNonAsianWordCount;
            public int TargetAsianCharCount;

            /// <summary>
            /// Returns a new object and leaves both operands unchanged, which lets the Merge
            /// methods use += on fields. A null operand throws NullReferenceException when its
            /// fields are read.
            /// </summary>
            public static StatisticsResult.CountInfoBase operator +(StatisticsResult.CountInfoBase e1, StatisticsResult.CountInfoBase e2) {
                StatisticsResult.CountInfoBase result = new StatisticsResult.CountInfoBase();
                result.SegmentCount = e1.SegmentCount + e2.SegmentCount;
                result.SourceCharCount = e1.SourceCharCount + e2.SourceCharCount;
                result.SourceWordCount = e1.SourceWordCount + e2.SourceWordCount;
                result.SourceTagCount = e1.SourceTagCount + e2.SourceTagCount;
                result.TargetCharCount = e1.TargetCharCount + e2.TargetCharCount;
                result.TargetWordCount = e1.TargetWordCount + e2.TargetWordCount;
                result.TargetTagCount = e1.TargetTagCount + e2.TargetTagCount;
                result.SourceAsianCharCount = e1.SourceAsianCharCount + e2.SourceAsianCharCount;
                result.SourceNonAsianWordCount = e1.SourceNonAsianWordCount + e2.SourceNonAsianWordCount;
                result.TargetAsianCharCount = e1.TargetAsianCharCount + e2.TargetAsianCharCount;
                result.TargetNonAsianWordCount = e1.TargetNonAsianWordCount + e2.TargetNonAsianWordCount;

                return result;
            }

            /// <summary>
            /// Records one segment: SegmentCount goes up by exactly 1 per call, whatever the
            /// counts, and each argument is added to its total. Negative arguments are added as
            /// they are.
            /// </summary>
            public void Step(int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount) {

                SegmentCount++;

                SourceAsianCharCount += sourceAsianCharCount;
                SourceCharCount += sourceCharCount;
                SourceNonAsianWordCount += sourceNonAsianWordCount;
                SourceWordCount += sourceWordCount;
                SourceTagCount += sourceTagCount;

                TargetAsianCharCount += targetAsianCharCount;
                TargetCharCount += targetCharCount;
                TargetNonAsianWordCount += targetNonAsianWordCount;
                TargetWordCount += targetWordCount;
                TargetTagCount += targetTagCount;

            }
        }

        [Serializable]
        public class CountStatusReport {
            public Project.CountInfo.CountInfoEntry NotStarted;
            public Project.CountInfo.CountInfoEntry Pretranslated;
            public Project.CountInfo.CountInfoEntry FragAssembled;
            public Project.CountInfo.CountInfoEntry Edited;
            public Project.CountInfo.CountInfoEntry Rejected;
            public Project.CountInfo.CountInfoEntry Confirmed;
            /// <summary>
            /// Default when absent from older serialized data. The same holds for MTTranslated
            /// below.
            /// </summary>
            [OptionalField]
            public Project.CountInfo.CountInfoEntry Reviewer1Confirmed;
            public Project.CountInfo.CountInfoEntry Proofread;
            [OptionalField]
            public Project.CountInfo.CountInfoEntry MTTranslated;
        }

        [Serializable]
        public class PostTranslationCountInfo {
            public String UserName;

            /// <summary>
            /// Summary is always stepped, then the per-document entry is found or created and
            /// stepped with the same values, so Summary equals the sum over ByDocument of what went
            /// through this method.
            /// </summary>
            public void Step(IDocumentInfo documentInfo, int matchRate, int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount, SliceIdentifier docSliceId) {
                Summary.Step(matchRate, sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                PostTranslationCountInfoForDocument documentData = null;
                // A linear scan keyed on DocumentGuid without a break, so the cost grows with the
                // number of documents and the last match would win. Entries are compared through
                // their stored DocumentInfo, which must therefore be non-null.
                foreach (PostTranslationCountInfoForDocument docData in ByDocument) {
                    if (docData.DocumentInfo.DocumentGuid == documentInfo.DocumentGuid) {
                        documentData = docData;
                    }
                }
                // The first segment of a new document creates its entry, so ByDocument keeps
                // documents in first-seen order.
                if (documentData == null) {
                    documentData = new PostTranslationCountInfoForDocument() { DocumentInfo = documentInfo };
                    ByDocument.Add(documentData);
                }
                documentData.Step(matchRate, sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount, docSliceId);
            }

            /// <summary>
            /// Field initializers run before any constructor body, so these lists exist before Step
            /// is first called, even though they are declared below it.
            /// </summary>
            public PostTranslationCountInfoForDocument Summary = new PostTranslationCountInfoForDocument();
            public List<PostTranslationCountInfoForDocument> ByDocument = new List<PostTranslationCountInfoForDocument>();

            /// <summary>
            /// Unpacks the two WordCounts values into the flat overload above, so both paths
            /// produce identical totals.
            /// </summary>
            public void Step(IDocumentInfo documentInfo, int matchRate, WordCounts sourceCounts, int sourceTagCount, WordCounts targetCounts, int targetTagCount, SliceIdentifier docSliceId) {
                Step(documentInfo, matchRate, sourceCounts.WordCount, sourceCounts.CharCount, sourceTagCount, sourceCounts.NonAsianWordCount, sourceCounts.AsianCharCount, targetCounts.WordCount, targetCounts.CharCount, targetTagCount, targetCounts.NonAsianWordCount, targetCounts.AsianCharCount, docSliceId);
            }
        }

        [Serializable]
        public class CountInfos {
            public CountInfoBase All = new CountInfoBase();
            public CountInfoBase AutoProagated = new CountInfoBase();
            public CountInfoBase XTranslated = new CountInfoBase();
            public CountInfoBase Match101 = new CountInfoBase();
            public CountInfoBase Match100 = new CountInfoBase();
            public CountInfoBase Match95_99 = new CountInfoBase();
            public CountInfoBase Match85_94 = new CountInfoBase();
            public CountInfoBase Match75_84 = new CountInfoBase();
            public CountInfoBase Match50_74 = new CountInfoBase();
            public CountInfoBase Fragments = new CountInfoBase();
            public CountInfoBase NoMatch = new CountInfoBase();

            /// <summary>
            /// Chooses a bucket from matchRate. For example, 87 goes to Match85_94, 100 to
            /// Match100, and 30 falls through to NoMatch.
            /// </summary>
            public void Step(int matchRate, int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount) {

                // Special codes are tested first: 102 goes to XTranslated, -100 and -200 to
                // AutoProagated, and -300 to Fragments.
                if (matchRate == 102) {
                    XTranslated.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate == -100 || matchRate == -200) {
                    AutoProagated.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate == -300) {
                    Fragments.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate == 101) {
                    Match101.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate == 100) {
                    Match100.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate >= 95 && matchRate <= 99) {
                    Match95_99.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate >= 85 && matchRate <= 94) {
                    Match85_94.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate >= 75 && matchRate <= 84) {
                    Match75_84.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else if (matchRate >= 50 && matchRate <= 74) {
                    Match50_74.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                } else {
                    NoMatch.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                }

                // All is stepped for every segment, whichever bucket was chosen.
                All.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
            }
        }

        [Serializable]
        public class PostTranslationCountInfoForDocument : CountInfos {
            [System.Xml.Serialization.XmlIgnore]
            public IDocumentInfo DocumentInfo;

            /// <summary>
            /// This is an overload, not an override: it adds the docSliceId parameter and first
            /// calls the inherited Step, so document totals are always updated.
            /// </summary>
            public void Step(int matchRate, int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount, SliceIdentifier docSliceId) {
                Step(matchRate, sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                // With a null slice id only the document totals change. Otherwise the same segment
                // is also counted under its slice, through the dictionary's indexer.
                if (docSliceId != null) {
                    SliceResults[docSliceId].Step(matchRate, sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                }
            }

            /// <summary>
            /// Excluded from XML output. OptionalField covers formatter-serialized data written
            /// without it.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            [OptionalField]
            public AutoValueDictionary<SliceIdentifier, CountInfos> SliceResults = new AutoValueDictionary<SliceIdentifier, CountInfos>();
        }

        [Serializable]
        public class PostTranslationCounts : List<PostTranslationCountInfo> {
            /// <summary>
            /// Both null and empty names throw ArgumentNullException. The lookup is a linear,
            /// case-sensitive string comparison, and a missing user gets a new entry appended, so
            /// repeated calls with the same name return the same object.
            /// </summary>
            public PostTranslationCountInfo GetForUser(string userName) {
                if (string.IsNullOrEmpty(userName)) {
                    throw new ArgumentNullException();
                }
                PostTranslationCountInfo counter = Find(delegate(PostTranslationCountInfo x) { return x.UserName == userName; });
                if (counter == null) {
                    counter = new PostTranslationCountInfo();
                    counter.UserName = userName;
                    Add(counter);
                }
                return counter;
            }
            /// <summary>
            /// Sums the eleven buckets of each item with CountInfoBase's +, so inputs are left
            /// unchanged. The result has no DocumentInfo and no slice data is carried over. An
            /// empty list gives all-zero buckets.
            /// </summary>
            public static PostTranslationCountInfoForDocument MergePostCountInfos(List<PostTranslationCountInfoForDocument> toBeMerged) {
                PostTranslationCountInfoForDocument result = new PostTranslationCountInfoForDocument();
                foreach (PostTranslationCountInfoForDocument readCounts in toBeMerged) {
                    result.All += readCounts.All;
                    result.AutoProagated += readCounts.AutoProagated;
                    result.Fragments += readCounts.Fragments;
                    result.Match100 += readCounts.Match100;
                    result.Match101 += readCounts.Match101;
                    result.Match50_74 += readCounts.Match50_74;
                    result.Match75_84 += readCounts.Match75_84;
                    result.Match85_94 += readCounts.Match85_94;
                    result.Match95_99 += readCounts.Match95_99;
                    result.NoMatch += readCounts.NoMatch;
                    result.XTranslated += readCounts.XTranslated;
                }

                return result;
            }
        }

        [Serializable]
        public class UserCountInfo : CountInfoBase {
            public string UserName;
            /// <summary>
            /// Together with UserName this forms the key that UserCounts.Step looks entries up by.
            /// </summary>
            public ushort DocumentAssignmentRole;
            //A rendbe teve segmentek szama
            public int ConfirmedSegmentCount;
            /// <summary>
            /// Incremented only when a segment is both locked and confirmed or proofread, so it
            /// never exceeds either ConfirmedSegmentCount or LockedSegmentCounts.SegmentCount.
            /// </summary>
            public int LockedConfirmedSegmentCount;

            /// <summary>
            /// A separate total for locked segments, filled alongside the main totals.
            /// </summary>
            public CountInfoBase LockedSegmentCounts = new CountInfoBase();

            /// <summary>
            /// Every segment is added to the inherited totals. The confirmation flag and the lock
            /// flag then decide, independently, which extra counters also grow.
            /// </summary>
            public void Step(int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount, bool isConfirmedOrProofreadForProofreader, bool segmentLocked) {
                // Resolves to the ten-parameter CountInfoBase.Step, not to this overload, so no
                // recursion occurs.
                Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                if (isConfirmedOrProofreadForProofreader) {
                    ConfirmedSegmentCount++;
                }
                if (segmentLocked) {
                    LockedSegmentCounts.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount);
                    if (isConfirmedOrProofreadForProofreader) {
                        LockedConfirmedSegmentCount++;
                    }
                }
            }
        }
        [Serializable]
        public class UserCounts : List<UserCountInfo> {
            /// <summary>
            /// Finds the entry for the user and role pair by linear search, appending a new one
            /// when none matches, then forwards the segment. A null user name is allowed here and
            /// matches other null names.
            /// </summary>
            public void Step(string documentAssignedUser, ushort documentAssignmentRole, int sourceWordCount, int sourceCharCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount, int targetWordCount, int targetCharCount, int targetTagCount, int targetNonAsianWordCount, int targetAsianCharCount, bool isConfirmedOrProofreadForProofreader, bool segmentLocked) {
                UserCountInfo readUserCount = Find(delegate(UserCountInfo x) { return x.UserName == documentAssignedUser && x.DocumentAssignmentRole == documentAssignmentRole; });
                if (readUserCount == null) {
                    readUserCount = new UserCountInfo();
                    readUserCount.UserName = documentAssignedUser;
                    readUserCount.DocumentAssignmentRole = documentAssignmentRole;
                    Add(readUserCount);
                }
                readUserCount.Step(sourceWordCount, sourceCharCount, sourceTagCount, sourceNonAsianWordCount, sourceAsianCharCount, targetWordCount, targetCharCount, targetTagCount, targetNonAsianWordCount, targetAsianCharCount, isConfirmedOrProofreadForProofreader, segmentLocked);
            }

            /// <summary>
            /// Same lookup as the flat overload, after which the WordCounts values are unpacked.
            /// The lookup code is written twice, so a change to the key rule must be made in both
            /// overloads.
            /// </summary>
            public void Step(string documentAssignedUser, ushort documentAssignmentRole, WordCounts sourceCounts, int sourceTagCount,WordCounts targetCounts, int targetTagCount, bool isConfirmedOrProofreadForProofreader, bool segmentLocked) {
                UserCountInfo readUserCount = Find(delegate(UserCountInfo x) { return x.UserName == documentAssignedUser && x.DocumentAssignmentRole == documentAssignmentRole; });
                if (readUserCount == null) {
                    readUserCount = new UserCountInfo();
                    readUserCount.UserName = documentAssignedUser;
                    readUserCount.DocumentAssignmentRole = documentAssignmentRole;
                    Add(readUserCount);
                }
                readUserCount.Step(sourceCounts.WordCount, sourceCounts.CharCount, sourceTagCount, sourceCounts.NonAsianWordCount, sourceCounts.AsianCharCount, targetCounts.WordCount, targetCounts.CharCount, targetTagCount, targetCounts.NonAsianWordCount, targetCounts.AsianCharCount, isConfirmedOrProofreadForProofreader, segmentLocked);
            }
        }
    }
}
