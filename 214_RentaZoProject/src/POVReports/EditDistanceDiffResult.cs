/*
 * Collects edit-distance and fuzzy-match statistics and turns them into XML reports, either for a
 * diff between two versions of one document or for a whole project. EditDistanceDiffResults is
 * filled segment by segment through its AddStat and AddFuzzyStat overloads. It keeps per-version
 * counters, fuzzy-score buckets and a single-file export record that SetTotal rewrites on every
 * call. EditDistanceFileResults sorts segments into match-rate buckets and can be merged with
 * other instances through Add. EditDistanceProjectResults keys such per-file results by document
 * Guid, records which documents belong to each language, and writes the XML grouped by language.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Runtime.Serialization;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Languages;
namespace RentaZo.Project.POVReports {
	/// <summary>
	/// Holds the statistics of one two-version diff. The constructor must run first because it
	/// creates the per-version records, the export record and six zeroed slots in every bucket
	/// list; the AddStat and AddFuzzyStat overloads then accumulate into them, and WriteToXml
	/// serialises the result.
	/// </summary>
	[JobResultType]
	public class EditDistanceDiffResults {
		/// <summary>
		/// Bucket indexes shared by countsForRates and the per-bucket total lists, so the numeric
		/// values must stay 0 to 5 in this order.
		/// </summary>
		private enum Rates {
			Rate_100 = 0,
			Rate_95_99 = 1,
			Rate_85_94 = 2,
			Rate_75_84 = 3,
			Rate_50_74 = 4,
			NoMatch = 5
		}
		public int EditDistance { get; set; }
		public double NormalizedEditDistance { get; set; }
		public int ModifiedTranslationCount { get; set; }
		public int ComparedSegments { get; set; }
		public int NrOfTargetWordsInLaterVersion { get; set; }
		public EditDistanceStatisticsDisplaySettings Settings { get; set; }
		public EditDistanceDiffFileResults File1 { get; set; }
		public EditDistanceDiffFileResults File2 { get; set; }
		public EditDistanceFileResults LFileForExport { get; set; }
		public FuzzyEditDistanceFileResults FuzzyFile1 { get; set; }
		public FuzzyEditDistanceFileResults FuzzyFile2 { get; set; }

		/// <summary>
		/// Word-weighted mean of the fuzzy scores, rounded to two decimals away from zero. For
		/// example, 10 words at score 100 and 30 words at score 80 give (1000 + 2400) / 40 = 85. It
		/// returns 0 when no score has been recorded or when the recorded word counts sum to 0.
		/// </summary>
		public double AvgFuzzyEditDist {
			get {
				if (fuzzyOccurences.Count > 0) {
					double weightedRateTotals = 0;
					int total = 0;
					foreach (KeyValuePair<uint, int> item in fuzzyOccurences) {
						weightedRateTotals += (uint)item.Key * item.Value;
						total += item.Value;
					}
					if (total > 0) {
						return Math.Round(weightedRateTotals / total, 2, MidpointRounding.AwayFromZero);
					} else {
						return 0;
					}
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Maps each of the two diff items to its version record so that AddStat can find the
		/// counters of either side; the constructor adds exactly these two entries.
		/// </summary>
		public Dictionary<EditDistanceDocumentDiffItem, EditDistanceDiffFileResults> Files { get; set; }
		List<int> countsForRates = new List<int>();
		/// <summary>
		/// Maps each raw fuzzy score to the number of words seen at that score; AvgFuzzyEditDist
		/// reads it as the weights of its mean.
		/// </summary>
		Dictionary<uint, int> fuzzyOccurences = new Dictionary<uint, int>();
		List<long> characterTotals = new List<long>();
		List<long> asianCharacterTotals = new List<long>();
		List<int> tagTotals = new List<int>();
		long[] wordTotals = new long[6];
		List<long> segmentTotals = new List<long>();

		/// <summary>
		/// Fills both version records and the export record from the two items. A version label is
		/// the localised current-version text when the major or minor number is -1, and
		/// "major.minor" otherwise, so 2 and 3 give "2.3". Because Files uses Dictionary.Add, two
		/// items that compare as equal make the constructor throw ArgumentException.
		/// </summary>
		public EditDistanceDiffResults(EditDistanceDocumentDiffItem doc1, EditDistanceDocumentDiffItem doc2) {
			File1 = new EditDistanceDiffFileResults() {
				DocumentGuid = doc1.DocumentGuid,
				FileName = doc1.DocumentName,
				Major = doc1.MajorVersion,
				Minor = doc1.MinorVersion,
				Origin = String.Format("{0} by {1}", doc1.VersionCreateReason, doc1.VersionCreatorUser),
				Comment = doc1.VersionComment,
				UserName = doc1.VersionCreatorUser
			};
			File2 = new EditDistanceDiffFileResults() {
				DocumentGuid = doc2.DocumentGuid,
				FileName = doc2.DocumentName,
				Major = doc2.MajorVersion,
				Minor = doc2.MinorVersion,
				Origin = String.Format("{0} by {1}", doc2.VersionCreateReason, doc2.VersionCreatorUser),
				Comment = doc2.VersionComment,
				UserName = doc2.VersionCreatorUser
			};
			Settings = new EditDistanceStatisticsDisplaySettings() {
				DiffMode = true,
				FileMode = false,
				ProjectMode = false,
				ShowFileDetails = false,
				ShowFileSummary = false
			};
			LFileForExport = new EditDistanceFileResults() {
				DocumentGuid = doc1.DocumentGuid,
				DocumentFilePath = doc1.GetPath(),
				FileName = doc1.DocumentName,
				Language = Language.GetLongName(doc1.GetTargetLanguage),
				Version1 = (doc1.MajorVersion == -1 || doc1.MinorVersion == -1) ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : doc1.MajorVersion.ToString() + "." + doc1.MinorVersion.ToString(),
				Version2 = (doc2.MajorVersion == -1 || doc2.MinorVersion == -1) ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : doc2.MajorVersion.ToString() + "." + doc2.MinorVersion.ToString(),
				UserName1 = doc1.VersionCreatorUser,
				UserName2 = doc2.VersionCreatorUser
			};
			Files = new Dictionary<EditDistanceDocumentDiffItem, EditDistanceDiffFileResults>();
			Files.Add(doc1, File1);
			Files.Add(doc2, File2);
			FuzzyFile1 = new FuzzyEditDistanceFileResults() {
				DocumentGuid = doc1.DocumentGuid,
				DocumentFilePath = doc1.GetPath(),
				UserName1 = doc1.VersionCreatorUser,
				UserName2 = doc2.VersionCreatorUser,
				Version1 = (doc1.MajorVersion == -1 || doc1.MinorVersion == -1) ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : doc1.MajorVersion.ToString() + "." + doc1.MinorVersion.ToString(),
				Version2 = (doc2.MajorVersion == -1 || doc2.MinorVersion == -1) ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentVersion") : doc2.MajorVersion.ToString() + "." + doc2.MinorVersion.ToString(),
				Language = Language.GetLongName(doc1.GetTargetLanguage)
			};
			// Six slots, one per Rates value, so that AddFuzzyStat can index by bucket without a
			// bounds check.
			for (int i = 0; i < 6; i++) {
				countsForRates.Add(0);
			}
			for (int i = 0; i < 6; i++) {
				characterTotals.Add(0);
				asianCharacterTotals.Add(0);
				tagTotals.Add(0);
				segmentTotals.Add(0);
				wordTotals[i] = 0;
			}
		}

		/// <summary>
		/// Counts one segment of the given version and adds its target words, and adds one edited
		/// segment when edited is true. It then overwrites the export total with that version's
		/// running counts and with the edit-distance sums that the other AddStat overload has
		/// accumulated so far. An item that is not a key of Files throws KeyNotFoundException.
		/// </summary>
		public void AddStat(EditDistanceDocumentDiffItem doc, int targetWords, bool edited) {
			Files[doc].Segments++;
			Files[doc].Words += targetWords;
			Files[doc].EditedSegments += (edited ? 1 : 0);
			LFileForExport.SetTotal(Files[doc].Segments, Files[doc].Words, Files[doc].EditedSegments, EditDistance, NormalizedEditDistance);
		}

		/// <summary>
		/// Records one segment's fuzzy score in FuzzyFile1, in the word count of its bucket and in
		/// fuzzyOccurences, and adds its characters, Asian characters, tags, words and one segment
		/// to the parallel totals of that bucket. For example, score 90 with 12 words goes to
		/// bucket 2 (Rate_85_94), so countsForRates[2] and fuzzyOccurences[90] each grow by 12.
		/// </summary>
		public void AddFuzzyStat(uint currFuzzyScore, int nrOfAsianChars, int nrOfChars, int nrOfTags, int nrOfWords) {
			FuzzyFile1.AddStatistics(nrOfWords, currFuzzyScore, 0, null, nrOfChars, nrOfAsianChars, nrOfTags);
			int countIndex = -1;
			if (currFuzzyScore == 100) {
				countIndex = (int)Rates.Rate_100;
			} else if (currFuzzyScore < 100 && currFuzzyScore >= 95) {
				countIndex = (int)Rates.Rate_95_99;
			} else if (currFuzzyScore < 95 && currFuzzyScore >= 85) {
				countIndex = (int)Rates.Rate_85_94;
			} else if (currFuzzyScore < 85 && currFuzzyScore >= 75) {
				countIndex = (int)Rates.Rate_75_84;
			} else if (currFuzzyScore < 75 && currFuzzyScore >= 50) {
				countIndex = (int)Rates.Rate_50_74;
			} else {
				countIndex = (int)Rates.NoMatch;
			}
			if (countIndex > -1) {
				countsForRates[countIndex] += nrOfWords;
			}
			// The first occurrence of a score creates its entry, and later ones add to it.
			if (!fuzzyOccurences.ContainsKey(currFuzzyScore)) {
				fuzzyOccurences.Add(currFuzzyScore, nrOfWords);
			} else {
				fuzzyOccurences[currFuzzyScore] += nrOfWords;
			}
			asianCharacterTotals[countIndex] += nrOfAsianChars;
			characterTotals[countIndex] += nrOfChars;
			tagTotals[countIndex] += nrOfTags;
			segmentTotals[countIndex]++;
			wordTotals[countIndex] += nrOfWords;
		}

		/// <summary>
		/// The five subtotal getters accept indexes 0 to 5, matching Rates, and throw
		/// IndexOutOfRangeException for anything else instead of returning 0.
		/// </summary>
		public long GetSegmentSubtotal(int idx) {
			if (idx >= 0 && idx < segmentTotals.Count) {
				return segmentTotals[idx];
			} else {
				throw new IndexOutOfRangeException();
			}
		}

		public long GetWordSubtotal(int idx) {
			if (idx >= 0 && idx < wordTotals.Length) {
				return wordTotals[idx];
			} else {
				throw new IndexOutOfRangeException();
			}
		}

		public long GetCharacterSubtotal(int idx) {
			if (idx >= 0 && idx < characterTotals.Count) {
				return characterTotals[idx];
			} else {
				throw new IndexOutOfRangeException();
			}
		}

		public long GetAsianCharacterSubtotal(int idx) {
			if (idx >= 0 && idx < asianCharacterTotals.Count) {
				return asianCharacterTotals[idx];
			} else {
				throw new IndexOutOfRangeException();
			}
		}

		public long GetTagSubtotal(int idx) {
			if (idx >= 0 && idx < tagTotals.Count) {
				return tagTotals[idx];
			} else {
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Counts calls to the overload below; it is the divisor that turns the summed normalised
		/// distance into a mean.
		/// </summary>
		int count = 0;
		/// <summary>
		/// Adds one segment's absolute and normalised edit distance, and one modified translation
		/// when the flag is set. It then rewrites the export total, keeping the segments and words
		/// already stored there and passing the running mean of the normalised distance. For
		/// example, 0.2 followed by 0.4 gives a sum of 0.6 and a count of 2, so the mean passed on
		/// is 0.3.
		/// </summary>
		public void AddStat(int editDistance, double normalizedEditDistance, bool modifiedTranslation) {
			EditDistance += editDistance;
			NormalizedEditDistance += normalizedEditDistance;
			ModifiedTranslationCount += (modifiedTranslation ? 1 : 0);
			count++;
			LFileForExport.SetTotal(LFileForExport.Total.Segments, LFileForExport.Total.Words, ModifiedTranslationCount, EditDistance, NormalizedEditDistance / count);
		}

		/// <summary>
		/// Returns a new list, so callers cannot change countsForRates through it.
		/// </summary>
		public List<int> GetTotalRates() {
			List<int> totalRates = new List<int>();
			for (int i = 0; i < 6; i++) {
				totalRates.Add(countsForRates[i]);
			}
			return totalRates;
		}

		/// <summary>
		/// Builds EditDistanceReport, which holds the settings followed by diffs, one Diff and the
		/// two version records tagged with id 0 and 1. After them come the summed edit distance,
		/// the mean normalised distance, the counters, the weighted fuzzy average and one
		/// MatchRates child per bucket in Rates order.
		/// </summary>
		public XDocument WriteToXml() {
			XDocument doc = new XDocument();
			XElement editDistanceReport = new XElement("EditDistanceReport");
			XElement diffs = new XElement("diffs");
			XElement diff = new XElement("Diff");

			editDistanceReport.Add(Settings.WriteToXml());

			XElement file1 = File1.WriteToXml();
			XElement file2 = File2.WriteToXml();

			file1.SetAttributeValue("id", 0);
			file2.SetAttributeValue("id", 1);
			diff.Add(file1);
			diff.Add(file2);

			diff.Add(new XElement("EditDistance", EditDistance));
			// NormalizedEditDistance holds a sum, so it is divided by the number of calls here,
			// and 0 is written when nothing was added.
			diff.Add(new XElement("NormalizedEditDistance", ((count == 0) ? 0 : NormalizedEditDistance / count)));
			diff.Add(new XElement("ModifiedTranslationCount", ModifiedTranslationCount));
			diff.Add(new XElement("ComparedSegments", ComparedSegments));
			diff.Add(new XElement("NrOfTargetWordsInLaterVersion", NrOfTargetWordsInLaterVersion));
			diff.Add(new XElement("AvgFuzzyDistance", AvgFuzzyEditDist));
			XElement matchRates = new XElement("MatchRates");
			List<int> totalRateList = new List<int>();
			int rateCount = 6;
			for (int i = 0; i < rateCount; ++i) {
				totalRateList.Add(i);
			}

			foreach (int counter in totalRateList) {
				switch ((Rates)counter) {
					case Rates.Rate_100:
						matchRates.Add(new XElement("Rate100", countsForRates[counter]));
						break;
					case Rates.Rate_95_99:
						matchRates.Add(new XElement("Rate_95_99", countsForRates[counter]));
						break;
					case Rates.Rate_85_94:
						matchRates.Add(new XElement("Rate_85_94", countsForRates[counter]));
						break;
					case Rates.Rate_75_84:
						matchRates.Add(new XElement("Rate_75_84", countsForRates[counter]));
						break;
					case Rates.Rate_50_74:
						matchRates.Add(new XElement("Rate_50_74", countsForRates[counter]));
						break;
					case Rates.NoMatch:
						matchRates.Add(new XElement("NoMatch", countsForRates[counter]));
						break;
					default:
						break;
				}
			}
			diff.Add(matchRates);

			diffs.Add(diff);
			editDistanceReport.Add(diffs);
			doc.Add(editDistanceReport);

			return doc;
		}
	}
	/// <summary>
	/// Per-file edit-distance results split into nine match-rate buckets, plus flat per-segment
	/// lists for the averages. A total set through SetTotal takes priority over the sum of the
	/// buckets.
	/// </summary>
	[Serializable]
	public class EditDistanceFileResults : IEditDistanceFileResults {
		/// <summary>
		/// Indexes into Results; the constructor builds the nine entries in exactly this order, so
		/// adding or reordering values requires the same change there.
		/// </summary>
		public enum Rates {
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
		/// One entry per segment added through AddResultValue, used for an unweighted per-segment
		/// average rather than a word-weighted one.
		/// </summary>
		List<int> matchRateList;
		public List<int> MatchRateList {
			get { return matchRateList; }
		}
		List<double> normEditDistList;
		public List<double> NormEditDistList {
			get { return normEditDistList; }
		}
		#region IEditDistanceFileResults Members

		public Guid DocumentGuid { get; set; }
		public string Language { get; set; }
		public string FileName { get; set; }
		public string DocumentFilePath { get; set; }
		public string UserName1 { get; set; }
		public string UserName2 { get; set; }
		public string Version1 { get; set; }
		public string Version2 { get; set; }

		/// <summary>
		/// OptionalField lets serialised data that lacks these values still deserialise, leaving
		/// them null.
		/// </summary>
		[field: OptionalField]
		public EditDistanceDiffFileResults FirstVersion {
			get;
			set;
		}

		[field: OptionalField]
		public EditDistanceDiffFileResults SecondVersion {
			get;
			set;
		}

		/// <summary>
		/// Plain mean over segments, rounded to two decimals away from zero; for example, 95 and
		/// 100 give 97.5. With no segments it returns 0.
		/// </summary>
		public double AverageMatchRate {
			get {
				if (matchRateList.Count > 0) {
					return Math.Round(matchRateList.Average(), 2, MidpointRounding.AwayFromZero);
				} else {
					return 0;
				}
			}
		}

		public double AverageEditDistance {
			get {
				if (normEditDistList.Count > 0) {
					return Math.Round(normEditDistList.Average(), 2, MidpointRounding.AwayFromZero);
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// A preset total that replaces the bucket sum once SetTotal or Add has created it.
		/// </summary>
		EditDistanceResult totalForPOVReports;
		/// <summary>
		/// Builds a new object on every read, so changing the returned value does not change the
		/// stored results. It copies the preset total if one exists and otherwise sums all nine
		/// buckets.
		/// </summary>
		public EditDistanceResult Total {
			get {
				EditDistanceResult total = new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Total") };
				if (totalForPOVReports != null) {
					total.Segments = totalForPOVReports.Segments;
					total.Words = totalForPOVReports.Words;
					total.EditedSegments = totalForPOVReports.EditedSegments;
					total.AbsoluteEditDistance = totalForPOVReports.AbsoluteEditDistance;
					total.NormalizedEditDistance = totalForPOVReports.NormalizedEditDistance;
				} else {
					foreach (EditDistanceResult item in Results) {
						total.Segments += item.Segments;
						total.Words += item.Words;
						total.EditedSegments += item.EditedSegments;
						total.AbsoluteEditDistance += item.AbsoluteEditDistance;
						total.NormalizedEditDistance += item.NormalizedEditDistance;
					}
				}
				return total;
			}
		}

		/// <summary>
		/// Without a preset total this writes the computed Total, named with the localised total
		/// text. With one, it writes the stored object, whose name is the file name when SetTotal
		/// created it. In both cases the element is marked isTotal.
		/// </summary>
		public XElement TotalXml {
			get {
				XElement result = (totalForPOVReports == null) ? Total.WriteToXml() : totalForPOVReports.WriteToXml();
				result.SetAttributeValue("isTotal", true);
				return result;
			}
		}

		#endregion

		public List<EditDistanceResult> Results;

		public EditDistanceFileResults() {
			Results = new List<EditDistanceResult> {
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_101") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_100") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_95_99") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_85_94") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_75_44") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Percent_50_74") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.MachineTranslated") },
			    new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.XTranslated") },
				new EditDistanceResult() { Name = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.NoInsertedMatch") }
			  };
			normEditDistList = new List<double>();
			matchRateList = new List<int>();
		}

		/// <summary>
		/// Chooses a bucket, then adds the segment, its words, the edit flag and both distances to
		/// that bucket and appends to the flat lists. Bit 0x1 of matchType takes precedence over
		/// bit 0x2, and both take precedence over matchRate, so matchType 3 with rate 100 counts as
		/// MachineTrans. Rates of 101 and above go to Rate_101, while 0, negative rates and rates
		/// from 1 to 49 stay in NoInsert.
		/// </summary>
		public void AddResultValue(bool edited, int editDistance, double normalizedEditDistance, int wordCount, int matchRate, byte matchType) {
			Rates effectiveRate = Rates.NoInsert;
			if ((matchType & 0x1) > 0) {
				effectiveRate = Rates.MachineTrans;
			} else if ((matchType & 0x2) > 0) {
				effectiveRate = Rates.XTrans;
			} else if (matchRate == 0) {
				effectiveRate = Rates.NoInsert;
			} else if (matchRate >= 50 && matchRate < 75) {
				effectiveRate = Rates.Rate_50_74;
			} else if (matchRate >= 75 && matchRate < 85) {
				effectiveRate = Rates.Rate_75_84;
			} else if (matchRate >= 85 && matchRate < 95) {
				effectiveRate = Rates.Rate_85_94;
			} else if (matchRate >= 95 && matchRate < 100) {
				effectiveRate = Rates.Rate_95_99;
			} else if (matchRate >= 100 && matchRate < 101) {
				effectiveRate = Rates.Rate_100;
			} else if (matchRate >= 101) {
				effectiveRate = Rates.Rate_101;
			}

			Results[(int)effectiveRate].Segments++;
			Results[(int)effectiveRate].Words += wordCount;
			Results[(int)effectiveRate].EditedSegments += edited ? 1 : 0;
			Results[(int)effectiveRate].AbsoluteEditDistance += editDistance;
			Results[(int)effectiveRate].NormalizedEditDistance += normalizedEditDistance;

			normEditDistList.Add(normalizedEditDistance);
			matchRateList.Add(matchRate);
		}

		/// <summary>
		/// The XML order is total, XTrans, then 101 down to 50, then machine-translated and
		/// no-insert, which differs from the enum order.
		/// </summary>
		public XElement WriteToXml() {
			XElement file = new XElement("File",
			  new XElement("Stat",
				new XElement("AvgMatchRate", AverageMatchRate),
				new XElement("AvgEditDistance", AverageEditDistance)
			  ),
			  new XElement("Results",
				TotalXml,
				Results[(int)Rates.XTrans].WriteToXml(),
				Results[(int)Rates.Rate_101].WriteToXml(),
				Results[(int)Rates.Rate_100].WriteToXml(),
				Results[(int)Rates.Rate_95_99].WriteToXml(),
				Results[(int)Rates.Rate_85_94].WriteToXml(),
				Results[(int)Rates.Rate_75_84].WriteToXml(),
				Results[(int)Rates.Rate_50_74].WriteToXml(),
				Results[(int)Rates.MachineTrans].WriteToXml(),
				Results[(int)Rates.NoInsert].WriteToXml()
			  )
			);
			file.SetAttributeValue("Language", Language);
			file.SetAttributeValue("Name", FileName);
			return file;
		}
		#region for CustomMinors
		/// <summary>
		/// Replaces any earlier preset total rather than adding to it; the name is set to the
		/// current FileName.
		/// </summary>
		public void SetTotal(int segments, int wordCount, int editedSegments, int editDist, double normEditDist) {
			totalForPOVReports = new EditDistanceResult { Name = FileName, Words = wordCount, Segments = segments, AbsoluteEditDistance = editDist, NormalizedEditDistance = normEditDist, EditedSegments = editedSegments };
		}
		#endregion for CustomMinors

		/// <summary>
		/// Starts a new instance with zeroed buckets and lists, sets its Guid and file name, and
		/// lets Add copy the counts, lists and version records into it.
		/// </summary>
		public IEditDistanceFileResults Clone() {
			EditDistanceFileResults copy = new EditDistanceFileResults {
				DocumentGuid = this.DocumentGuid,
				FileName = this.FileName
			};
			copy.Add(this);
			return copy;
		}

		/// <summary>
		/// Accepts only EditDistanceFileResults and throws ArgumentException for any other
		/// implementation. The preset total of other is added only when other has one, and this
		/// instance gains one if it lacked it. Buckets are summed index by index, which relies on
		/// both instances having the nine buckets from the constructor.
		/// </summary>
		public void Add(IEditDistanceFileResults other) {
			EditDistanceFileResults otherResult = other as EditDistanceFileResults;
			if (otherResult == null) {
				throw new ArgumentException("Invalid parameter type", "other");
			}

			if (otherResult.totalForPOVReports != null) {
				if (this.totalForPOVReports == null) {
					this.totalForPOVReports = new EditDistanceResult();
				}
				// otherResult.Total returns a copy of the other instance's preset total here,
				// because that total is known to be non-null.
				totalForPOVReports.Segments += otherResult.Total.Segments;
				totalForPOVReports.Words += otherResult.Total.Words;
				totalForPOVReports.EditedSegments += otherResult.Total.EditedSegments;
				totalForPOVReports.AbsoluteEditDistance += otherResult.Total.AbsoluteEditDistance;
				totalForPOVReports.NormalizedEditDistance += otherResult.Total.NormalizedEditDistance;
			}

			for (int i = 0; i < Results.Count; i++) {
				this.Results[i].Segments += otherResult.Results[i].Segments;
				this.Results[i].Words += otherResult.Results[i].Words;
				this.Results[i].EditedSegments += otherResult.Results[i].EditedSegments;
				this.Results[i].AbsoluteEditDistance += otherResult.Results[i].AbsoluteEditDistance;
				this.Results[i].NormalizedEditDistance += otherResult.Results[i].NormalizedEditDistance;
			}

			this.normEditDistList.AddRange(otherResult.normEditDistList);
			this.matchRateList.AddRange(otherResult.matchRateList);

			this.FirstVersion = EditDistanceDiffFileResults.Merge(this.FirstVersion, otherResult.FirstVersion);
			this.SecondVersion = EditDistanceDiffFileResults.Merge(this.SecondVersion, otherResult.SecondVersion);
		}
	}

	#region POVReports2019.2

	/// <summary>
	/// Project-wide results keyed by document Guid, with DocumentsPerLanguages fixing which
	/// documents each language lists and in what order. Both AddStat and
	/// AddFuzzyStatForInsertedMatches create an entry on first sight of a Guid and accumulate into
	/// it afterwards, while the CustomMinors methods add entries with Dictionary.Add.
	/// </summary>
	[JobResultType]
	public class EditDistanceProjectResults {
		public Dictionary<Guid, EditDistanceFileResults> Stats {
			get;
			private set;
		}

		public EditDistanceStatisticsDisplaySettings Settings {
			get;
			private set;
		}
		public Dictionary<string, List<Guid>> DocumentsPerLanguages {
			get;
			private set;
		}
		public Dictionary<Guid, FuzzyEditDistanceFileResults> FuzzyStats {
			get;
			private set;
		}

		public EditDistanceProjectResults() {
			Stats = new Dictionary<Guid, EditDistanceFileResults>();
			Settings = new EditDistanceStatisticsDisplaySettings();
			DocumentsPerLanguages = new Dictionary<string, List<Guid>>();
			FuzzyStats = new Dictionary<Guid, FuzzyEditDistanceFileResults>();
		}

		/// <summary>
		/// Creates the file entry on the first call for a Guid; the name, language, labels and path
		/// passed in later calls for the same Guid are ignored. Every call adds one segment to that
		/// entry's buckets.
		/// </summary>
		public void AddStat(Guid docGuid, string docname, string lang, bool changed, int abs_ed, double norm_ed, int words, int match_rate, byte match_type, string targetLabel, string sourceLabel, string path) {
			if (!Stats.ContainsKey(docGuid)) {
				Stats.Add(docGuid, new EditDistanceFileResults() { DocumentGuid = docGuid, FileName = docname, Language = lang, UserName1 = "", UserName2 = "", Version1 = targetLabel, Version2 = sourceLabel, DocumentFilePath = path });
				// A document is listed under a language only once, even if it appears in
				// both Stats and FuzzyStats.
				updateDocumentsPerLanguages(docGuid, lang);
			}
			Stats[docGuid].AddResultValue(changed, abs_ed, norm_ed, words, match_rate, match_type);
		}

		/// <summary>
		/// Works like AddStat but for fuzzy statistics, keeping its own dictionary; the language
		/// list is shared with AddStat.
		/// </summary>
		public void AddFuzzyStatForInsertedMatches(Guid docGuid, string docname, string lang, int words, uint fuzzyScore, int origMatchrate, byte? fuzzyMatchType, string path, int charCount, int asianCharCount, int numberOfTags) {
			if (!FuzzyStats.ContainsKey(docGuid)) {
				FuzzyStats.Add(docGuid, new FuzzyEditDistanceFileResults() { DocumentGuid = docGuid, FileName = docname, Language = lang, DocumentFilePath = path, UserName1 = "", UserName2 = "" });
				updateDocumentsPerLanguages(docGuid, lang);
			}
			FuzzyStats[docGuid].AddStatistics(words, fuzzyScore, origMatchrate, fuzzyMatchType, charCount, asianCharCount, numberOfTags);
		}

		/// <summary>
		/// Adds one all-zero segment, which lands in the NoInsert bucket. A Guid that is already
		/// present makes Dictionary.Add throw ArgumentException, and this also holds for the other
		/// CustomMinors methods.
		/// </summary>
		public void AddLevenshteinStatForCustomMinorsWithNulls(Guid docGuid, string fileName) {
			Stats.Add(docGuid, new EditDistanceFileResults() { DocumentGuid = docGuid, FileName = fileName });
			Stats[docGuid].AddResultValue(false, 0, 0, 0, 0, 0);
		}

		public void AddFuzzyStatForCustomMinorsWithNulls(Guid docGuid, string fileName, string lang, string filePath) {
			FuzzyStats.Add(docGuid, new FuzzyEditDistanceFileResults() { FileName = fileName, DocumentGuid = docGuid, Version1 = "-", Version2 = "-", UserName1 = "", UserName2 = "", Language = lang, DocumentFilePath = filePath });
		}

		/// <summary>
		/// Links the diff's two version records and sets the preset total from the diff counters,
		/// so Total and TotalXml report these values and not the empty buckets.
		/// </summary>
		public void AddLevenshteinStatForCustomMinors(Guid docGuid, string path, string fileName, string lang, string user1, string user2, string v1, string v2, EditDistanceDiffResults rep) {
			Stats.Add(docGuid, new EditDistanceFileResults() {
				DocumentFilePath = path, DocumentGuid = docGuid, FileName = fileName, Language = lang, UserName1 = user1, UserName2 = user2, Version1 = v1, Version2 = v2, FirstVersion = rep.File1, SecondVersion = rep.File2
			});
			Stats[docGuid].SetTotal(rep.ComparedSegments, rep.NrOfTargetWordsInLaterVersion, rep.ModifiedTranslationCount, rep.EditDistance, rep.NormalizedEditDistance);
		}

		public void AddFuzzyStatForCustomMinors(Guid docGuid, string path, string fileName, string lang, string user1, string user2, string v1, string v2, EditDistanceDiffResults rep) {
			FuzzyStats.Add(docGuid, new FuzzyEditDistanceFileResults() {
				DocumentGuid = docGuid, DocumentFilePath = path, FileName = fileName, Language = lang, UserName1 = user1, UserName2 = user2, Version1 = v1, Version2 = v2, FirstVersion = rep.File1, SecondVersion = rep.File2
			});
			FuzzyStats[docGuid].UpdateStatisticsFromCustomMinorResult(rep);
		}

		/// <summary>
		/// Writes the settings, then one DocsWithTheSameLanguage group per language for Stats, then
		/// one FuzzyEditDistForDocsWithTheSameLanguage group per language for FuzzyStats. A
		/// document is written only if it is listed under a language in DocumentsPerLanguages, and
		/// a language group is still written when none of its documents has an entry.
		/// </summary>
		public XDocument WriteToXml() {
			XDocument doc = new XDocument();
			XElement editDistanceReport = new XElement("EditDistanceReport");
			XElement files = new XElement("files");

			editDistanceReport.Add(Settings.WriteToXml());

			if (Stats.Count > 0) {
				foreach (KeyValuePair<string, List<Guid>> language in DocumentsPerLanguages) {
					XElement eachLang = new XElement("DocsWithTheSameLanguage");
					XElement langName = new XElement("Language");
					langName.Add(language.Key);
					eachLang.Add(langName);
					foreach (Guid docid in language.Value) {
						if (Stats.ContainsKey(docid)) {
							eachLang.Add(Stats[docid].WriteToXml());
						}
					}
					files.Add(eachLang);
				}
			}
			if (FuzzyStats.Count > 0) {
				foreach (KeyValuePair<string, List<Guid>> language in DocumentsPerLanguages) {
					XElement eachLang = new XElement("FuzzyEditDistForDocsWithTheSameLanguage");
					XElement langName = new XElement("Language");
					langName.Add(language.Key);
					eachLang.Add(langName);
					foreach (Guid docid in language.Value) {
						if (FuzzyStats.ContainsKey(docid)) {
							eachLang.Add(FuzzyStats[docid].WriteToXML());
						}
					}
					files.Add(eachLang);
				}
			}
			editDistanceReport.Add(files);
			doc.Add(editDistanceReport);

			return doc;
		}

		/// <summary>
		/// Creates the list for a language on first use and adds a Guid only once, so a document
		/// reached from both AddStat and the fuzzy path appears a single time in its language.
		/// </summary>
		void updateDocumentsPerLanguages(Guid documentGuid, string lang) {
			if (!DocumentsPerLanguages.ContainsKey(lang)) {
				DocumentsPerLanguages.Add(lang, new List<Guid>());
			}
			if (!DocumentsPerLanguages[lang].Contains(documentGuid)) {
				DocumentsPerLanguages[lang].Add(documentGuid);
			}
		}
	}

	/// <summary>
	/// Report settings that are also handed to the base class. The constructor stores the
	/// measurement mode, the versions choice and the custom version pair in readonly fields, so
	/// they can only be set there.
	/// </summary>
	[Serializable]
	public class EditDistanceReportSettings : ReportSettings {
		public readonly short DistanceMeasurement;
		public readonly short Versions;
		public readonly bool IncludeLockedRows;
		/// <summary>
		/// OptionalField lets serialised settings without this field still deserialise, leaving it
		/// null.
		/// </summary>
		[OptionalField]
		public readonly CustomVersionsToCompare CustomVersionsToCompare;

		/// <summary>The values of DistanceMeasurement (in no first-commit file; EditDistanceReports compares with it).</summary>
		public static class EditDistanceMode
		{
			public const short Character = RentaZo.CoreStructures.Statistics.DistanceMeasurementModes.Levenshtein;
		}

		public EditDistanceReportSettings(
			double tagWeightChar,
			double tagWeightWord,
			bool includeSpacesInCharCount,
			short wordCountMode,
			short distMeasure,
			short vers,
			bool repetitionPreferenceOver100,
			CustomVersionsToCompare customVersionsToCompare,
			bool calculateForSlices = false,
			bool showResultsForEachFile = false)
			: base(tagWeightChar, tagWeightWord, includeSpacesInCharCount, wordCountMode, repetitionPreferenceOver100, distMeasure, vers, calculateForSlices, showResultsForEachFile) {
			DistanceMeasurement = distMeasure;
			Versions = vers;
			CustomVersionsToCompare = customVersionsToCompare;
		}
	}
	#endregion POVReports2019.2
}
