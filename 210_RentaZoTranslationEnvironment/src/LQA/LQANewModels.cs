/*
 * Plain holder classes that the LQA and QA settings screens bind to or sort. A QA warning is
 * identified by a provider number and an error code folded into one integer as provider*1000+code,
 * and the mapping item can split such an integer back into its two parts. Several of the items
 * implement IComparable so that lists of them can be ordered by name or by point value.
 * PenPointSevLevelDisplayInfo treats the text "---" as an unused entry and parses any other text
 * as an integer point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.LQA;

namespace RentaZo.TranslationEnvironment.LQA
{
	/// <summary>
	/// Display class for QA warnings
	/// </summary>
	public class QAWarningItemForDisplaying : IComparable<QAWarningItemForDisplaying>
	{
		#region private members
		private int providerID;
		private int errorCode;
		private string qaWarningName;
		#endregion

		public string QAWarningName
		{
			get
			{
				return qaWarningName;
			}
		}

		public int ID
		{
			get
			{
				// Example: provider 3 and error code 17 give 3017. Two different pairs give two
				// different IDs only while the error code stays between 0 and 999.
				return providerID * 1000 + errorCode;
			}
		}

		public int ProviderID
		{
			get
			{
				return providerID;
			}

		}

		public int ErrorCode
		{
			get
			{
				return errorCode;
			}
		}
			
		#region Constructors
		public QAWarningItemForDisplaying() { }

		public QAWarningItemForDisplaying(int qaProvID, int errCode, string name)
		{
			this.providerID = qaProvID;
			this.errorCode = errCode;
			this.qaWarningName = name;
		}
		#endregion

		/// <summary>
		/// Orders by display name alone with culture-sensitive string.Compare, so two warnings with
		/// the same name compare equal even if their IDs differ, and a null name sorts before any
		/// non-null one.
		/// </summary>
		public int CompareTo(QAWarningItemForDisplaying other)
		{
			return string.Compare(this.qaWarningName, other.qaWarningName);
		}
	}
	#region LQAModelDisplayItems
	/// <summary>
	/// DispayItem for LQA Categories.
	/// </summary>
	public class LQACategorySucategoryItemForDisplaying : IComparable<LQACategorySucategoryItemForDisplaying>
	{
		#region Private members

		private string categorySubcategory;

		#endregion

		public string CategorySubcategory { get { return categorySubcategory; } }

		#region Constructors
		public LQACategorySucategoryItemForDisplaying()
		{
		}

		public LQACategorySucategoryItemForDisplaying(string catSubcat)
		{
			categorySubcategory = catSubcat;
		}

		#endregion


		#region IComparable

		public int CompareTo(LQACategorySucategoryItemForDisplaying other)
		{
			return String.Compare(this.categorySubcategory, other.categorySubcategory);
		}

		#endregion
	}
	/// <summary>
	/// Displays a mapping between a QA warning and a LQA Category
	/// </summary>
	public class QALQAMappingItemForDisplay
	{
		#region Private members

		private int qaProviderId;
		private int qaErrorCode;
		private string qaName;
		private string lqaCatSubcatName;

		#endregion

		#region Properties

		public int QAID
		{
			get { return qaProviderId * 1000 + qaErrorCode; }
			// Inverse of the getter: 12345 splits into provider 12 and error code 345, so setting
			// QAID and then reading it returns the same value.
			set { qaProviderId = value / 1000; qaErrorCode = value % 1000; }
		}

		public string QAName
		{
			get { return qaName; }
			set { qaName = value; }
		}

		public string LQACatSubcatName
		{
			get { return lqaCatSubcatName; }
			set { lqaCatSubcatName = value; }
		}
		#endregion
		#region Constructors

		public QALQAMappingItemForDisplay()
		{
		}

		public QALQAMappingItemForDisplay(int qaprovId, int qaErrCode, string qaname, string lqacatsubcatName)
		{
			qaProviderId = qaprovId;
			qaErrorCode = qaErrCode;
			qaName = qaname;
			lqaCatSubcatName = lqacatsubcatName;
		}

		#endregion
	}

	/// <summary>
	/// Holds three indices fixed at construction, because all of its fields are readonly.
	/// </summary>
	public class CategorySubcategorySeverityIndecesTriple
	{
		public readonly int CategoryIdx;
		public readonly int SubcategoryIdx;
		public readonly int SeverityLevelsIdx;

		/// <summary>
		/// The subcategory and severity indices default to -1 when the caller passes only a
		/// category index.
		/// </summary>
		public CategorySubcategorySeverityIndecesTriple(int catIdx, int subcatIdx = -1, int sevLevIdx = -1)
		{
			this.CategoryIdx = catIdx;
			this.SubcategoryIdx = subcatIdx;
			this.SeverityLevelsIdx = sevLevIdx;
		}
	}
	#endregion

	#region ChooseLQAModelGUI


	/// <summary>
	/// Displaying for LQA error types
	/// </summary>
	public class LQAErrorTypeForDisplaying
	{
		#region private members
		private string catID;
		private string catText;
		#endregion

		#region properties
		public string CatId { get { return catID; } set { catID = value; } }
		public string CatText
		{
			get
			{ return catText; }
			set
			{
				catText = value;
			}
		}
		#endregion

		#region Constructors
		public LQAErrorTypeForDisplaying()
		{

		}

		public LQAErrorTypeForDisplaying(string newCatId, string newCatText)
		{
			catID = newCatId;
			// Only the exact, case-sensitive text "generic error" is swapped for its localized
			// resource string. Any other text is stored as given.
			if (newCatText == "generic error")
			{
				catText = RentaZoResourceManager.Instance.GetString("LQAModel.PassFail.LocalizedGenericErrorName");
			}
			else
			{
				this.catText = newCatText;
			}
		}
		#endregion
	}

	/// <summary>
	/// Displaying aspects of text units
	/// </summary>
	public class LQATextUnits
	{
		#region Private members

		private int textUnitID;
		private string textUnitName;
		#endregion

		#region Properties
		public int ID { get { return textUnitID; } set { textUnitID = value; } }
		public string TextUnitName
		{
			get
			{ return textUnitName; }
			set { textUnitName = value; }
		}
		#endregion

		#region Constructors
		public LQATextUnits()
		{
		}

		public LQATextUnits(int _id, string _name)
		{
			textUnitID = _id;
			textUnitName = _name;
		}
		#endregion
	}

	/// <summary>
	/// Display info for the criteria and error entries in the No Points GUI
	/// </summary>
	public class PFCritNopointDisplayInfo
	{
		#region Private members

		/// <summary>
		/// The counts are kept as strings, so these entries hold whatever text the caller supplies,
		/// without parsing it.
		/// </summary>
		private string numberOfErrors;
		private string errorTypeId;
		private string numberOfTextUnits;
		private int txtUnitId;

		#endregion

		public string NumberOfErrors
		{
			get
			{ return numberOfErrors; }
			set { numberOfErrors = value; }
		}

		public string ErrorTypeID { get { return errorTypeId; } set { errorTypeId = value; } }

		public string NumberOftextUnits
		{
			get
			{ return numberOfTextUnits; }
			set { numberOfTextUnits = value; }
		}

		public int TxtUnitID { get { return txtUnitId; } set { txtUnitId = value; } }

		#region Constructors
		public PFCritNopointDisplayInfo()
		{
		}

		public PFCritNopointDisplayInfo(string nrOfErrs, string errTypeId, string nrOfTxtUnits, int txtUId)
		{
			numberOfErrors = nrOfErrs;
			errorTypeId = errTypeId;
			numberOfTextUnits = nrOfTxtUnits;
			txtUnitId = txtUId;
		}
		#endregion
	}
	#endregion

	#region ChooseLQAModelWithPoints

	/// <summary>
	/// Displaying information for the point + penalty entries in the 
	/// choose lqa model gui with points
	/// </summary>
	public class PenPointSevLevelDisplayInfo : IComparable<PenPointSevLevelDisplayInfo>
	{
		#region Private members

		/// <summary>
		/// Starts out unused, so an instance made with the parameterless constructor shows "---".
		/// </summary>
		private bool used = false;
		private int point;

		#endregion

		public string Point
		{
			// An unused entry shows "---" whatever number point holds.
			get
			{ if (!used) return "---"; return point.ToString(); }
			set
			{
				// The literal "---" marks the entry unused and resets point to -1. Any other text
				// must parse as an integer, or int.Parse throws a FormatException.
				if (value == "---")
				{
					used = false;
					point = -1;
				}
				else
				{
					used = true;
					point = int.Parse(value);
				}
			}
		}


		/// <summary>
		/// Hidden from property grids. The used state changes only through the Point setter or the
		/// constructor.
		/// </summary>
		[Browsable(false)]
		public bool Used
		{
			get { return used; }
		}

		#region Constructors
		public PenPointSevLevelDisplayInfo()
		{
		}

		/// <summary>
		/// When visible is false, the point argument is ignored and point keeps its default of 0.
		/// Neither Point nor CompareTo reads point in that state.
		/// </summary>
		public PenPointSevLevelDisplayInfo(bool visible, int point = -1)
		{
			this.used = visible;
			if (visible)
			{
				this.point = point;
			}
		}
		#endregion


		#region IComparable

		public int CompareTo(PenPointSevLevelDisplayInfo other)
		{
			// Unused entries sort before used ones and compare equal to each other. Two used
			// entries compare by point, so a point of 2 sorts before a point of 5.
			if (!used && !other.used) return 0;
			if (used && !other.used) return 1;
			if (!used && other.used) return -1;
			if (this.point < other.point)
				return -1;
			else if (this.point == other.point)
				return 0;
			else
				return 1;
		}
		#endregion
	}
	#endregion
}
