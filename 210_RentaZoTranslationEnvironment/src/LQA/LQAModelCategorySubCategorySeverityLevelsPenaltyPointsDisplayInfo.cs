using System;
using System.Collections.Generic;
using System.ComponentModel;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.LQA
{
	/// <summary>
	/// Grid row of the LQA model editor when both severity levels and penalty points are used:
	/// one category/subcategory pair with a penalty point for each severity level.
	/// PenaltyPointNN reads and writes position NN of SeveritiesAndPenalites (the editor's combo
	/// columns bind to these names); "---" stands for a level the row does not use (point -1),
	/// as in PenPointSevLevelDisplayInfo.Point. The parameterless constructor (a new grid row)
	/// leaves SeveritiesAndPenalites null; the editor fills it when the row is first edited.
	/// </summary>
	public class LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo
	{
		private const string unusedPoint = "---";

		private string category;
		private string subcategory;
		private List<SeverityWithPenalty> severitiesAndPenalties;
		private List<string> severityLevelNames;
		private string comment;

		[DisplayName("Category")]
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		[DisplayName("Subcategory")]
		public string Subcategory
		{
			get { return subcategory; }
			set { subcategory = value; }
		}

		[Browsable(false)]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// One entry per severity level, in column order. Stored, not copied.
		/// </summary>
		[Browsable(false)]
		public List<SeverityWithPenalty> SeveritiesAndPenalites
		{
			get { return severitiesAndPenalties; }
			set { severitiesAndPenalties = value; }
		}

		/// <summary>
		/// Names of the model's severity levels (the column headers).
		/// </summary>
		[Browsable(false)]
		public List<string> SeverityLevelNames
		{
			get { return severityLevelNames; }
		}

		public string PenaltyPoint00
		{
			get { return getPenaltyPoint(0); }
			set { setPenaltyPoint(0, value); }
		}

		public string PenaltyPoint01
		{
			get { return getPenaltyPoint(1); }
			set { setPenaltyPoint(1, value); }
		}

		public string PenaltyPoint02
		{
			get { return getPenaltyPoint(2); }
			set { setPenaltyPoint(2, value); }
		}

		public string PenaltyPoint03
		{
			get { return getPenaltyPoint(3); }
			set { setPenaltyPoint(3, value); }
		}

		public string PenaltyPoint04
		{
			get { return getPenaltyPoint(4); }
			set { setPenaltyPoint(4, value); }
		}

		public string PenaltyPoint05
		{
			get { return getPenaltyPoint(5); }
			set { setPenaltyPoint(5, value); }
		}

		public string PenaltyPoint06
		{
			get { return getPenaltyPoint(6); }
			set { setPenaltyPoint(6, value); }
		}

		public string PenaltyPoint07
		{
			get { return getPenaltyPoint(7); }
			set { setPenaltyPoint(7, value); }
		}

		public string PenaltyPoint08
		{
			get { return getPenaltyPoint(8); }
			set { setPenaltyPoint(8, value); }
		}

		public string PenaltyPoint09
		{
			get { return getPenaltyPoint(9); }
			set { setPenaltyPoint(9, value); }
		}

		public string PenaltyPoint10
		{
			get { return getPenaltyPoint(10); }
			set { setPenaltyPoint(10, value); }
		}

		public string PenaltyPoint11
		{
			get { return getPenaltyPoint(11); }
			set { setPenaltyPoint(11, value); }
		}

		public LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo() { }

		public LQAModelCategorySubCategorySeverityLevelsPenaltyPointsDisplayInfo(string cat, string subcat, List<SeverityWithPenalty> severitiesAndPenalties, List<string> severityLevelNames, string comment)
		{
			// Same limit as LQAModelCategorySubCategorySeverityLevelsDisplayInfo.
			if (severitiesAndPenalties != null && severitiesAndPenalties.Count > LQAModelCategorySubCategorySeverityLevelsDisplayInfo.MaximalNrOfSeverities)
				throw new NotSupportedException("Currently we support 12 severity levels");

			category = cat;
			subcategory = subcat;
			this.severitiesAndPenalties = severitiesAndPenalties;
			this.severityLevelNames = severityLevelNames;
			this.comment = comment;
		}

		private string getPenaltyPoint(int idx)
		{
			if (severitiesAndPenalties == null || idx >= severitiesAndPenalties.Count || severitiesAndPenalties[idx] == null || severitiesAndPenalties[idx].PenaltyPoint < 0)
				return unusedPoint;
			return severitiesAndPenalties[idx].PenaltyPoint.ToString();
		}

		/// <summary>
		/// "---" marks the level unused (-1); any other text must parse as an int, or int.Parse
		/// throws and the entry stays unchanged. Missing positions up to idx are added as unused.
		/// </summary>
		private void setPenaltyPoint(int idx, string value)
		{
			int point = (value == null || value == unusedPoint) ? -1 : int.Parse(value);
			if (severitiesAndPenalties == null)
				severitiesAndPenalties = new List<SeverityWithPenalty>();
			while (severitiesAndPenalties.Count <= idx)
				severitiesAndPenalties.Add(new SeverityWithPenalty(severitiesAndPenalties.Count, -1));
			if (severitiesAndPenalties[idx] == null)
				severitiesAndPenalties[idx] = new SeverityWithPenalty(idx, point);
			else
				severitiesAndPenalties[idx].PenaltyPoint = point;
		}
	}
}
