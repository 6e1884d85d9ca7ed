using System.Linq;

namespace RentaZo.Controls.Dictation
{
    /// <summary>
    /// Words the dictation service should expect (the terminology found for the current segment). Two hints are
    /// equal when they hold the same terms in the same order, so unchanged hints are not sent again.
    /// Written from its callers (HeyRentaZoService, the dictation targets).
    /// </summary>
    public class RecognitionHints
    {
        public RecognitionHints(string[] terminologyResults)
        {
            TerminologyResults = terminologyResults ?? new string[0];
        }

        public string[] TerminologyResults { get; }

        public override bool Equals(object obj)
        {
            return obj is RecognitionHints other && TerminologyResults.SequenceEqual(other.TerminologyResults);
        }

        public override int GetHashCode()
        {
            return TerminologyResults.Aggregate(17, (hash, term) => hash * 31 + (term?.GetHashCode() ?? 0));
        }
    }
}
