/*
 * Holds the settings for edit distance statistics: a word count mode and a distance measurement
 * stored as short codes that both default to 1, the scope to process, and whether results are
 * reported per document.
 */
namespace RentaZo.Project.ProjectOperations.EditDistanceStatistics
{
    public class EditDistanceStatisticsOptions
    {
        public short WordCountMode { get => this.wordCountMode; set => this.wordCountMode = value; }
        public short DistanceMeasurement { get => this.distanceMeasurement; set => this.distanceMeasurement = value; }
        private Scope actualScope;
        public Scope ActualScope { get => this.actualScope; set => this.actualScope = value; }
        private bool resultsPerDocument;
        public bool ResultsPerDocument { get => this.resultsPerDocument; set => this.resultsPerDocument = value; }

        private short wordCountMode = 1;
        private short distanceMeasurement = 1;
    }
}
