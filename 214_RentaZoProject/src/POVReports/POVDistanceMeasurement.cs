using RentaZo.CoreStructures.Statistics;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// The distance measurements that an edit distance report's settings hold
	/// (ReportSettings.DistanceMeasurement): character level is Levenshtein, word level is the fuzzy
	/// measurement (071 DistanceMeasurementModes). No part holds it: written from its caller
	/// (ReportExporter).
	/// </summary>
	public static class POVDistanceMeasurement
	{
		public const short WordLevelDistance = DistanceMeasurementModes.Fuzzy;
	}
}
