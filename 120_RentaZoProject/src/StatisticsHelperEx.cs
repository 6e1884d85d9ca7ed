using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Statistics;
using RentaZo.Project;

namespace RentaZo
{
    /// <summary>
    /// The values the edit distance report dialog stores in the report settings and in the user's data: the versions
    /// to compare (the numbers EditDistanceVersionsToCompare gives them, which the report reads back), the word count
    /// modes and the distance measurements. Written from its caller (CreateNewEditDistanceStatisticsForm); no part holds it.
    /// </summary>
    public static class StatisticsHelperEx
    {
        public const short DistanceMeasurment_levenshtein = DistanceMeasurementModes.Levenshtein;
        public const short DistanceMeasurment_fuzzy = DistanceMeasurementModes.Fuzzy;

        public enum VMType : short
        {
            R1T = (short)EditDistanceVersionsToCompare.InsertedMatchesVSCurrentText,
            TR1 = (short)EditDistanceVersionsToCompare.TranslatorVSReviewer1,
            TR2 = (short)EditDistanceVersionsToCompare.TranslatorVSReviewer2,
            R1R2 = (short)EditDistanceVersionsToCompare.Reviewer1VSReviewer2,
            LastDeliveryCurrentText = (short)EditDistanceVersionsToCompare.LastDeliveryVSCurrentText
        }

        public enum WordCountMode : short
        {
            RentaZo = WordCountModes.RentaZo,
            Trados = WordCountModes.Trados
        }
    }
}
