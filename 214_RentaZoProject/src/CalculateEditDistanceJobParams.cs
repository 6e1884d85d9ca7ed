using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    /// <summary>
    /// Settings for an edit-distance calculation job.
    /// </summary>
    public class CalculateEditDistanceJobParams
    {
        public WordCountOptions WordCountOptions;
        public bool ShowFileDetails;
        public short DistMeasurement;
        public EditDistanceVersionsToCompare VersionsToCompare;
        public bool CalculateForSlices;
        public CustomVersionsToCompare CustomVersionsToCompare;
    }

    /// <summary>
    /// Identifies two pm-es.minor version number that will be compared to calculate edit distance.
    /// </summary>
    [System.Serializable]
    public class CustomVersionsToCompare
    {
        /// <summary>
        /// Both minor versions belong to this one major version.
        /// </summary>
        public int MajorVersion;
        public int FirstMinorVersion;
        public int SecondMinorVersion;
    }
}
