using RentaZo.CoreStructures.Statistics;

namespace RentaZo.Project
{
	/// <summary>
	/// The distance measurement of an edit distance calculation (CalculateEditDistanceJobParams
	/// .DistMeasurement): absolute is the Levenshtein distance, the other one the fuzzy score.
	/// No part holds it: written from its caller (CalculateEditDistanceJobBase).
	/// </summary>
	public static class EditDistanceStatisticsMeasurement
	{
		public const short Absolute = DistanceMeasurementModes.Levenshtein;
	}
}
