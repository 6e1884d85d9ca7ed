/*
 * Keeps the LQA counts of one document together with the LQAModel they were counted under, and
 * turns them into reports. Counting comes in through IncrementRowCounters and IncreaseCountInfo.
 * Derived totals and pass/fail results are produced by the static
 * LqaCountInforPerDocumentCalculator. The results go out in three forms: an XML report (Save), a
 * block of rows on an Aspose worksheet (SaveForExcel), or a compact byte stream that also backs
 * .NET ISerializable. Save runs Calculate itself, while SaveForExcel reads whatever derived values
 * the statistics record holds when it is called. The Excel styles are created once for each
 * instance and cached by name.
 */
using Aspose.Cells;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations.LQAStatistics;
using RentaZo.Project.ProjectOperations.LQAStatistics.LQAStatisticsResult;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using RentaZo.Common;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// Most public members read straight through to one of two objects: the LqaStatisticsData
    /// record, which holds the counts and derived values, or the LQAModel, which holds severity
    /// names, categories, subcategories and the pass/fail criterion. Only the style cache and the
    /// helper are state of this class's own.
    /// </summary>
    public class LQACountInfoPerDocument : ICloneable, ICompactSerializable, ISerializable
    {

        /// <summary>
        /// This property and the read-only ones after it keep no state of their own; each returns
        /// the current value from the statistics record or from the model.
        /// </summary>
        public string FileName
        {
            get
            {
                return lQAStatisticsData.FileName;
            }
        }

        public int NrOfSegments
        {
            get
            {
                return lQAStatisticsData.NrOfSegments;
            }
        }

        public int NrOfWords
        {
            get
            {
                return lQAStatisticsData.NrOfWords;
            }
        }

        public int NrOfRejectedSegments
        {
            get
            {
                return lQAStatisticsData.NrOfRejectedSegments;
            }
        }

        public int PenaltyPoints
        {
            get
            {
                return lQAStatisticsData.PenaltyPoints;
            }
        }

        public bool Failed
        {
            get
            {
                return lQAStatisticsData.Failed;
            }
        }

        public string DocumentPath
        {
            get
            {
                return lQAStatisticsData.DocumentPath;
            }
        }

        /// <summary>
        /// The model's RevisionID identifies the model for merging; MergeCountInfo refuses to
        /// combine two instances whose values differ.
        /// </summary>
        public Guid ModelGuid
        {
            get
            {
                return model.RevisionID;
            }
        }

        public List<string> Severities
        {
            get
            {
                return model.SeverityLevelNames;
            }
        }

        public List<string> Categories
        {
            get
            {
                return model.CategoryNames;
            }
        }

        public Dictionary<string, List<string>> CategorySubcategories
        {
            get
            {
                return model.CategorySubcategories;
            }
        }

        public string LQAModelName
        {
            get
            {
                return model.Name;
            }
        }

        public bool UseSeverityLevels
        {
            get
            {
                return model.UseSeverityLevels;
            }
        }

        /// <summary>
        /// Selects how the footer label and the normalized values are computed in both exports, for
        /// example RuleList versus PenaltyPoints versus NormalizedPenaltyScore.
        /// </summary>
        public CriteriaDefinitionType CriterionDefinitionType
        {
            get
            {
                return model.PassFailCriterion.CritDefType;
            }
        }

        /// <summary>
        /// Nullable. CompactSave writes the GUID and sets its flag only when a value is present, so
        /// null survives a round-trip as null.
        /// </summary>
        public Guid? DocumentGuid
        {
            get
            {
                return lQAStatisticsData.DocumentGuid;
            }
            set
            {
                lQAStatisticsData.DocumentGuid = value;
            }
        }

        public string TargetLanguage
        {
            get
            {
                return lQAStatisticsData.TargetLanguage;
            }
        }

        /// <summary>
        /// The internal setter replaces the whole statistics record while keeping the current
        /// model, so the new record should belong to the same model.
        /// </summary>
        public LqaStatisticsData StatisticsData
        {
            get
            {
                return lQAStatisticsData;
            }
            internal set { lQAStatisticsData = value; }
        }

        /// <summary>
        /// Used only to build the pass/fail criteria text written into the Excel info rows.
        /// </summary>
        private readonly ILqaCountInfoPerDocumentHelper 
            countInfoPerDocumentHelper = new LqaCountInfoPerDocumentHelper(RentaZoResourceManager.Instance);

        /// <summary>
        /// Set by every constructor. The ByteBuffer constructor rebuilds it from the stream before
        /// the statistics record is created, because that record needs model.RevisionID.
        /// </summary>
        private LQAModel model;
        /// <summary>
        /// Cache of Aspose styles for each instance, keyed by the style's Name. Each style getter
        /// creates its style from the workbook it is given on the first request and returns the
        /// cached object afterwards, even when a later call passes a different workbook. A clone
        /// starts with an empty cache.
        /// </summary>
        private Dictionary<string, Aspose.Cells.Style> globalStyleContainer = new Dictionary<string, Aspose.Cells.Style>();
        /// <summary>
        /// Holds the raw counters, the count container keyed by category and subcategory index, and
        /// the derived arrays such as SubTotals, TotalsBySeverities and NormalizedValues.
        /// </summary>
        private LqaStatisticsData lQAStatisticsData;

        /// <summary>
        /// Builds a fresh statistics record from the document identity, the category/subcategory
        /// pair list and the model, and keeps the same model reference for the properties.
        /// </summary>
        public LQACountInfoPerDocument(Guid docGuid, string targetLanguage, string fName, string docPath, List<string> catSubcatPairs, LQAModel model)
        {
            this.model = model;
            lQAStatisticsData = new LqaStatisticsData(docGuid, targetLanguage, fName, docPath, catSubcatPairs, model);
        }

        /// <summary>
        /// Wraps an existing record without building a new one. MergeCountInfo and Clone use it
        /// after they have built the record themselves.
        /// </summary>
        public LQACountInfoPerDocument(LQAModel model, LqaStatisticsData lQAStatisticsData)
        {
            this.model = model;
            this.lQAStatisticsData = lQAStatisticsData;
        }

        /// <summary>
        /// Expected once per translation row. Each call adds one segment, adds the word count of
        /// the row's source text under the chosen rules, and adds one rejected segment when the
        /// row's state is Rejected.
        /// </summary>
        public void IncrementRowCounters(TranslationRow row, short wordCountMode)
        {
            lQAStatisticsData.NrOfSegments++;

            // Mode 2 selects the Trados word-count rules. Every other value, including 0 and
            // unknown values, falls back to the RentaZo rules.
            WordCountOptions wordCountOptions = (wordCountMode != 2) ? WordCountOptions.CreateRentaZo() : WordCountOptions.CreateTrados();

            // Only row.Source is counted, so NrOfWords reflects source words. The normalized
            // penalty values in the Excel footer divide by this total.
            WordCounts wordCounts = WordCounter.CountSegmentWordsForStatistics(row.Source, wordCountOptions, false);
            lQAStatisticsData.NrOfWords += wordCounts.WordCount;

            // Only the Rejected state counts here; any other translation state adds nothing to
            // NrOfRejectedSegments.
            if (row.Decoration.TranslationState == TranslationStates.Rejected)
            {
                lQAStatisticsData.NrOfRejectedSegments++;
            }
        }

        /// <summary>
        /// Forwards to the record's counter. The exports read keys as "category index_subcategory
        /// index", with -1 as the subcategory for an entry at category level, and use sevIdx as the
        /// position in the key's list of counts.
        /// </summary>
        public void IncreaseCountInfo(string key, int sevIdx)
        {
            lQAStatisticsData.IncreaseCountContainer(key, sevIdx);
        }

        /// <summary>
        /// Uses the model's own pass/fail criterion. The overload below takes an explicit list of
        /// criteria instead.
        /// </summary>
        public void CalculatePassFailCriteria()
        {
            LqaCountInforPerDocumentCalculator.CalculatePassFailCriteria(model, lQAStatisticsData);
        }

        public void CalculatePassFailCriteria(List<String> pfCriteria)
        {
            LqaCountInforPerDocumentCalculator.CalculatePassFailCriteria(pfCriteria, model, lQAStatisticsData);
        }

        /// <summary>
        /// The calculator receives the penalty-point table together with the model and the record;
        /// the exports later read the results from PenPoints and PenaltyPoints.
        /// </summary>
        public void CalculatePenaltyPoints(Dictionary<string, int> penaltyPts)
        {
            LqaCountInforPerDocumentCalculator.CalculatePenaltyPoints(penaltyPts, model, lQAStatisticsData);
        }

        /// <summary>
        /// Skips the calculator when the record reports it is already calculated, so Save can call
        /// this on every write without recomputing each time.
        /// </summary>
        public void Calculate()
        {
            if (!lQAStatisticsData.IsAlreadyCalculated)
            {
                LqaCountInforPerDocumentCalculator.Calculate(model, lQAStatisticsData);
            }
        }

        /// <summary>
        /// Both inputs must share the same model RevisionID, otherwise a plain Exception is thrown.
        /// The result carries firstCI's model and a record from LqaStatisticsData.Merge, so the two
        /// inputs' models are treated as interchangeable once their IDs match. This method does not
        /// itself modify either input.
        /// </summary>
        internal static LQACountInfoPerDocument MergeCountInfo(LQACountInfoPerDocument firstCI, LQACountInfoPerDocument secondCI)
        {
            if (firstCI.ModelGuid != secondCI.ModelGuid)
            {
                throw new Exception("Different model IDs");
            }
                       
            LqaStatisticsData lqaData = LqaStatisticsData.Merge(firstCI.lQAStatisticsData, secondCI.lQAStatisticsData);

            LQACountInfoPerDocument mergedCountInfoPerDocument = new LQACountInfoPerDocument(firstCI.model, lqaData);

            return mergedCountInfoPerDocument;
        }

        /// <summary>
        /// Writes one CountInfoForDocument element containing these sections in order: Relative, an
        /// optional Scope, the PenaltyPoints and SeverityLevels flags, Severities, Categories,
        /// AggregatedCountInfos, and CountInfos. Calculate runs first so that the derived arrays
        /// read below are filled. formatProvider applies only to the "F4" formatted doubles; when
        /// it is null, ToString falls back to the current culture.
        /// </summary>
        internal void Save(XmlTextWriter xmlWriter, bool writeScope, IFormatProvider formatProvider = null)
        {
            Calculate();  

            xmlWriter.WriteStartElement("CountInfoForDocument");

            xmlWriter.WriteStartElement("Relative");
            // Relative is true only when the criterion type is PenaltyPoints; every other
            // criterion type writes false.
            xmlWriter.WriteValue(model.PassFailCriterion.CritDefType == CriteriaDefinitionType.PenaltyPoints);
            xmlWriter.WriteEndElement();

            // The Scope block is included only when writeScope is true.
            if(writeScope)
            {
                xmlWriter.WriteStartElement("Scope");
                xmlWriter.WriteStartElement("ScopeHTML");
                // The file name is followed by the path in parentheses, for example FileName
                // "a.docx" with DocumentPath "docs" gives "a.docx(docs)". A null path gives
                // "a.docx()".
                xmlWriter.WriteValue(lQAStatisticsData.FileName + "(" + lQAStatisticsData.DocumentPath + ")");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("TotalNrOfSemgnets");
                xmlWriter.WriteValue(lQAStatisticsData.NrOfSegments);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("TotalNrOfWords");
                xmlWriter.WriteValue(lQAStatisticsData.NrOfWords);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("Failed");
                xmlWriter.WriteValue(lQAStatisticsData.Failed);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteStartElement("PenaltyPoints");
            xmlWriter.WriteValue(model.UsePenaltyPoints);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("SeverityLevels");
            xmlWriter.WriteValue(model.UseSeverityLevels);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Severities");

            // With severity levels off, a single placeholder severity named "Error count" is
            // written, so Severities always has at least one child.
            if (model.UseSeverityLevels)
            {
                foreach (string severity in model.SeverityLevelNames)
                {
                    xmlWriter.WriteStartElement("Severity");
                    xmlWriter.WriteStartElement("Name");
                    xmlWriter.WriteValue(severity);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
            }
            else
            {
                xmlWriter.WriteStartElement("Severity");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue("Error count");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Categories");

            // The sorted copy changes only the display order. The model's list stays in its own
            // order because SubTotals is indexed by the model's category positions. List.Sort uses
            // the default string comparer, so the order follows the current culture.
            List<string> orderedCategoryNames = new List<string>(model.CategoryNames);
            orderedCategoryNames.Sort();

            foreach (string category in orderedCategoryNames)
            {
                xmlWriter.WriteStartElement("Category");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(category);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("AggregatedCountInfos");

            // One AggregatedCountInfo is written per severity name in the model, whatever the
            // value of UseSeverityLevels. When the model has no severity names, only the "Total"
            // block below is written.
            for (int sevIdx = 0; sevIdx < model.SeverityLevelNames.Count; ++sevIdx)
            {
                xmlWriter.WriteStartElement("AggregatedCountInfo");

                xmlWriter.WriteStartElement("Severity");
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(model.SeverityLevelNames[sevIdx]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Counts");

                foreach (string catName in orderedCategoryNames)
                {
                    // Maps each sorted name back to its model index before indexing
                    // SubTotals[category][severity]. For example, with CategoryNames ["Style",
                    // "Accuracy"], the sorted list starts with "Accuracy", which maps to index 1,
                    // so SubTotals[1][sevIdx] is read. With duplicate names, FindIndex returns the
                    // first match for both.
                    int catIdx = model.CategoryNames.FindIndex(u => (u == catName));
                    xmlWriter.WriteStartElement("Entry");
                    xmlWriter.WriteStartElement("Category");
                    xmlWriter.WriteValue(model.CategoryNames[catIdx]);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Count");
                    xmlWriter.WriteValue(lQAStatisticsData.SubTotals[catIdx][sevIdx]);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Total");
                xmlWriter.WriteValue(lQAStatisticsData.TotalsBySeverities[sevIdx]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("NormalizedValue");
                // A normalized value for each severity exists only in penalty-point mode;
                // otherwise the element holds "-".
                if (model.UsePenaltyPoints)
                {
                    xmlWriter.WriteValue(lQAStatisticsData.NormalizedValues[sevIdx].ToString("F4", formatProvider));
                }
                else
                {
                    xmlWriter.WriteValue("-");
                }              
                xmlWriter.WriteEndElement();

                // Counts, Total and NormalizedValue are written inside the Severity element. This
                // end therefore closes Severity, and the next one closes AggregatedCountInfo.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            // The closing "Total" block lists categories in model order, not in the sorted order
            // used by the severity blocks above.
            xmlWriter.WriteStartElement("AggregatedCountInfo");
            xmlWriter.WriteStartElement("Severity");
            xmlWriter.WriteStartElement("Name");
            xmlWriter.WriteValue("Total");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Counts");

            for (int i = 0; i < model.CategoryNames.Count(); ++i )
            {
                xmlWriter.WriteStartElement("Entry");
                xmlWriter.WriteStartElement("Category");
                xmlWriter.WriteValue(model.CategoryNames[i]);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("Count");

                // TotalsByCategories can be shorter than the category list; categories beyond its
                // length are written with a count of 0.
                if (i < lQAStatisticsData.TotalsByCategories.Count)
                {
                    xmlWriter.WriteValue(lQAStatisticsData.TotalsByCategories[i]);
                }
                else
                {
                    xmlWriter.WriteValue(0);
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("Total");
            xmlWriter.WriteValue(lQAStatisticsData.TotalNrOfErrors);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("NormalizedValue");
            // Branches on the criterion type. Under RuleList, the record's
            // NormalizedValuesForRuleList is written as it is, with no numeric formatting.
            if (model.PassFailCriterion.CritDefType != CriteriaDefinitionType.RuleList)
            {
                xmlWriter.WriteValue(lQAStatisticsData.TotalNrOfErrorsNormalized.ToString("F4", formatProvider));
            }
            else
            {
                xmlWriter.WriteValue(lQAStatisticsData.NormalizedValuesForRuleList);
            }
            xmlWriter.WriteEndElement();

            // This end closes the Severity element that encloses Counts, Total and
            // NormalizedValue, as in the severity blocks above. The next two ends close
            // AggregatedCountInfo and AggregatedCountInfos.
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            // CountInfos contains one CountInfoPerCategory for each accepted container entry, then
            // Totals, then NormalizedValues. NormalizedPenaltyPoints is written inside
            // NormalizedValues.
            xmlWriter.WriteStartElement("CountInfos");

            // One flag per model category. The Subtotals block for a category is written only
            // once, inside the first entry of that category in the order the container enumerates,
            // even when that category's entries are not adjacent.
            List<bool> firstTimeCategory = Enumerable.Select(model.CategoryNames, cat => true).ToList();

            foreach (KeyValuePair<string, List<int>> pair in lQAStatisticsData.StatisticsCountContainer)
            {
                // Only keys with exactly two underscore-separated parts are handled; any other key
                // is left out of the XML entirely.
                string[] keys = pair.Key.Split('_');

                if (keys != null && keys.Length == 2)
                {
                    int catIdx = -2;
                    Int32.TryParse(keys[0], out catIdx);
                    int subIdx = -2;
                    Int32.TryParse(keys[1], out subIdx);

                    // Only entries with a category index of 0 or more and a subcategory index of
                    // -1 or more are written. The category index is then used directly into
                    // firstTimeCategory, CategoryNames and SubTotals.
                    if (catIdx >= 0 && subIdx >= -1)
                    {
                        xmlWriter.WriteStartElement("CountInfoPerCategory");

                        xmlWriter.WriteStartElement("Category");
                        if (firstTimeCategory[catIdx])
                        {
                            xmlWriter.WriteStartElement("Subtotals");

                            xmlWriter.WriteStartElement("CategoryName");
                            xmlWriter.WriteValue(model.CategoryNames[catIdx]);
                            xmlWriter.WriteEndElement();

                            // Iterates over the length of the category's SubTotals row, not over
                            // the severity names. When levels are off, each subtotal is labelled
                            // "-".
                            for (int sIdx = 0; sIdx < lQAStatisticsData.SubTotals[catIdx].Count; sIdx++)
                            {
                                xmlWriter.WriteStartElement("Severity");
                                xmlWriter.WriteStartElement("Name");
                                if (model.UseSeverityLevels)
                                {
                                    xmlWriter.WriteValue(model.SeverityLevelNames[sIdx]);
                                }
                                else
                                {
                                    xmlWriter.WriteValue("-");
                                }
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("Subtotal");
                                xmlWriter.WriteValue(lQAStatisticsData.SubTotals[catIdx][sIdx]);
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteEndElement();
                            }

                            xmlWriter.WriteStartElement("PenalyPoints");
                            // Penalty points for a category are keyed by the bare category index,
                            // for example "3", while subcategory entries use "3_1". "-" is written
                            // when penalty points are off or the key is absent.
                            string key = catIdx.ToString();
                            if (model.UsePenaltyPoints && lQAStatisticsData.PenPoints.ContainsKey(key))
                            {
                                xmlWriter.WriteValue(lQAStatisticsData.PenPoints[key]);
                            }
                            else
                            {
                                xmlWriter.WriteValue("-");
                            }
                            xmlWriter.WriteEndElement();
                            
                            firstTimeCategory[catIdx] = false;

                            xmlWriter.WriteEndElement();
                        }

                        // A subcategory index of -1 marks a category-level entry. That entry
                        // produces only the Subtotals block, and only on the category's first
                        // appearance; the rest of its Category element is left empty.
                        if (subIdx != -1)
                        {
                            xmlWriter.WriteStartElement("Subcategory");
                            xmlWriter.WriteStartElement("Name");
                            // The subcategory name is found by going from the category index to
                            // its name, then to that name's subcategory list in
                            // CategorySubcategories, then to the subcategory index.
                            xmlWriter.WriteValue(model.CategorySubcategories[model.CategoryNames[catIdx]][subIdx]);
                            xmlWriter.WriteEndElement();
                            
                            // pair.Value is indexed by severity position. When the model has no
                            // severity names, the block after this loop writes a single count from
                            // index 0 under the name "-".
                            for (int sIdx = 0; sIdx < model.SeverityLevelNames.Count; ++sIdx)
                            {
                                xmlWriter.WriteStartElement("Severity");
                                xmlWriter.WriteStartElement("Name");
                                xmlWriter.WriteValue(model.SeverityLevelNames[sIdx]);
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("Count");
                                xmlWriter.WriteValue(pair.Value[sIdx]);
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteEndElement();
                            }
                            if(model.SeverityLevelNames.Count == 0)
                            {
                                xmlWriter.WriteStartElement("Severity");
                                xmlWriter.WriteStartElement("Name");
                                xmlWriter.WriteValue("-");
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteStartElement("Count");
                                xmlWriter.WriteValue(pair.Value[0]);
                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteEndElement();
                            }

                            // This closes Subcategory, so the PenalyPoints element that follows is
                            // a sibling of Subcategory inside Category.
                            xmlWriter.WriteEndElement();

                            xmlWriter.WriteStartElement("PenalyPoints");
                            // Rebuilds the same "category_subcategory" string as the container
                            // key, for example "2_0", to look up the entry's penalty points.
                            string key = catIdx.ToString() + "_" + subIdx.ToString();
                            if (model.UsePenaltyPoints && lQAStatisticsData.PenPoints.ContainsKey(key))
                            {
                                xmlWriter.WriteValue(lQAStatisticsData.PenPoints[key]);
                            }
                            else
                            {
                                xmlWriter.WriteValue("-");
                            }
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                       
                        xmlWriter.WriteEndElement();
                    }
                }
            }

            // Totals for each severity come from TotalsBySeverities in model order. With no
            // severity names, index 0 is written once under "-".
            xmlWriter.WriteStartElement("Totals");

            for (int i = 0; i < model.SeverityLevelNames.Count; ++i)
            {
                xmlWriter.WriteStartElement("Severity");

                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue(model.SeverityLevelNames[i]); 
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("Count");
                xmlWriter.WriteValue(lQAStatisticsData.TotalsBySeverities[i]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            if(model.SeverityLevelNames.Count == 0)
            {
                xmlWriter.WriteStartElement("Severity");

                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteValue("-"); 
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("Count");
                xmlWriter.WriteValue(lQAStatisticsData.TotalsBySeverities[0]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteStartElement("PenaltyPoints");
            if (model.UsePenaltyPoints)
            {
                // The document-wide PenaltyPoints total is written only in penalty-point mode;
                // otherwise the element holds "-".
                xmlWriter.WriteValue(lQAStatisticsData.PenaltyPoints);
            }
            else
            {
                xmlWriter.WriteValue("-");
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("TotalNumberOfErrors");
            xmlWriter.WriteValue(lQAStatisticsData.TotalNrOfErrors);
            xmlWriter.WriteEndElement();

            // This choice depends on UsePenaltyPoints, whereas the NormalizedValue of the
            // AggregatedCountInfos total depends on the criterion type, so the two elements can
            // hold different forms for the same data.
            xmlWriter.WriteStartElement("NormalizedByWordCount");
            if (model.UsePenaltyPoints)
            {
                xmlWriter.WriteValue(lQAStatisticsData.TotalNrOfErrorsNormalized.ToString("F4", formatProvider));
            }
            else
            {
                xmlWriter.WriteValue(lQAStatisticsData.NormalizedValuesForRuleList);
            }
            xmlWriter.WriteEndElement();


            xmlWriter.WriteEndElement();

            // Each Normalized entry pairs a severity name with its F4 value in penalty-point mode,
            // or with "-" otherwise.
            xmlWriter.WriteStartElement("NormalizedValues");

            for (int sIdx = 0; sIdx < model.SeverityLevelNames.Count; ++sIdx)
            {
                xmlWriter.WriteStartElement("Normalized");

                xmlWriter.WriteStartElement("Severity");
                xmlWriter.WriteValue(model.SeverityLevelNames[sIdx]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Value");
                if (model.UsePenaltyPoints)
                {
                    xmlWriter.WriteValue(lQAStatisticsData.NormalizedValues[sIdx].ToString("F4", formatProvider));
                }
                else
                {
                    xmlWriter.WriteValue("-");
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            // With no severity names, a single placeholder Normalized entry is written. Its value
            // is "-" unless the criterion is RuleList.
            if(model.SeverityLevelNames.Count == 0)
            {
                xmlWriter.WriteStartElement("Normalized");

                xmlWriter.WriteStartElement("Severity");
                xmlWriter.WriteValue("-");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("Value");
                if (model.PassFailCriterion.CritDefType != CriteriaDefinitionType.RuleList)
                {
                    xmlWriter.WriteValue("-");
                }
                else
                {
                    xmlWriter.WriteValue(lQAStatisticsData.NormalizedValuesForRuleList);
                }
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
            }

            // Three cases apply here: the F4 formatted NormedPenaltyPoint with penalty points, the
            // rule-list value with severity levels but no penalty points, and "-" when neither is
            // on.
            xmlWriter.WriteStartElement("NormalizedPenaltyPoints");
            if (model.UsePenaltyPoints)
            {
                xmlWriter.WriteValue(lQAStatisticsData.NormedPenaltyPoint.ToString("F4", formatProvider));
            }
            else if (model.UseSeverityLevels)
            {
                xmlWriter.WriteValue(lQAStatisticsData.NormalizedValuesForRuleList);
            }
            else
            {
                xmlWriter.WriteValue("-");
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
         
            // These two ends close CountInfos and then the outer CountInfoForDocument element.
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The clone shares the same model object but gets a statistics record built through
        /// LqaStatisticsData's copy constructor. Its style cache starts empty because of the field
        /// initializer.
        /// </summary>
        public object Clone()
        {            
            LQACountInfoPerDocument clone = new LQACountInfoPerDocument(model, 
                new LqaStatisticsData(lQAStatisticsData));

            return clone;
        }


        /// <summary>
        /// Writes one block starting at row startingIndex. Rows 0 to 2 hold the model name, the
        /// documents and the pass/fail text. Row 4 is the header, data rows start at row 5, and
        /// then come a totals row and a normalized row. Column 0 is the category, column 1 the
        /// subcategory, then one column per severity, and the penalty column follows them. The
        /// return value is the normalized row's index. For example, with startingIndex 0 and two
        /// data rows at 5 and 6, the totals go on row 7, the normalized values on row 8, and 8 is
        /// returned.
        /// </summary>
        internal int SaveForExcel(Workbook workbook, Worksheet currWorksheet, int startingIndex, string concatNames, bool oneDoc)
        {
            fillInInfoValues(currWorksheet, startingIndex, concatNames, oneDoc);

            applyInfoStyles(workbook, currWorksheet, startingIndex);

            fillInHeaderValues(currWorksheet, startingIndex);

            applyHeaderStyle(workbook, currWorksheet, startingIndex);

            // idx counts rows relative to startingIndex; 5 is the first row below the header on
            // row 4, which leaves row 3 empty.
            int idx = 5;

            // catNew remembers the category of the previous entry so that a subtotal row is
            // emitted when the category changes. mergeFinished stops a category's column-0 cells
            // from being merged or refilled more than once.
            int catNew = -1;
            bool mergeFinished = false;

            Aspose.Cells.Style subTotalStyle = getSubTotalStyle(workbook);
            Style subcategoryStyle = getSubcategoryStyle(workbook);
            Style numericalValueStyle = getNumericalValueStyle(workbook);

            foreach (KeyValuePair<string, List<int>> pair in lQAStatisticsData.StatisticsCountContainer)
            {
                string[] keys = pair.Key.Split('_');

                if (keys != null && keys.Length == 2)
                {
                    int catIdx = -2;
                    Int32.TryParse(keys[0], out catIdx);
                    int subIdx = -2;
                    Int32.TryParse(keys[1], out subIdx);

                    if (catIdx >= 0 && subIdx >= -1)
                    {
                        if (catIdx != catNew)
                        {
                            mergeFinished = false;

                            // Only categories with more than one subcategory get a subtotal row
                            // above their entries. When penalty points are on, PenPoints must
                            // contain the bare category index as a key for the indexer on the next
                            // lines to succeed.
                            if (model.CategorySubcategories[model.CategoryNames[catIdx]].Count > 1)
                            {
                                for (int sIdx = 0; sIdx < lQAStatisticsData.SubTotals[catIdx].Count; sIdx++)
                                {
                                    currWorksheet.Cells[idx + startingIndex, 2 + sIdx].Value = lQAStatisticsData.SubTotals[catIdx][sIdx];
                                    currWorksheet.Cells[idx + startingIndex, 2 + sIdx].SetStyle(subTotalStyle);
                                }

                                currWorksheet.Cells[idx + startingIndex, 2 + lQAStatisticsData.SubTotals[catIdx].Count].SetStyle(subTotalStyle);

                                int col = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;
                                if (model.UsePenaltyPoints)
                                {
                                    currWorksheet.Cells[idx + startingIndex, 2 + col].Value = lQAStatisticsData.PenPoints[catIdx.ToString()];
                                    currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(numericalValueStyle);
                                }
                                else
                                {
                                    currWorksheet.Cells[idx + startingIndex, 2 + col].Value = "-";
                                    currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(numericalValueStyle);
                                }

                                // The subtotal row uses up one row, so the category's first entry
                                // lands on the row below it.
                                ++idx;
                            }
                        }
                        catNew = catIdx;
                        if (subIdx > -1)
                        {
                            // Until the merge is done, each subcategory row repeats the category
                            // name in column 0. The check below relies on that repeated name.
                            if (!mergeFinished)
                            {
                                currWorksheet.Cells[idx + startingIndex, 0].Value = model.CategoryNames[catIdx];
                            }
                            currWorksheet.Cells[idx + startingIndex, 1].Value = model.CategorySubcategories[model.CategoryNames[catIdx]][subIdx];
                            currWorksheet.Cells[idx + startingIndex, 1].SetStyle(subcategoryStyle);

                            // The merge happens on the second subcategory row. For example, a
                            // category with three subcategories has its subtotal on row 5 and
                            // subcategories on rows 6 to 8. At idx 7, row 6 already holds the
                            // name, so offset -1 gives Merge(5, 0, 4, 1), which covers rows 5 to
                            // 8. Row 5 itself never holds the name, so the check cannot fire at
                            // idx 6.
                            if (!mergeFinished && idx > 5 && currWorksheet.Cells[idx - 1 + startingIndex, 0].StringValue == model.CategoryNames[catIdx])
                            {
                                int offset = 0;
                                if (model.CategorySubcategories[model.CategoryNames[catIdx]].Count > 1)
                                {
                                    offset = -1;
                                }
                                currWorksheet.Cells.Merge(idx - 1 + offset + startingIndex, 0, model.CategorySubcategories[model.CategoryNames[catIdx]].Count - offset, 1);
                                mergeFinished = true;
                            }
                        }
                        else
                        {
                            // A category-level entry writes only the category name in column 0; no
                            // subcategory cell is written.
                            currWorksheet.Cells[idx + startingIndex, 0].Value = model.CategoryNames[catIdx];
                        }

                        fillInfSeverityCountsAndSetStyle(currWorksheet, startingIndex, idx, numericalValueStyle, pair);
                    }

                    // This call and the style and idx steps after it run for every key with two
                    // parts, whether or not it passed the index check. Each such entry therefore
                    // takes one row, and penalty-point mode requires its key in PenPoints.
                    fillInPenaltyPointsAndSetStyle(currWorksheet, startingIndex, idx, lQAStatisticsData.PenPoints, numericalValueStyle, pair);

                    Style categoryStyle;
                    StyleFlag styleFlag;
                    getCategoryStyleAndFlag(workbook, out categoryStyle, out styleFlag);
                    currWorksheet.Cells[idx + startingIndex, 0].SetStyle(categoryStyle);                        
                    ++idx;
                }
            }
            // The footer uses the row after the last data row for the totals and the row after
            // that for the normalized values. The calls below write both rows.
            fillInTotalsHeaderAndApplyStyle(workbook, currWorksheet, startingIndex, idx);

            fillInNormalizedHeaderAndApplyStyle(workbook, currWorksheet, startingIndex, idx, model.PassFailCriterion.CritDefType);

            fillInTotalsAndNormalizedValuesAndSetStyle(workbook, currWorksheet, startingIndex, idx, subTotalStyle, lQAStatisticsData.TotalsBySeverities, lQAStatisticsData.NormalizedValues);

            fillInNormalizedPenaltyPointsAndSetStyle(workbook, currWorksheet, startingIndex, idx, subTotalStyle);

            // Sizing runs last so that autofit sees the final contents of every cell.
            setColumnLengthAndRowHeight(currWorksheet);

            return idx + 1 + startingIndex;
        }

        private string GetPassFailCriteriaFromModel(LQAModel model)
        {
            return countInfoPerDocumentHelper.GetPassFailCriteriaFromModel(model);
        }

        /// <summary>
        /// This and the other style getters work the same way. Each checks the cache under a fixed
        /// name, then builds the style, sets its Name to that same string and adds it. The lookup
        /// string and the assigned Name must stay identical, otherwise each call would add the
        /// style again under the same key.
        /// </summary>
        private Aspose.Cells.Style getNumericalValueStyle(Workbook workbook)
        {
            Aspose.Cells.Style style = null;

            if (globalStyleContainer.TryGetValue("NumericalValueStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style numericalValueStyle = workbook.CreateStyle();
            numericalValueStyle.HorizontalAlignment = TextAlignmentType.Center;
            numericalValueStyle.Font.Size = 8;
            numericalValueStyle.Font.Name = "Arial";
            numericalValueStyle.Name = "NumericalValueStyle";
            globalStyleContainer.Add(numericalValueStyle.Name, numericalValueStyle);

            return numericalValueStyle; 
        }

        private Aspose.Cells.Style getNormalizedStyleHeader(Aspose.Cells.Workbook workbook) 
        {
            Aspose.Cells.Style style = null;
            if (globalStyleContainer.TryGetValue("NormalizedHeaderStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style normalizedStyle = workbook.CreateStyle();
            normalizedStyle.Font.Size = 8;
            normalizedStyle.Font.Name = "Arial";
            normalizedStyle.Font.Color = Color.Red;
            normalizedStyle.Font.IsBold = true;
            normalizedStyle.HorizontalAlignment = TextAlignmentType.General;
            normalizedStyle.Name = "NormalizedHeaderStyle";
            globalStyleContainer.Add(normalizedStyle.Name, normalizedStyle);

            return normalizedStyle; 
        }

        /// <summary>
        /// The style comes from the cache. The StyleFlag is rebuilt on every call and selects font
        /// name, size, bold, wrapping and alignment as the properties to apply.
        /// </summary>
        private void getCategoryStyleAndFlag(Workbook workbook, out Aspose.Cells.Style style, out StyleFlag flag)
        {
            Aspose.Cells.Style categoryStyle = null;
            if (globalStyleContainer.TryGetValue("CategoryStyle", out categoryStyle))
            {
                style = categoryStyle;
            }
            else
            {
                style = workbook.CreateStyle();
                style.Font.Name = "Arial";
                style.Font.Size = 8;
                style.IsTextWrapped = true;
                style.VerticalAlignment = TextAlignmentType.Center;
                style.HorizontalAlignment = TextAlignmentType.General;
                style.Font.IsBold = true;
                style.Name = "CategoryStyle";
                globalStyleContainer.Add(style.Name, style);
            }

            flag = new StyleFlag();
            flag.FontName = true;
            flag.FontSize = true;
            flag.FontBold = true;
            flag.WrapText = true;
            flag.VerticalAlignment = true;
            flag.HorizontalAlignment = true;
        }

        private Aspose.Cells.Style getSubcategoryStyle(Workbook workbook)
        {
            Aspose.Cells.Style style = null;

            if (globalStyleContainer.TryGetValue("SubcategoryStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style subcategoryStyle = workbook.CreateStyle();
            subcategoryStyle.HorizontalAlignment = TextAlignmentType.General;
            subcategoryStyle.Font.Size = 8;
            subcategoryStyle.Font.Name = "Arial";
            subcategoryStyle.Name = "SubcategoryStyle";
            if (!globalStyleContainer.ContainsKey(subcategoryStyle.Name))
            {
                globalStyleContainer.Add(subcategoryStyle.Name, subcategoryStyle);
            }

            return subcategoryStyle; 
        }

        private Aspose.Cells.Style getSubTotalStyle(Workbook workbook) 
        {
            Aspose.Cells.Style style = null;

            if (globalStyleContainer.TryGetValue("SubtotalStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style subTotalStyle = workbook.CreateStyle();
            subTotalStyle.Font.IsBold = true;
            subTotalStyle.Font.Size = 8;
            subTotalStyle.Font.Name = "Arial";
            subTotalStyle.HorizontalAlignment = TextAlignmentType.Center;
            subTotalStyle.Name = "SubtotalStyle";
            globalStyleContainer.Add(subTotalStyle.Name, subTotalStyle);

            return subTotalStyle; 
        }

        private Style getInfoHeaderStyle(Workbook workbook)
        {
            Aspose.Cells.Style style = null;

            if (globalStyleContainer.TryGetValue("InfoHeaderStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style infoStyle = workbook.CreateStyle();
            infoStyle.Font.Name = "Calibri";
            infoStyle.Font.Size = 11;
            infoStyle.Font.Color = Color.FromArgb(165, 165, 165);
            infoStyle.Name = "InfoHeaderStyle";
            globalStyleContainer.Add(infoStyle.Name, infoStyle);

            return infoStyle;
            
        }

        private Style getNormalizedStyle(Workbook workbook)
        {
            Aspose.Cells.Style style = null;

            if (globalStyleContainer.TryGetValue("NormalizedStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style normalizedStyle = workbook.CreateStyle();
            normalizedStyle.Font.Size = 8;
            normalizedStyle.Font.Name = "Arial";
            normalizedStyle.Font.Color = Color.Red;
            normalizedStyle.Font.IsBold = true;
            normalizedStyle.HorizontalAlignment = TextAlignmentType.Center;
            normalizedStyle.Name = "NormalizedStyle";
            globalStyleContainer.Add(normalizedStyle.Name, normalizedStyle);

            return normalizedStyle;
        }

        /// <summary>
        /// The bold setting placed after the Add still reaches the cached entry, because the
        /// dictionary holds the same Style object. The flag includes CellShading so that the solid
        /// fill is applied together with the font settings.
        /// </summary>
        private void getHeaderStyleAndFlag(Workbook workbook, out Aspose.Cells.Style headerStyle, out StyleFlag flag)
        {
            Aspose.Cells.Style headStyle = null;
            if (globalStyleContainer.TryGetValue("HeaderStyle", out headStyle))
            {
                headerStyle = headStyle;
            }
            else
            {
                headerStyle = workbook.CreateStyle();
                headerStyle.ForegroundColor = Color.FromArgb(251, 85, 33);
                headerStyle.Pattern = BackgroundType.Solid;
                headerStyle.Font.Name = "Arial";
                headerStyle.Font.Size = 8;
                headerStyle.VerticalAlignment = TextAlignmentType.Center;
                headerStyle.HorizontalAlignment = TextAlignmentType.General;
                headerStyle.Name = "HeaderStyle";
                globalStyleContainer.Add(headerStyle.Name, headerStyle);
                headerStyle.Font.IsBold = true;
            }

            flag = new StyleFlag();
            flag.CellShading = true;
            flag.FontName = true;
            flag.FontSize = true;
            flag.FontBold = true;
            flag.VerticalAlignment = true;
            flag.HorizontalAlignment = true;
        }

        private Style getLQAModelNameStyle(Workbook wb)
        {
            Aspose.Cells.Style style = null;
            if (globalStyleContainer.TryGetValue("LQAModelNameStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style lqaModelNameStyle = wb.CreateStyle();
            lqaModelNameStyle.Font.Name = "Calibri";
            lqaModelNameStyle.Font.Size = 11;
            lqaModelNameStyle.Font.IsBold = true;
            lqaModelNameStyle.Font.Color = Color.FromArgb(251, 85, 33);
            lqaModelNameStyle.Name = "LQAModelNameStyle";
            globalStyleContainer.Add(lqaModelNameStyle.Name, lqaModelNameStyle);

            return lqaModelNameStyle;
        }

        private Style getInfoStyle(Workbook workbook)
        {
            Aspose.Cells.Style style = null;
            if (globalStyleContainer.TryGetValue("InfoValueStyle", out style))
            {
                return style;
            }

            Aspose.Cells.Style infoStyle = workbook.CreateStyle();
            infoStyle.Font.Name = "Calibri";
            infoStyle.Font.Size = 11;
            infoStyle.Name = "InfoValueStyle";
            globalStyleContainer.Add(infoStyle.Name, infoStyle);

            return infoStyle;
        }

        /// <summary>
        /// Styles the header row at relative row 4. That covers columns 0 and 1, then either one
        /// column per severity name or a single count column, then the total-points column at 2
        /// plus the number of severity columns.
        /// </summary>
        private void applyHeaderStyle(Workbook workbook, Worksheet currWorksheet, int startingIndex)
        {
            Aspose.Cells.Style headerStyle;
            StyleFlag flag;
            getHeaderStyleAndFlag(workbook, out headerStyle, out flag);
            currWorksheet.Cells[4 + startingIndex, 0].SetStyle(headerStyle, flag);
            currWorksheet.Cells[4 + startingIndex, 1].SetStyle(headerStyle, flag);

            int idxCol = 2;
            int colNum = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;

            if (model.UseSeverityLevels)
            {
                for (int sIdx = 0; sIdx < model.SeverityLevelNames.Count; ++sIdx)
                {
                    currWorksheet.Cells[4 + startingIndex, idxCol + sIdx].SetStyle(headerStyle, flag);
                }
            }
            else
            {
                currWorksheet.Cells[4 + startingIndex, idxCol].SetStyle(headerStyle, flag);
            }

            currWorksheet.Cells[4 + startingIndex, idxCol + colNum].SetStyle(headerStyle, flag);
        }

        /// <summary>
        /// Styles the three info rows: labels in column 0, and values in column 1. The model name
        /// in row 0 gets its own style.
        /// </summary>
        private void applyInfoStyles(Workbook workbook, Worksheet currWorksheet, int startingIndex)
        {
            Style infoHeaderStyle = getInfoHeaderStyle(workbook);
            Style infoStyle = getInfoStyle(workbook);
            Style lqaModelNameStyle = getLQAModelNameStyle(workbook);

            currWorksheet.Cells[0 + startingIndex, 0].SetStyle(infoHeaderStyle);
            currWorksheet.Cells[1 + startingIndex, 0].SetStyle(infoHeaderStyle);
            currWorksheet.Cells[2 + startingIndex, 0].SetStyle(infoHeaderStyle);

            currWorksheet.Cells[0 + startingIndex, 1].SetStyle(lqaModelNameStyle);
            currWorksheet.Cells[1 + startingIndex, 1].SetStyle(infoStyle);
            currWorksheet.Cells[2 + startingIndex, 1].SetStyle(infoStyle);
        }

        /// <summary>
        /// Sets the standard row height to 17 pixels, autofits all columns, then refits the
        /// category, subcategory, severity and total-points columns one by one, and finally
        /// autofits the rows.
        /// </summary>
        private void setColumnLengthAndRowHeight(Worksheet currWorksheet)
        {
            currWorksheet.Cells.StandardHeightPixels = 17;
            currWorksheet.AutoFitColumns();
            currWorksheet.AutoFitColumn(0);
            currWorksheet.AutoFitColumn(1);

            int colNum = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;

            if (model.UseSeverityLevels)
            {
                for (int sIdx = 0; sIdx < model.SeverityLevelNames.Count; ++sIdx)
                {
                    currWorksheet.AutoFitColumn(2 + sIdx);
                }
            }

            currWorksheet.AutoFitColumn(2 + colNum);
            currWorksheet.AutoFitRows();
        }
        /// <summary>
        /// The score label in column 0 of the normalized row depends on the criterion type, so the
        /// label always matches the kind of value written beside it.
        /// </summary>
        private void fillInNormalizedHeaderAndApplyStyle(Workbook workbook, Worksheet currWorksheet, int startingIndex, int idx, CriteriaDefinitionType criteriaDefinitionType)
        {
            Style normalizedStyleHeader = getNormalizedStyleHeader(workbook);
            currWorksheet.Cells[idx + 1 + startingIndex, 0].SetStyle(normalizedStyleHeader);
            currWorksheet.Cells[idx + 1 + startingIndex, 0].Value = LQALocalizationHelper.GetScoreLabel(criteriaDefinitionType);
        }

        /// <summary>
        /// Puts the localized totals label in column 0 of the totals row, using the category style.
        /// </summary>
        private void fillInTotalsHeaderAndApplyStyle(Workbook workbook, Worksheet currWorksheet, int startingIndex, int idx)
        {
            Style catStyle;
            StyleFlag flag;
            getCategoryStyleAndFlag(workbook, out catStyle, out flag);

            currWorksheet.Cells[idx + startingIndex, 0].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotals");
            currWorksheet.Cells[idx + startingIndex, 0].SetStyle(catStyle);
        }

        /// <summary>
        /// Row 0 holds the model name. Row 1 holds concatNames under either a file name label or a
        /// documents label, depending on oneDoc. Row 2 holds the pass/fail criteria text from the
        /// helper.
        /// </summary>
        private void fillInInfoValues(Worksheet currWorksheet, int startingIndex, string concatNames, bool oneDoc)
        {
            currWorksheet.Cells[0 + startingIndex, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelLQAModelName"));
            currWorksheet.Cells[0 + startingIndex, 1].PutValue(LQAModelName);

            if (oneDoc)
            {
                currWorksheet.Cells[1 + startingIndex, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelFilename"));
            }
            else
            {
                currWorksheet.Cells[1 + startingIndex, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelDocuments"));
            }

            currWorksheet.Cells[1 + startingIndex, 1].PutValue(concatNames);
            currWorksheet.Cells[2 + startingIndex, 0].PutValue(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LabelPassFailCriteria"));
            currWorksheet.Cells[2 + startingIndex, 1].PutValue(GetPassFailCriteriaFromModel(model));
        }

        /// <summary>
        /// With levels on, one cell is written per value in pair.Value, so the number of columns
        /// follows the list length rather than the severity names. With levels off, pair.Value[0]
        /// is written only when the model has no severity names; otherwise nothing is written.
        /// </summary>
        private void fillInfSeverityCountsAndSetStyle(Worksheet currWorksheet, int startingIndex, int idx, Style numericalValueStyle, KeyValuePair<string, List<int>> pair)
        {
            if (model.UseSeverityLevels)
            {
                for (int i = 0; i < pair.Value.Count; ++i)
                {
                    currWorksheet.Cells[idx + startingIndex, 2 + i].Value = pair.Value[i];
                    currWorksheet.Cells[idx + startingIndex, 2 + i].SetStyle(numericalValueStyle);
                }
            }
            else 
            {
                if (model.SeverityLevelNames.Count == 0)
                {
                    currWorksheet.Cells[idx + startingIndex, 2].Value = pair.Value[0];
                    currWorksheet.Cells[idx + startingIndex, 2].SetStyle(numericalValueStyle);
                }
            }
        }

        /// <summary>
        /// The penalty column sits at 2 plus the severity column count, or at 3 with levels off. In
        /// penalty-point mode the entry's full key must be present in penPoints.
        /// </summary>
        private void fillInPenaltyPointsAndSetStyle(Worksheet currWorksheet, int startingIndex, int idx, IDictionary<string, int> penPoints, Style numericalValueStyle, KeyValuePair<string, List<int>> pair)
        {
            int col = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;
            if (model.UsePenaltyPoints)
            {
                currWorksheet.Cells[idx + startingIndex, 2 + col].Value = penPoints[pair.Key];
                currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(numericalValueStyle);
            }
            else 
            {
                currWorksheet.Cells[idx + startingIndex, 2 + col].Value = "-";
                currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(numericalValueStyle);
            }
        }

        /// <summary>
        /// Writes the totals row and the normalized row below it. These F4 strings use the current
        /// culture, because no format provider reaches this method. With levels off, the normalized
        /// cell holds "-" in penalty-point mode and the rule-list value otherwise.
        /// </summary>
        private void fillInTotalsAndNormalizedValuesAndSetStyle(Workbook workbook, Worksheet currWorksheet, int startingIndex, int idx, Style subTotalStyle, IList<int> totalsBySeverities, IList<double> normalizedValues)
        {
            Style normalizedValueStyle = getNormalizedStyle(workbook);

            if (model.UseSeverityLevels)
            {
                for (int sevIdx = 0; sevIdx < model.SeverityLevelNames.Count; ++sevIdx)
                {
                    currWorksheet.Cells[idx + startingIndex, 2 + sevIdx].Value = totalsBySeverities[sevIdx];
                    currWorksheet.Cells[idx + startingIndex, 2 + sevIdx].SetStyle(subTotalStyle);

                    currWorksheet.Cells[idx + 1 + startingIndex, 2 + sevIdx].Value = (model.UsePenaltyPoints ? normalizedValues[sevIdx].ToString("F4") : "-");
                    currWorksheet.Cells[idx + 1 + startingIndex, 2 + sevIdx].SetStyle(normalizedValueStyle);
                }
            }
            else
            {
                currWorksheet.Cells[idx + startingIndex, 2].Value = totalsBySeverities[0];
                currWorksheet.Cells[idx + startingIndex, 2].SetStyle(subTotalStyle);

                currWorksheet.Cells[idx + 1 + startingIndex, 2].Value = (model.UsePenaltyPoints ? "-" : lQAStatisticsData.NormalizedValuesForRuleList);
                currWorksheet.Cells[idx + 1 + startingIndex, 2].SetStyle(normalizedValueStyle);
            }
        }

        /// <summary>
        /// In penalty-point mode, the normalized penalty value is computed here from PenaltyPoints
        /// and NrOfWords rather than read from the record. With zero words, or with a criterion
        /// type other than the two handled below, the value stays NaN and is written as the current
        /// culture's NaN text.
        /// </summary>
        private void fillInNormalizedPenaltyPointsAndSetStyle(Workbook workbook, Worksheet currWorksheet, int startingIndex, int idx, Style subTotalStyle)
        {
            Style normalizedValueStyle = getNormalizedStyle(workbook);

            int col = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;

            if (model.UsePenaltyPoints)
            {
                currWorksheet.Cells[idx + startingIndex, 2 + col].Value = lQAStatisticsData.PenaltyPoints;
                double value = double.NaN;

                if (lQAStatisticsData.NrOfWords > 0)
                {
                    if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.PenaltyPoints)
                    {
                        // For example, 12 points on 1000 words with a denominator of 1000 gives 12
                        // / 1000 * 1000 = 12, written as "12.0000".
                        value = (double)lQAStatisticsData.PenaltyPoints / (double)lQAStatisticsData.NrOfWords * model.PassFailCriterion.PenaltyPointPerWordsDenominator;
                    }
                    if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.NormalizedPenaltyScore)
                    {
                        // The Min clamps the score at 0. For example, 12 points on 1000 words
                        // gives 1 - 0.012 = "0.9880", while 1500 points on 1000 words gives 1 - 1
                        // = "0.0000".
                        value = 1.0 - Math.Min(1.0, (double)lQAStatisticsData.PenaltyPoints / (double)lQAStatisticsData.NrOfWords);
                    }
                }

                currWorksheet.Cells[idx + 1 + startingIndex, 2 + col].Value = value.ToString("F4");

                currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(subTotalStyle);
                currWorksheet.Cells[idx + 1 + startingIndex, 2 + col].SetStyle(normalizedValueStyle);
            }
            else
            {
                currWorksheet.Cells[idx + startingIndex, 2 + col].Value = "-";
                // Without penalty points, the total cell holds "-". The normalized cell holds the
                // rule-list value when severity levels are on.
                currWorksheet.Cells[idx + 1 + startingIndex, 2 + col].Value = (model.UseSeverityLevels ? lQAStatisticsData.NormalizedValuesForRuleList : "-");

                currWorksheet.Cells[idx + startingIndex, 2 + col].SetStyle(subTotalStyle);
                currWorksheet.Cells[idx + 1 + startingIndex, 2 + col].SetStyle(normalizedValueStyle);
            }
        }

        /// <summary>
        /// Fills the header row at relative row 4. It holds the category and subcategory labels,
        /// then the severity names or a single counts label, then the total-points label after the
        /// last severity column.
        /// </summary>
        private void fillInHeaderValues(Worksheet currWorksheet, int startingIndex)
        {
            currWorksheet.Cells[4 + startingIndex, 0].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelCategory");
            currWorksheet.Cells[4 + startingIndex, 1].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelSubcategory");

            int col = 2;
            if (model.UseSeverityLevels)
            {
                for (int sIdx = 0; sIdx < model.SeverityLevelNames.Count; ++sIdx)
                {
                    currWorksheet.Cells[4 + startingIndex, col + sIdx].Value = model.SeverityLevelNames[sIdx];
                }
            }
            else
            {
                currWorksheet.Cells[4 + startingIndex, col].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelCounts");
            }

            int colNum = model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1;
            currWorksheet.Cells[4 + startingIndex, col + colNum].Value = RentaZoResourceManager.Instance.GetString("Project.LQAStatistics.LabelTotalPoints");
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Writes the flags first: Failed, whether a DocumentGuid is present, and whether
        /// TargetLanguage is non-empty. Then come the fixed fields, the model, and the count
        /// container, and last a skip region holding the optional GUID and language. The ByteBuffer
        /// constructor reads in exactly this order, so any change here must be mirrored there.
        /// Derived values such as SubTotals and the normalized arrays are not written.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf, true, false);
            if (lQAStatisticsData.Failed)
            {
                helper.SetFlag(CompactSerializationHelper.Flags.LQACountInfoPerDocument_Failed);
            }

            if (lQAStatisticsData.DocumentGuid != null)
            {
                helper.SetFlag(CompactSerializationHelper.Flags.LQACountInfoPerDocument_DocumentGuid);
            }

            helper.SetFlag_StringIsNotNullOrEmpty(lQAStatisticsData.TargetLanguage, CompactSerializationHelper.Flags.LQACountInfoPerDocument_TargetLanguage);

            helper.SaveFlags();

            buf.WriteString(lQAStatisticsData.FileName);
            buf.WriteCompactNumber(lQAStatisticsData.NrOfSegments);
            buf.WriteCompactNumber(lQAStatisticsData.NrOfWords);
            buf.WriteCompactNumber(lQAStatisticsData.NrOfRejectedSegments);
            buf.WriteCompactNumber(lQAStatisticsData.PenaltyPoints);
            // Writes the pair list as its length followed by each string.
            buf.WriteCompactNumber(lQAStatisticsData.CategorySubcategoryPairs.Count);
            foreach (string catSubcat in lQAStatisticsData.CategorySubcategoryPairs)
            {
                buf.WriteString(catSubcat);
            }

            // A null path is written as an empty string, so a round-trip turns a null DocumentPath
            // into "".
            string path = string.Empty;
            if (lQAStatisticsData.DocumentPath != null)
            {
                path = lQAStatisticsData.DocumentPath;
            }
            buf.WriteString(path);

            // The model is embedded in the stream, so each serialized instance carries its own
            // copy of the model data.
            model.CompactSave(buf);

            // Writes the entry count, then for each entry its key, the length of its list and each
            // value.
            buf.WriteCompactNumber(lQAStatisticsData.StatisticsCountContainer.Keys.Count());

            foreach (KeyValuePair<string, List<int>> pair in lQAStatisticsData.StatisticsCountContainer)
            {
                buf.WriteString(pair.Key);
                buf.WriteCompactNumber(pair.Value.Count);
                foreach (int val in pair.Value)
                {
                    buf.WriteCompactNumber(val);
                }
            }

            // The GUID and the language are written only when their flags are set; the reader
            // tests the same flags to decide what to read inside the region.
            helper.StartSkipBytesRegion();
            if (lQAStatisticsData.DocumentGuid != null)
            {
                buf.WriteGUID(lQAStatisticsData.DocumentGuid.Value);
            }
            if (!string.IsNullOrEmpty(lQAStatisticsData.TargetLanguage))
            {
                buf.WriteString(lQAStatisticsData.TargetLanguage);
            }
            helper.EndSkipBytesRegion();

        }

        /// <summary>
        /// Reads the fields back in the order CompactSave wrote them. The model must be read before
        /// the statistics record is built, because the record takes model.RevisionID.
        /// </summary>
        public LQACountInfoPerDocument(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf);
            // Only the Failed flag is needed here. The DocumentGuid and TargetLanguage flags are
            // tested later, inside the skip region.
            bool failed = helper.IsFlagSet(CompactSerializationHelper.Flags.LQACountInfoPerDocument_Failed);

            string fileName = buf.ReadString();
            int nrOfSegments = buf.ReadCompactNumber();
            int nrOfWords = buf.ReadCompactNumber();
            int nrOfRejectedSegments = buf.ReadCompactNumber();
            int penaltyPts = buf.ReadCompactNumber();

            int nrOfCategoriesSubcategories = buf.ReadCompactNumber();
            List<string> catSubcatPairs = new List<string>();

            for (int i = 0; i < nrOfCategoriesSubcategories; ++i )
            {
                catSubcatPairs.Add(buf.ReadString());
            }

            // The path comes back as "" when it was null at save time.
            string path = buf.ReadString();

            model = new LQAModel(buf);

            int count = buf.ReadCompactNumber();
            Dictionary<string, List<int>> idxCount = new Dictionary<string, List<int>>();
            for (int i = 0; i < count; ++i)
            {
                string key = buf.ReadString();
                int valueCount = buf.ReadCompactNumber();
                // Assigning through the indexer means a repeated key in the stream replaces the
                // earlier list instead of throwing.
                idxCount[key] = new List<int>();
                for (int j = 0; j < valueCount; ++j)
                {
                    idxCount[key].Add(buf.ReadCompactNumber());
                }
            }

            // The object initializer sets the counters after the constructor has run, so the
            // values read from the stream override whatever the constructor set.
            lQAStatisticsData = new LqaStatisticsData(fileName, path, catSubcatPairs, model.RevisionID, idxCount)
                                   { 
                                       Failed = failed,
                                       NrOfSegments = nrOfSegments,
                                       NrOfWords = nrOfWords,
                                       NrOfRejectedSegments = nrOfRejectedSegments,
                                       PenaltyPoints = penaltyPts
                                   };


            // The DocumentGuid and TargetLanguage fields are read only when the helper reports a
            // skip region. Afterwards the reader moves to the region's end, so it finishes at the
            // end of the region whatever else the region holds.
            if (helper.GetSkipBytes())
            {
                if (helper.IsFlagSet(CompactSerializationHelper.Flags.LQACountInfoPerDocument_DocumentGuid))
                {
                    this.lQAStatisticsData.DocumentGuid = buf.ReadGUID();
                }
                if (helper.IsFlagSet(CompactSerializationHelper.Flags.LQACountInfoPerDocument_TargetLanguage))
                {
                    this.lQAStatisticsData.TargetLanguage = buf.ReadString();
                }

                helper.SkipToEndOfSkipRegion();
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The whole object is stored as its compact byte form under the single entry "compact
        /// bytes"; the deserialization constructor reads the same entry name.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compact bytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }

        /// <summary>
        /// Chains to the ByteBuffer constructor, so binary serialization and compact serialization
        /// share one reading path.
        /// </summary>
        public LQACountInfoPerDocument(SerializationInfo info, StreamingContext context)
            : this(new ByteBuffer((byte[])info.GetValue("compact bytes", typeof(byte[])))) { }

        #endregion
    }
}
