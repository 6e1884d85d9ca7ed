/*
 * LQADisplayInfo copies an LQAModel's severity levels, flags, category names and
 * category/subcategory descriptors into its own lists and dictionaries for display. New entries
 * are not added to these copies: AddModelEnrty passes them straight to the model.
 */
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.LQA;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.LQA
{
	public class LQADisplayInfo
	{
		private List<string> severityLevelNames;

		public bool SeverityLevelsUsed;

		public bool UsePenaltyPoints;

		public bool RequiresReviewerCommenting;

		private List<string> categoryNames;

		private Dictionary<string, List<string>> categorySubcategories;

		private Dictionary<string, CatSubcatDescriptor> catSubcatInformation;

		/// <summary>
		/// Kept only so AddModelEnrty reaches the model itself. Nothing here refreshes the copied
		/// collections from it afterwards.
		/// </summary>
		private LQAModel backgroundModel;


		public List<string> SeverityLevelNames
		{
			get
			{
				return severityLevelNames;
			}
			set
			{
				severityLevelNames = value;
			}
		}

		public List<string> CategoryNames
		{
			get
			{
				return categoryNames;
			}
			set
			{
				categoryNames = value;
			}
		}

		public Dictionary<string, List<string>> CategorySubcategories
		{
			get
			{
				return categorySubcategories;
			}
			set
			{
				categorySubcategories = value;
			}
		}

		public Dictionary<string, CatSubcatDescriptor> CatSubcatInformation
		{
			get
			{
				return catSubcatInformation;
			}
			set
			{
				catSubcatInformation = value;
			}
		}

		public LQADisplayInfo(LQAModel bkModel)
		{
			backgroundModel = bkModel;
			// These are new collections, so adding or removing items here leaves the model's
			// collections unchanged. The dictionary copies are shallow, so each subcategory list
			// inside CategorySubcategories is still the same object the model holds.
			severityLevelNames = new List<string>(bkModel.SeverityLevelNames);
			UsePenaltyPoints = bkModel.UsePenaltyPoints;
			SeverityLevelsUsed = bkModel.UseSeverityLevels;
			RequiresReviewerCommenting = bkModel.RequiresReviewerCommenting;
			categorySubcategories = new Dictionary<string, List<string>>(bkModel.CategorySubcategories);
			categoryNames = new List<string>(bkModel.CategoryNames);
			catSubcatInformation = new Dictionary<string, CatSubcatDescriptor>(bkModel.CatSubcatInformation);
		}

		/// <summary>
		/// Passes every argument unchanged to the model, including the -1 defaults, and returns the
		/// model's result. The lists and dictionaries of this instance stay as they were.
		/// </summary>
		public bool AddModelEnrty(string catName, string subcatName, string comment = "", int severityIdx = -1, int penaltyPoints = -1)
		{
		    return this.backgroundModel.AddModelEnrty(catName, subcatName, comment, severityIdx, penaltyPoints);
		}
	}
}
