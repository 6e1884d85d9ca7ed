/*
 * Computes weighted totals of source counts, where each weight is a percentage applied to a
 * translation match category. Each method multiplies the counts by their weights, divides the sum
 * by 100, and formats the result with one decimal place in the current culture. Counts can come
 * from three sources: a single number, an AnalysisReportItem paired with a WeightConfig, or the
 * first node of an XPath statistics iterator with weights given as a semicolon-separated string.
 * The class holds no state, so calls can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Project.POVReports;
using System.Xml.XPath;
using System.Globalization;

#nullable disable
namespace RentaZo.Project
{
    /// <summary>
    /// Helper class for calculating a total weighted count for a project.
    /// </summary>
    public class WeightedCountsHelper
    {
        /// <summary>
        /// Selects which count is weighted. In the report-item path it picks the Source…Count
        /// property; in the statistics path it picks the child element of the same name.
        /// </summary>
        public enum MeasuementTypes
        {
            CharCount = 0,
            WordCount = 1,
            NonAsianWordCount = 2,
            AsianCharCount = 3
        }

        /// <summary>
        /// For example, number 200 with weight 75 gives 200 × 75 / 100 = 150, returned as "150.0",
        /// or "150,0" in a culture that uses a comma as its decimal separator.
        /// </summary>
        public string GetWeightedNumber(double number, double weight)
        {
            double result = number * weight / 100;

            return result.ToString("0.0", NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Sums all ten categories, including MachineTranslated, for the chosen count type. Every
        /// category must be non-null on reportItem because each one is dereferenced.
        /// </summary>
        public string GetTotalWeightedNumberForAnalysisReport(AnalysisReportItem reportItem, MeasuementTypes measurementType, WeightConfig weightConfig)
        {
            double result = 0;

            switch (measurementType)
            {
                case MeasuementTypes.CharCount:
                    {
                        // Example: 100 TMNoHits words at weight 100, 20 TMHits85_94 words at
                        // weight 60, and 10 XTranslated words at weight 0 give (10000 + 1200 + 0)
                        // / 100 = 112.0.
                        result =
                          ((double)reportItem.XTranslated.SourceCharCount * weightConfig.XTranslated) +
                          ((double)reportItem.TMHits101.SourceCharCount * weightConfig.TMHits101) +
                          ((double)reportItem.TMRepetition.SourceCharCount * weightConfig.TMRepetition) +
                          ((double)reportItem.TMHits100.SourceCharCount * weightConfig.TMHits100) +
                          ((double)reportItem.TMHits95_99.SourceCharCount * weightConfig.TMHits95_99) +
                          ((double)reportItem.TMHits85_94.SourceCharCount * weightConfig.TMHits85_94) +
                          ((double)reportItem.TMHits75_84.SourceCharCount * weightConfig.TMHits75_84) +
                          ((double)reportItem.TMHits50_74.SourceCharCount * weightConfig.TMHits50_74) +
                          ((double)reportItem.TMNoHits.SourceCharCount * weightConfig.TMNoHits) +
                          ((double)reportItem.MachineTranslated.SourceCharCount * weightConfig.MachineTranslated);

                        // Dividing once after summing keeps the percentage scaling in one place
                        // and applies it identically to every category.
                        result /= 100;
                    }
                    break;
                case MeasuementTypes.WordCount:
                    {
                        result =
                          ((double)reportItem.XTranslated.SourceWordCount * weightConfig.XTranslated) +
                          ((double)reportItem.TMHits101.SourceWordCount * weightConfig.TMHits101) +
                          ((double)reportItem.TMRepetition.SourceWordCount * weightConfig.TMRepetition) +
                          ((double)reportItem.TMHits100.SourceWordCount * weightConfig.TMHits100) +
                          ((double)reportItem.TMHits95_99.SourceWordCount * weightConfig.TMHits95_99) +
                          ((double)reportItem.TMHits85_94.SourceWordCount * weightConfig.TMHits85_94) +
                          ((double)reportItem.TMHits75_84.SourceWordCount * weightConfig.TMHits75_84) +
                          ((double)reportItem.TMHits50_74.SourceWordCount * weightConfig.TMHits50_74) +
                          ((double)reportItem.TMNoHits.SourceWordCount * weightConfig.TMNoHits) +
                          ((double)reportItem.MachineTranslated.SourceWordCount * weightConfig.MachineTranslated);

                        result /= 100;
                    }
                    break;
                case MeasuementTypes.NonAsianWordCount:
                    {
                        result =
                          ((double)reportItem.XTranslated.SourceNonAsianWordCount * weightConfig.XTranslated) +
                          ((double)reportItem.TMHits101.SourceNonAsianWordCount * weightConfig.TMHits101) +
                          ((double)reportItem.TMRepetition.SourceNonAsianWordCount * weightConfig.TMRepetition) +
                          ((double)reportItem.TMHits100.SourceNonAsianWordCount * weightConfig.TMHits100) +
                          ((double)reportItem.TMHits95_99.SourceNonAsianWordCount * weightConfig.TMHits95_99) +
                          ((double)reportItem.TMHits85_94.SourceNonAsianWordCount * weightConfig.TMHits85_94) +
                          ((double)reportItem.TMHits75_84.SourceNonAsianWordCount * weightConfig.TMHits75_84) +
                          ((double)reportItem.TMHits50_74.SourceNonAsianWordCount * weightConfig.TMHits50_74) +
                          ((double)reportItem.TMNoHits.SourceNonAsianWordCount * weightConfig.TMNoHits) +
                          ((double)reportItem.MachineTranslated.SourceNonAsianWordCount * weightConfig.MachineTranslated);

                        result /= 100;
                    }
                    break;
                case MeasuementTypes.AsianCharCount:
                    {
                        result =
                          ((double)reportItem.XTranslated.SourceAsianCharCount * weightConfig.XTranslated) +
                          ((double)reportItem.TMHits101.SourceAsianCharCount * weightConfig.TMHits101) +
                          ((double)reportItem.TMRepetition.SourceAsianCharCount * weightConfig.TMRepetition) +
                          ((double)reportItem.TMHits100.SourceAsianCharCount * weightConfig.TMHits100) +
                          ((double)reportItem.TMHits95_99.SourceAsianCharCount * weightConfig.TMHits95_99) +
                          ((double)reportItem.TMHits85_94.SourceAsianCharCount * weightConfig.TMHits85_94) +
                          ((double)reportItem.TMHits75_84.SourceAsianCharCount * weightConfig.TMHits75_84) +
                          ((double)reportItem.TMHits50_74.SourceAsianCharCount * weightConfig.TMHits50_74) +
                          ((double)reportItem.TMNoHits.SourceAsianCharCount * weightConfig.TMNoHits) +
                          ((double)reportItem.MachineTranslated.SourceAsianCharCount * weightConfig.MachineTranslated);

                        result /= 100;
                    }
                    break;
                // Reached only for a value cast outside the four named members, for example
                // (MeasuementTypes)4.
                default:
                    throw new System.ApplicationException("Unexpected case.");
            }

            return result.ToString("0.0", NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Reads the first node from the iterator, advancing it, and weights nine categories by
        /// position. This path has no MachineTranslated term, and any weight after the ninth is
        /// ignored.
        /// </summary>
        public string GetTotalWeightedNumberForStatistics(XPathNodeIterator iterator, MeasuementTypes measurementType, string weightsAsString)
        {
            string targetNode = null;

            switch (measurementType)
            {
                case MeasuementTypes.CharCount:
                    targetNode = "SourceCharCount";
                    break;
                case MeasuementTypes.WordCount:
                    targetNode = "SourceWordCount";
                    break;
                case MeasuementTypes.NonAsianWordCount:
                    targetNode = "SourceNonAsianWordCount";
                    break;
                case MeasuementTypes.AsianCharCount:
                    targetNode = "SourceAsianCharCount";
                    break;
                default:
                    throw new System.ApplicationException("Unexpected case.");
            }

            // Empty entries are dropped, so "100;;50" yields two weights and shifts every later
            // position. double.Parse uses the current culture, so "0.5" and "0,5" are read
            // differently depending on locale. With fewer than nine weights, indexing throws
            // ArgumentOutOfRangeException.
            List<double> weights = new List<double>(weightsAsString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(w => double.Parse(w)));

            // Only the first node is used and any further nodes are ignored; an empty iterator
            // gives "n/a" rather than a number.
            if (iterator.MoveNext())
            {
                // Weight positions 0–8 map to XTranslated, TMHits101, TMRepetition, TMHits100,
                // TMHits95_99, TMHits85_94, TMHits75_84, TMHits50_74 and TMNoHits. A missing child
                // element makes SelectSingleNode return null and the dereference throw.
                // ValueAsDouble parses element text in the culture-independent XML number format.
                XPathNavigator nav = iterator.Current.CreateNavigator();

                return
                    (((nav.SelectSingleNode(string.Format("XTranslated/{0}", targetNode)).ValueAsDouble * weights[0]) +
                      (nav.SelectSingleNode(string.Format("TMHits101/{0}", targetNode)).ValueAsDouble * weights[1]) +
                      (nav.SelectSingleNode(string.Format("TMRepetition/{0}", targetNode)).ValueAsDouble * weights[2]) +
                      (nav.SelectSingleNode(string.Format("TMHits100/{0}", targetNode)).ValueAsDouble * weights[3]) +
                      (nav.SelectSingleNode(string.Format("TMHits95_99/{0}", targetNode)).ValueAsDouble * weights[4]) +
                      (nav.SelectSingleNode(string.Format("TMHits85_94/{0}", targetNode)).ValueAsDouble * weights[5]) +
                      (nav.SelectSingleNode(string.Format("TMHits75_84/{0}", targetNode)).ValueAsDouble * weights[6]) +
                      (nav.SelectSingleNode(string.Format("TMHits50_74/{0}", targetNode)).ValueAsDouble * weights[7]) +
                      (nav.SelectSingleNode(string.Format("TMNoHits/{0}", targetNode)).ValueAsDouble * weights[8])) / 100).ToString("0.0", NumberFormatInfo.CurrentInfo);
            }
            else
            {
                // This fixed literal is not localized, unlike the numeric results, which follow
                // the current culture.
                return "n/a";
            }
        }
    }
}
