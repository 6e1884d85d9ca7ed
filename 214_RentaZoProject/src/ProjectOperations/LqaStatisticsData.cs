using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations
{
    /// <summary>
    /// The LQA figures of one document (or of the merged summary of the documents that share a
    /// model): the error counts per "catIdx_subIdx" key and severity slot, and the values that
    /// LqaCountInforPerDocumentCalculator derives from them.
    /// </summary>
    public class LqaStatisticsData
    {
        private readonly Guid modelRevisionId;

        public Guid? DocumentGuid { get; set; }
        public string TargetLanguage { get; set; }
        public string FileName { get; }
        public string DocumentPath { get; }
        public List<string> CategorySubcategoryPairs { get; }
        public Dictionary<string, List<int>> StatisticsCountContainer { get; }

        public int NrOfSegments { get; set; }
        public int NrOfWords { get; set; }
        public int NrOfRejectedSegments { get; set; }
        public int PenaltyPoints { get; set; }
        public bool Failed { get; set; }

        // Filled in by the calculator; IsAlreadyCalculated keeps it from running twice.
        public bool IsAlreadyCalculated { get; set; }
        public int TotalNrOfErrors { get; set; }
        public double TotalNrOfErrorsNormalized { get; set; }
        public double NormedPenaltyPoint { get; set; }
        public string NormalizedValuesForRuleList { get; set; }
        public Dictionary<int, List<int>> SubTotals { get; } = new Dictionary<int, List<int>>();
        public Dictionary<string, int> PenPoints { get; } = new Dictionary<string, int>();
        public List<int> TotalsByCategories { get; } = new List<int>();
        public List<int> TotalsBySeverities { get; } = new List<int>();
        public List<int> PenPointsPerSeverities { get; } = new List<int>();
        public List<double> NormalizedValues { get; } = new List<double>();

        /// <summary>
        /// Fresh counts: one zeroed slot per severity of the model (one slot when it has no
        /// severity levels) under every category/subcategory key.
        /// </summary>
        public LqaStatisticsData(Guid docGuid, string targetLanguage, string fileName, string documentPath, List<string> catSubcatPairs, LQAModel model)
            : this(fileName, documentPath, catSubcatPairs, model.RevisionID,
                   catSubcatPairs.ToDictionary(k => k, k => Enumerable.Repeat(0, Math.Max(1, model.SeverityLevelNames.Count)).ToList()))
        {
            DocumentGuid = docGuid;
            TargetLanguage = targetLanguage;
        }

        /// <summary>
        /// Counts read back from storage; the derived values are calculated again when needed.
        /// </summary>
        public LqaStatisticsData(string fileName, string documentPath, List<string> catSubcatPairs, Guid modelRevisionId, Dictionary<string, List<int>> counts)
        {
            FileName = fileName;
            DocumentPath = documentPath;
            CategorySubcategoryPairs = catSubcatPairs;
            this.modelRevisionId = modelRevisionId;
            StatisticsCountContainer = counts;
        }

        /// <summary>
        /// Copies the counts (lists included); the derived values are left to be calculated again.
        /// </summary>
        public LqaStatisticsData(LqaStatisticsData other)
            : this(other.FileName, other.DocumentPath, new List<string>(other.CategorySubcategoryPairs), other.modelRevisionId,
                   other.StatisticsCountContainer.ToDictionary(p => p.Key, p => new List<int>(p.Value)))
        {
            DocumentGuid = other.DocumentGuid;
            TargetLanguage = other.TargetLanguage;
            NrOfSegments = other.NrOfSegments;
            NrOfWords = other.NrOfWords;
            NrOfRejectedSegments = other.NrOfRejectedSegments;
            PenaltyPoints = other.PenaltyPoints;
            Failed = other.Failed;
        }

        public void IncreaseCountContainer(string key, int sevIdx)
        {
            StatisticsCountContainer[key][sevIdx]++;
            IsAlreadyCalculated = false;
        }

        /// <summary>
        /// Sums two sets of counts of the same model into a new one (the inputs are not changed);
        /// the result keeps the first one's document data, and is calculated afresh.
        /// </summary>
        public static LqaStatisticsData Merge(LqaStatisticsData first, LqaStatisticsData second)
        {
            var merged = new LqaStatisticsData(first);
            merged.NrOfSegments += second.NrOfSegments;
            merged.NrOfWords += second.NrOfWords;
            merged.NrOfRejectedSegments += second.NrOfRejectedSegments;
            merged.PenaltyPoints += second.PenaltyPoints;
            foreach (var pair in second.StatisticsCountContainer)
            {
                if (!merged.StatisticsCountContainer.TryGetValue(pair.Key, out List<int> counts))
                {
                    merged.StatisticsCountContainer.Add(pair.Key, new List<int>(pair.Value));
                    merged.CategorySubcategoryPairs.Add(pair.Key);
                    continue;
                }
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    if (i < counts.Count) counts[i] += pair.Value[i];
                    else counts.Add(pair.Value[i]);
                }
            }
            return merged;
        }
    }
}
