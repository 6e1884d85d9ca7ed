/*
 * Sorts per-segment edit-distance results of one file into fixed match-rate categories and reports
 * them. The constructor creates one EditDistanceResult per category, in the same order as the
 * Rates values, so AddResultValue can index results by casting the chosen category to int. The
 * class also keeps every segment's match rate and normalized distance for the file averages. Total
 * sums the category rows each time it is read, and WriteToXml emits the averages, the total and
 * every category row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using System;
namespace RentaZo.Project.Legacy
{
    public class EditDistanceFileResults
    {
        /// <summary>
        /// Represents rates based on which the results are categorized
        /// </summary>
        private enum Rates
        {
            /// <summary>
            /// Each value is also the index of its row in results; reordering the enum without
            /// reordering the constructor list would file counts under the wrong row names.
            /// </summary>
            Rate_101 = 0,
            Rate_100 = 1,
            Rate_95_99 = 2,
            Rate_85_94 = 3,
            Rate_75_84 = 4,
            Rate_50_74 = 5,
            MachineTrans = 6,
            XTrans = 7,
            NoInsert = 8
        }

        /// <summary>
        /// Gets one entry per AddResultValue call, including segments with rate 0, so no-insert
        /// segments lower the average.
        /// </summary>
        private List<int> matchrate_list;   // collects the segment matchrates for average calculation
        /// <summary>
        /// Also gets one entry per segment, so the average weights segments equally regardless of
        /// word count.
        /// </summary>
        private List<double> norm_editdist_list;    // collects the segment normalized edit distances for average calculation

        public string FileName { get; set; }    // Name of the file
        /// <summary>
        /// Holds nine rows after construction, one per Rates value; Total and WriteToXml read this
        /// list directly.
        /// </summary>
        public List<EditDistanceResult> results;

        /// <summary>
        /// Returns the average matchrate (in %)
        /// </summary>
        public double AverageMatchRate
        {
            get
            {
                // An empty list returns 0, because Average on an empty sequence throws
                // InvalidOperationException. For example, rates 100, 75 and 0 average 58.333...,
                // which is reported as 58.33.
                if (matchrate_list.Count > 0)
                {
                    return Math.Round(matchrate_list.Average(), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the edit distance averaged by segment count
        /// </summary>
        public double AverageEditDistance
        {
            get
            {
                if (norm_editdist_list.Count > 0)
                {
                    // Rounds to two places with midpoints away from zero, so a mean of 0.125
                    // becomes 0.13 rather than 0.12.
                    return Math.Round(norm_editdist_list.Average(), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the totals for this file
        /// </summary>
        public EditDistanceResult Total
        {
            get
            {
                // A new object is built on every read, so it always reflects the current rows. Its
                // NormalizedEditDistance is the sum over all categories, not an average.
                var ret = new EditDistanceResult
                {
                    Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Total")
                };

                foreach (var res in this.results)
                {
                    ret.Segments += res.Segments;
                    ret.Words += res.Words;
                    ret.EditedSegments += res.EditedSegments;
                    ret.AbsolueEditDistance += res.AbsolueEditDistance;
                    ret.NormalizedEditDistance += res.NormalizedEditDistance;
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the Total as an XElement
        /// </summary>
        public XElement TotalXml
        {
            get
            {
                XElement xform = Total.WriteToXml();
                // The isTotal attribute separates this row from the category rows, which use the
                // same element name and layout.
                xform.SetAttributeValue("isTotal", true);

                return xform;
            }
        }

        /// <summary>
        /// Initializes the required lists
        /// </summary>
        public EditDistanceFileResults()
        {
            // Row names are looked up once, here; only the position of each entry ties it to its
            // Rates category.
            results = new List<EditDistanceResult>
            { 
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_101")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_100")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_95_99")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_85_94")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_75_44")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_50_74")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.MachineTranslated")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.XTranslated")},
                new EditDistanceResult {Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.NoInsertedMatch")}
            };

            // Both lists start empty, so the averages stay 0 until the first segment is added.
            norm_editdist_list = new List<double>();
            matchrate_list = new List<int>();
        }

        /// <summary>
        /// Adds the given results to the appropriate category
        /// </summary>
        /// <param name="edited">Was the segment edited at all?</param>
        /// <param name="editdistance">absolute edit distance</param>
        /// <param name="normalizededitdistance">normalized edit distance</param>
        /// <param name="wordcount">word count of the target</param>
        /// <param name="matchrate">matchrate of the segment</param>
        /// <param name="matchtype">Type of the match</param>
        public void AddResultValue(bool edited, int editdistance, double normalizededitdistance, int wordcount, int matchrate, byte matchtype)
        {
            // NoInsert is the fallback. Besides rate 0, a rate from 1 to 49, or a negative rate,
            // that has neither match-type bit set matches no branch and stays here.
            Rates rate = Rates.NoInsert;

            // Categorize the rate
            if (matchrate == 0)                                     // No insert
            {
                rate = Rates.NoInsert;
            }
            else if ((matchtype & 1) > 0)                           // MT
            {
                // The order of the tests matters. A nonzero rate is checked for bit 1 (MT) before
                // bit 2 (XTrans), and both before the rate bands. So a matchtype of 3 counts as
                // MT, and a rate of 100 with bit 1 set never reaches Rate_100.
                rate = Rates.MachineTrans;
            }
            else if ((matchtype & 2) > 0)                           // XTrans
            {
                rate = Rates.XTrans;
            }
            else if (matchrate >= 50 && matchrate < 75)             // 50-74
            {
                rate = Rates.Rate_50_74;
            }
            else if (matchrate >= 75 && matchrate < 85)             // 75-84
            {
                rate = Rates.Rate_75_84;
            }
            else if (matchrate >= 85 && matchrate < 95)             // 85-94
            {
                // Bands use whole-number bounds: 94 lands here and 95 in the next band, while 101
                // and anything above go to Rate_101.
                rate = Rates.Rate_85_94;
            }
            else if (matchrate >= 95 && matchrate < 100)            // 95-99
            {
                rate = Rates.Rate_95_99;
            }
            else if (matchrate >= 100 && matchrate < 101)           // 100
            {
                rate = Rates.Rate_100;
            }
            else if (matchrate >= 101)                              // 101
            {
                rate = Rates.Rate_101;
            }

            // Process the input
            this.results[(int)rate].Segments++;
            // Words, edits and distances add up only in the chosen row; Total combines the rows
            // later.
            this.results[(int)rate].Words += wordcount;
            this.results[(int)rate].EditedSegments += (edited) ? 1 : 0;
            this.results[(int)rate].AbsolueEditDistance += editdistance;
            this.results[(int)rate].NormalizedEditDistance += normalizededitdistance;

            // Every segment is recorded here whatever its category, so the averages cover the
            // whole file.
            norm_editdist_list.Add(normalizededitdistance);
            matchrate_list.Add(matchrate);
        }

        /// <summary>     
        /// Writes this result to an XML element. The Total row and every categorized row are added
        /// to the Results element
        /// </summary>
        public XElement WriteToXml()
        {
            //create File element and attributes for id and name
            var xfile = new XElement("File",
                new XElement("Stat",
                    new XElement("AvgMatchRate", this.AverageMatchRate),
                    new XElement("AvgEditDistance", this.AverageEditDistance)
                ),
                new XElement("Results",
                TotalXml,
                this.results[(int)Rates.XTrans].WriteToXml(),
                this.results[(int)Rates.Rate_101].WriteToXml(),
                this.results[(int)Rates.Rate_100].WriteToXml(),
                this.results[(int)Rates.Rate_95_99].WriteToXml(),
                this.results[(int)Rates.Rate_85_94].WriteToXml(),
                this.results[(int)Rates.Rate_75_84].WriteToXml(),
                this.results[(int)Rates.Rate_50_74].WriteToXml(),
                this.results[(int)Rates.MachineTrans].WriteToXml(),
                this.results[(int)Rates.NoInsert].WriteToXml()
                ));
            // The rows above are written with the total first and XTrans ahead of the rate bands,
            // an order that differs from the Rates order. No Name attribute is written when
            // FileName is null.
            xfile.SetAttributeValue("Name", this.FileName);
            return xfile;
        }
    }
}
