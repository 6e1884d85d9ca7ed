using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.TEX.Data;

namespace RentaZo.TEX
{
	/// <summary>
	/// Shows the statistics of a term extraction session (in no part; written from its caller, TEXControl): how
	/// many candidates it holds, and how many of them are new, accepted, dropped and hidden.
	/// </summary>
	internal static class StatisticsReportHelper
	{
		public static void Show(Control owner, TEXDocument document)
		{
			var candidates = document.Data.Candidates.Where(c => c != null).ToList();
			string text = string.Format(RentaZoResourceManager.Instance.GetString("TEX.Statistics.Text"),
				candidates.Count,
				candidates.Count(c => c.Status == CandidateStatus.New || c.Status == CandidateStatus.Candidate),
				candidates.Count(c => c.Status == CandidateStatus.Accepted),
				candidates.Count(c => c.Status == CandidateStatus.Dropped),
				candidates.Count(c => c.Status == CandidateStatus.Hidden));
			MessageBox.Show(owner, text, RentaZoResourceManager.Instance.GetString("TEX.Statistics.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
