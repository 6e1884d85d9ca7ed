using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TEX.Data;

namespace RentaZo.TEX
{
    /// <summary>
    /// The term extraction screen's status bar items (in no part; written from its caller, TEXControl): how many
    /// candidates the session holds, how many are accepted and dropped, and the screen's insert/overwrite item.
    /// </summary>
    internal class TEXStatusBarInfo
    {
        private readonly ToolStripStatusLabel statistics = new ToolStripStatusLabel();
        private TEXDocument document;

        /// <summary>Shows the items in the document's status bar and fills in its statistics.</summary>
        public void AttachToDocument(TEXDocument document, ToolStripItem insOvrItem)
        {
            this.document = document;
            document.ShowStatusStripItems(new ToolStripItem[] { statistics, insOvrItem });
            UpdateStatistics();
        }

        /// <summary>Counts the session's candidates again.</summary>
        public void UpdateStatistics()
        {
            if (document?.Data?.Candidates == null)
                return;
            var candidates = document.Data.Candidates.Where(c => c != null).ToList();
            statistics.Text = string.Format(RentaZoResourceManager.Instance.GetString("TEX.StatusBar.Statistics"),
                candidates.Count,
                candidates.Count(c => c.Status == CandidateStatus.Accepted),
                candidates.Count(c => c.Status == CandidateStatus.Dropped));
        }
    }
}
