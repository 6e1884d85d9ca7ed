using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Project;

namespace RentaZo.Project
{
	/// <summary>
	/// Different types of analysis information for segments.
	/// </summary>
	public enum AnalysisInfoEntryType
	{
		/// <summary>
		/// Hit bands are named by their lower and upper percentage. For example, Hit75_84 covers 75
		/// to 84.
		/// </summary>
		NoHit,
		Hit50_74,
		Hit75_84,
		Hit85_94,
		Hit95_99,
		Hit100,
		Hit101,
		Repetition,
		XTranslated,
		MachineTranslated
	}
}
