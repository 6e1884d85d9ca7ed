/*
 * Turns an LQA model into data that the user interface can show. LQADisplayInfo takes a snapshot
 * of the model's flags, names and category maps and forwards new entries back to the model. The
 * other three classes are grid rows for a category and subcategory pair. The first adds a comment,
 * the second adds penalty points as editable text, and the third adds up to twelve severity flags,
 * each shown as its own boolean column. DisplayName sets the column headers, and Browsable(false)
 * keeps the comment and raw list out of generated columns.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using System.ComponentModel;


namespace RentaZo.TranslationEnvironment.LQA
{
	public class LQADisplayInfo
	{
		private List<string> severityLevelNames;
		public List<string> SeverityLevelNames
		{
			get { return severityLevelNames; }
			set { severityLevelNames = value; }
		}
		public bool SeverityLevelsUsed;
		public bool UsePenaltyPoints;
		public bool RequiresReviewerCommenting;

		#region CategorySubcategoryMapping: For internal use
		private List<string> categoryNames;
		public List<string> CategoryNames
		{
			get { return categoryNames; }
			set { categoryNames = value; }
		}

		private Dictionary<string, List<string>> categorySubcategories;
		public Dictionary<string, List<string>> CategorySubcategories
		{
			get { return categorySubcategories; }
			set { categorySubcategories = value; }
		}

		private Dictionary<string, CatSubcatDescriptor> catSubcatInformation;
		public Dictionary<string, CatSubcatDescriptor> CatSubcatInformation
		{
			get { return catSubcatInformation; }
			set { catSubcatInformation = value; }
		}
		#endregion

		/// <summary>
		/// The live model: the lists below are copies taken at construction, while new entries go
		/// to this object.
		/// </summary>
		private LQAModel backgroundModel;

		public LQADisplayInfo(LQAModel bkModel)
		{
			this.backgroundModel = bkModel;
			severityLevelNames = new List<string>(bkModel.SeverityLevelNames);
			UsePenaltyPoints = bkModel.UsePenaltyPoints;
			SeverityLevelsUsed = bkModel.UseSeverityLevels;
			RequiresReviewerCommenting = bkModel.RequiresReviewerCommenting;
			// The dictionary copy is shallow. The subcategory lists inside it are the model's own
			// list objects, so changing one of them here also changes the model.
			categorySubcategories = new Dictionary<string, List<string>>(bkModel.CategorySubcategories);
			categoryNames = new List<string>(bkModel.CategoryNames);
			catSubcatInformation = new Dictionary<string, CatSubcatDescriptor>(bkModel.CatSubcatInformation);
		}

		/// <summary>
		/// Passes the arguments through unchanged, including the -1 defaults for severity and
		/// penalty. The copied names and maps in this object are not refreshed, so a new
		/// LQADisplayInfo is needed to see the added entry.
		/// </summary>
		public bool AddModelEnrty(string catName, string subcatName, string comment = "", int severityIdx = -1, int penaltyPoints = -1)
		{
			return backgroundModel.AddModelEnrty(catName, subcatName, comment, severityIdx, penaltyPoints);
		}
	}

	// LQADisplayInfo children will not be used as displayinfo, the LQAModel components are not bindable...
	// but maybe someday in the future we will raelize the data model of the LQA...
	public class LQAModelCategorysubCategoryDisplayInfo : IComparable<LQAModelCategorysubCategoryDisplayInfo>
	{
		private string category;
		[DisplayName("Category")]
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		private string subcategory;
		[DisplayName("Subcategory")]
		public string Subcategory
		{
			get { return subcategory; }
			set { subcategory = value; }
		}

		private string comment;
		[Browsable(false)]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public LQAModelCategorysubCategoryDisplayInfo() { }
		public LQAModelCategorysubCategoryDisplayInfo(string cat, string subcat, string comm)
		{
			category = cat;
			subcategory = subcat;
			comment = comm;
		}

		/// <summary>
		/// Orders rows by category and then by subcategory. String.Compare places a null category
		/// first, but a null subcategory is placed after any non-null one. For example, ("A","x")
		/// sorts before ("A",null), and (null,"x") sorts before ("A","x"). Passing a null other
		/// throws NullReferenceException.
		/// </summary>
		public int CompareTo(LQAModelCategorysubCategoryDisplayInfo other)
		{

			var result = String.Compare(Category, other.Category);

			if (result == 0)
			{
				if (subcategory == null && other.subcategory == null)
					return 0;

				if (subcategory != null && other.subcategory == null)
					return -1;

				if (subcategory == null && other.subcategory != null)
					return 1;

				// Both subcategories are non-null here, so the culture-sensitive string comparison
				// decides, e.g. "a" before "b" gives a negative result.
				return String.Compare(subcategory, other.subcategory);
			}

			return result;

		}
	}

	public class LQAModelCategorysubCategoryPenaltyPointsDisplayInfo
	{
		private string category;
		[DisplayName("Category")]
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		private string subcategory;
		[DisplayName("Subcategory")]
		public string Subcategory
		{
			get { return subcategory; }
			set { subcategory = value; }
		}

		/// <summary>
		/// Kept as an int but exposed as text so a grid can edit it. A new instance shows "0".
		/// </summary>
		private int penaltyPoint;
		[DisplayName("Penalty points")]
		public string PenaltyPoints
		{
			get { return penaltyPoint.ToString(); }
			// int.Parse throws FormatException for text such as "" or "3.5", and OverflowException
			// for values beyond the int range.
			set { penaltyPoint = int.Parse(value); }
		}

		private string comment;
		[Browsable(false)]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public LQAModelCategorysubCategoryPenaltyPointsDisplayInfo() { }
		public LQAModelCategorysubCategoryPenaltyPointsDisplayInfo(string cat, string subcat, int penPoints, string comment)
		{
			category = cat;
			subcategory = subcat;
			penaltyPoint = penPoints;
			this.comment = comment;
		}
	}

	public class LQAModelCategorySubCategorySeverityLevelsDisplayInfo
	{
		// Currently we support 12 different severities
		public static int MaximalNrOfSeverities = 12;

		private string category;
		private string subcategory;
		/// <summary>
		/// Holds the list passed in, not a copy, so toggling a column changes the caller's list. It
		/// is null after the parameterless constructor.
		/// </summary>
		private List<bool> useSeverityLevel;
		private string comment;

		[Browsable(false)]
		public List<bool> UsedSeverityLevels
		{
			get { return useSeverityLevel; }
			set { useSeverityLevel = value; }
		}
		[Browsable(false)]
		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string Subcategory
		{
			get { return subcategory; }
			set { subcategory = value; }
		}

		/// <summary>
		/// Each SeverityLevelNN property reads or writes one slot of the list. A list shorter than
		/// twelve throws on the higher slots: with five entries, SeverityLevel05 and above throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public bool SeverityLevel00
		{
			get { return useSeverityLevel[0]; }
			set { useSeverityLevel[0] = value; }
		}

		public bool SeverityLevel01
		{
			get { return useSeverityLevel[1]; }
			set { useSeverityLevel[1] = value; }
		}

		public bool SeverityLevel02
		{
			get { return useSeverityLevel[2]; }
			set { useSeverityLevel[2] = value; }
		}

		public bool SeverityLevel03
		{
			get { return useSeverityLevel[3]; }
			set { useSeverityLevel[3] = value; }
		}

		public bool SeverityLevel04
		{
			get { return useSeverityLevel[4]; }
			set { useSeverityLevel[4] = value; }
		}

		public bool SeverityLevel05
		{
			get { return useSeverityLevel[5]; }
			set { useSeverityLevel[5] = value; }
		}

		public bool SeverityLevel06
		{
			get { return useSeverityLevel[6]; }
			set { useSeverityLevel[6] = value; }
		}

		public bool SeverityLevel07
		{
			get { return useSeverityLevel[7]; }
			set { useSeverityLevel[7] = value; }
		}

		public bool SeverityLevel08
		{
			get { return useSeverityLevel[8]; }
			set { useSeverityLevel[8] = value; }
		}

		public bool SeverityLevel09
		{
			get { return useSeverityLevel[9]; }
			set { useSeverityLevel[9] = value; }
		}

		public bool SeverityLevel10
		{
			get { return useSeverityLevel[10]; }
			set { useSeverityLevel[10] = value; }
		}

		public bool SeverityLevel11
		{
			get { return useSeverityLevel[11]; }
			set { useSeverityLevel[11] = value; }
		}

		public LQAModelCategorySubCategorySeverityLevelsDisplayInfo() { }
		public LQAModelCategorySubCategorySeverityLevelsDisplayInfo(string cat, string subcat, List<bool> usedSeverities, string comment)
		{
			// More than twelve flags throw NotSupportedException. Fewer are accepted and stored as
			// they are. A null list throws NullReferenceException here.
			if (usedSeverities.Count > 12)
				throw new System.NotSupportedException("Currently we support 12 severity levels");
			
			category = cat;
			subcategory = subcat;
			useSeverityLevel = usedSeverities;
			this.comment = comment;
		}

	}
}
