namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// The rows of a document's Levenshtein edit distance results, as indexes into
	/// EditDistanceFileResults.Results (the order of its Rates). No part holds it: written from its
	/// caller (HtmlReportBuilder).
	/// </summary>
	public enum IntactnessGroup
	{
		Reps_101_101 = 0,
		Reps_100_100 = 1,
		Reps_99_95 = 2,
		Reps_94_85 = 3,
		Reps_84_75 = 4,
		Reps_74_50 = 5,
		Reps_MachineTranslated = 6,
		Reps_XTranslatedNew = 7,
		Reps_NoInsertedMatch = 8
	}
}
