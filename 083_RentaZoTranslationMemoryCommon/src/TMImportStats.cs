/*
 * Holds the outcome of a TM import: whether it finished or was aborted, the counts of new, changed
 * and kept entries, and four more integer counters.
 */
namespace RentaZo.TranslationMemory.Common
{
	public class TMImportStats
    {
        /// <summary>
        /// OK and Success are aliases of finished, so all three compare equal.
        /// </summary>
        public enum eResult { finished, aborted, OK = finished, Success = finished }
        public eResult Result { get; set; }
        public int TMNewEntries { get; set; }
        public int TMExistingChanged { get; set; }
        public int TMExistingKept { get; set; }
        public int time1 { get; set; }
        public int entries1 { get; set; }
        public int time2 { get; set; }
        public int entries2 { get; set; }
    }
}
