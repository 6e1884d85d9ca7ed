/*
 * Holds one language's edit distance results as a list of per-document results, plus summary
 * values for the whole set. The constructor that takes project results keeps only the document
 * list and leaves every summary value at its default. The constructor that takes diff results
 * keeps one document and also copies the distance figures and the six word-band subtotals. Add
 * merges another report's documents into this one by file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// Stores a set of EditDistanceFileResults, and the summary sums that are
	/// computed from these.
	/// 
	/// Serialized for caching purposes.
	/// </summary>
	[Serializable]
	public class EditDistanceReport
	{
		/// <summary>The inserted match kind that a row's matchType byte holds (0x1 machine translation, 0x2 X-translate, as EditDistanceFileResults.AddResultValue reads it).</summary>
		public enum MatchType { Regular = 0, MT = 1, XTrans = 2 }

		private readonly string language;

		private readonly List<IEditDistanceFileResults> byDocument;

		/// <summary>
		/// Only the diff-results constructor and the full-value constructor set these summaries;
		/// they stay 0 otherwise.
		/// </summary>
		private int diffEditDistance;
		private double normalizedDiffEditDistance;
		private double avgFuzzyDist;

		private int comparedSegments;
		/// <summary>
		/// Band subtotals are kept as strings; they stay null unless the diff-results or full-value
		/// constructor sets them.
		/// </summary>
		private string totalNrOfWords100;
		private string totalNrOfWords99_95;
		private string totalNrOfWords94_85;
		private string totalNrOfWords84_75;
		private string totalNrOfWords74_50;
		private string totalNrOWordsNoMatch;

		#region Public properties
		public string Language
		{
			get { return this.language; }
		}

		public List<IEditDistanceFileResults> ByDocument
		{
			get { return this.byDocument; }
		}

		/// <summary>
		/// Counts list entries, so documents merged into an existing entry by Add do not raise it.
		/// </summary>
		public int DocumentCount
		{
			get { return this.byDocument.Count; }
		}

		public int DiffEditDistance
		{
			get { return this.diffEditDistance; }
		}

		public double NormalizedDiffEditDistance
		{
			get { return this.normalizedDiffEditDistance; }
		}

		public double AvgFuzzyDist
		{
			get { return this.avgFuzzyDist; }
		}

		public int ComparedSegments
		{
			get { return this.comparedSegments; }
		}

		public string TotalNrOfWords100
		{
			get { return this.totalNrOfWords100; }
		}

		public string TotalNrOfWords99_95
		{
			get { return this.totalNrOfWords99_95; }
		}

		public string TotalNrOfWords94_85
		{
			get { return this.totalNrOfWords94_85; }
		}

		public string TotalNrOfWords84_75
		{
			get { return this.totalNrOfWords84_75; }
		}

		public string TotalNrOfWords74_50
		{
			get { return this.totalNrOfWords74_50; }
		}

		public string TotalNrOWordsNoMatch
		{
			get { return this.totalNrOWordsNoMatch; }
		}
		#endregion

		/// <summary>
		/// A distMeasurement of 2 takes the FuzzyStats values; any other value takes Stats. Either
		/// way the result is a new list, built from the dictionary's values.
		/// </summary>
		public EditDistanceReport(EditDistanceProjectResults report, string langCode, short distMeasurement)
		{
			this.language = langCode;

			if (distMeasurement == 2)
			{
				this.byDocument = report.FuzzyStats.Values.Cast<IEditDistanceFileResults>().ToList();
			}
			else
			{
				this.byDocument = report.Stats.Values.Cast<IEditDistanceFileResults>().ToList();
			}
		}

		public EditDistanceReport(EditDistanceDiffResults report, string langCode)
		{
			this.language = langCode;
			// This is the same choice as the project constructor, read from the diff settings: 2
			// keeps FuzzyFile1, any other value keeps LFileForExport.
			if(report.Settings.DistMeasurement == 2)
			{
				this.byDocument = new List<IEditDistanceFileResults>();
				this.byDocument.Add(report.FuzzyFile1);
			}
			else
			{
				this.byDocument = new List<IEditDistanceFileResults>();
				this.byDocument.Add(report.LFileForExport);
			}

			this.diffEditDistance = report.EditDistance;
			this.normalizedDiffEditDistance = report.NormalizedEditDistance;
			this.avgFuzzyDist = report.AvgFuzzyEditDist;

			this.comparedSegments = report.ComparedSegments;
			// Subtotal indices 0 to 5 fill the six bands in order: 100, 99–95, 94–85, 84–75,
			// 74–50, then no match.
			this.totalNrOfWords100 = report.GetWordSubtotal(0).ToString();
			this.totalNrOfWords99_95 = report.GetWordSubtotal(1).ToString();
			this.totalNrOfWords94_85 = report.GetWordSubtotal(2).ToString();
			this.totalNrOfWords84_75 = report.GetWordSubtotal(3).ToString();
			this.totalNrOfWords74_50 = report.GetWordSubtotal(4).ToString();
			this.totalNrOWordsNoMatch = report.GetWordSubtotal(5).ToString();
		}

		public EditDistanceReport()
		{
			this.byDocument = new List<IEditDistanceFileResults>();
		}

		/// <summary>
		/// The byDoc list is stored as given, so a later Add on this report also changes the
		/// caller's list.
		/// </summary>
		public EditDistanceReport(string lang, double avgFuzzy, int diff, double normalized, int compSegments, string words100, string words99_95, string words94_85, string words84_75, string words74_50, string wordsNoMatch, List<IEditDistanceFileResults> byDoc)
		{
			this.language = lang;
			this.avgFuzzyDist = avgFuzzy;
			this.diffEditDistance = diff;
			this.normalizedDiffEditDistance = normalized;
			this.comparedSegments = compSegments;
			this.totalNrOfWords100 = words100;
			this.totalNrOfWords99_95 = words99_95;
			this.totalNrOfWords94_85 = words94_85;
			this.totalNrOfWords84_75 = words84_75;
			this.totalNrOfWords74_50 = words74_50;
			this.totalNrOWordsNoMatch = wordsNoMatch;
			this.byDocument = byDoc;
		}

		/// <summary>
		/// For each document in other, this does a linear search of its own list by exact FileName.
		/// On the first match it merges into that entry; on no match it appends a clone, so the two
		/// reports share no entry. Example: own A,B plus other B,C gives A, B (merged), C. Summary
		/// fields are left unchanged.
		/// </summary>
		public void Add(EditDistanceReport other)
		{
			foreach (IEditDistanceFileResults pItem in other.ByDocument)
			{
				bool isNewFile = true;
				foreach (IEditDistanceFileResults ownFileResults in this.ByDocument)
				{
					if (ownFileResults.FileName == pItem.FileName)
					{
						ownFileResults.Add(pItem);
						isNewFile = false;
						break;
					}
				}
				if (isNewFile)
				{
					this.ByDocument.Add(pItem.Clone());
				}
			}
		}
	}
}
