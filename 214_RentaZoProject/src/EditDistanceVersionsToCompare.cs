using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// Which versions to compare when calculating edit distance.
	/// </summary>
	public enum EditDistanceVersionsToCompare
	{
		/// <summary>
		/// Compare TM matches with current text. 
		/// </summary>
		InsertedMatchesVSCurrentText,

		/// <summary>
		/// Compare translator and reviewer1 versions.
		/// </summary>
		TranslatorVSReviewer1,

		/// <summary>
		/// Compare translator and reviewer2 versions.  
		/// </summary>
		TranslatorVSReviewer2, 

		/// <summary>
		/// Compare reviewer1 and reviewer2 versions.
		/// </summary>
		Reviewer1VSReviewer2, 

		/// <summary>
		/// Compare last delivery version with current text.
		/// </summary>
		LastDeliveryVSCurrentText, 

		/// <summary>
		/// Compare the custom versions set in the dialog.
		/// </summary>
		Custom
	}
}
