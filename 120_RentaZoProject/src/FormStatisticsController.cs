using System;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationMemory;

namespace RentaZo.Project
{
	/// <summary>
	/// In no part; written from its callers, the two StatisticsControllerForServerProject handlers (RentaZo.Project
	/// and RentaZo.Project.ServerProject), which derive from the older form-driven statistics controller. That one had
	/// the name StatisticsController, which the built statistics job of this namespace holds, so it has a name of its
	/// own. An AsyncProcessingBase: its statistics form (new StatisticsForm(this)) fills the options below and asks
	/// CalculateStatistics for the result; the subclasses do the calculation.
	/// </summary>
	public abstract class FormStatisticsController : AsyncProcessingBase
	{
		/// <summary>The statistics form of the run; its owner form takes the progress and message windows.</summary>
		protected StatisticsForm form;

		/// <summary>The local project's TM and corpus managers (none for a server project: the server counts).</summary>
		protected readonly ProjectTMManager tmManager;
		protected readonly ProjectCorpusManager corpusManager;

		/// <summary>Options of the run, set by the statistics form before it calls CalculateStatistics.</summary>
		public bool Homogenity;
		public bool Analysis;
		public bool AnalysisBySource;
		public bool IncludeLockedRows;
		public bool IncludeWhitespacesInCharCount;
		public bool ShowCounts;
		public bool IncludeTarget;
		public bool StatusReport;
		public bool ShowResultsForEachFile;
		public Scope Scope;
		protected WordCountingOptions wordCountingOptions = new WordCountingOptions();

		/// <param name="ownerForm">Owner of the statistics form.</param>
		/// <param name="tmManager">The local project's TM manager; null for a server project.</param>
		/// <param name="showForm">Shows the statistics form at once; a subclass that sets its own fields first passes
		/// false and shows it itself.</param>
		protected FormStatisticsController(Form ownerForm, ProjectTMManager tmManager, bool showForm)
			: this(ownerForm, tmManager, null, showForm)
		{
		}

		/// <param name="corpusManager">The local project's corpus manager; null for a server project.</param>
		protected FormStatisticsController(Form ownerForm, ProjectTMManager tmManager, ProjectCorpusManager corpusManager, bool showForm)
			: base(ownerForm)
		{
			this.tmManager = tmManager;
			this.corpusManager = corpusManager;
			if (showForm)
			{
				Form owner = this.ownerForm;
				this.form = new StatisticsForm(this);
				this.ownerForm = this.form;
				this.form.ShowDialog(owner);
			}
		}

		/// <summary>
		/// Calculates the statistics with the options above; null when cancelled, refused or failed.
		/// </summary>
		/// <param name="runInCallersThread">Runs without a progress form in the caller's thread.</param>
		public abstract StatisticsResult.StatInfo CalculateStatistics(bool runInCallersThread);

		/// <summary>The calculation itself, in the background thread or the caller's.</summary>
		protected abstract void CalculateStatisticsInBackground();

		/// <summary>The word counting of the run (rentaZo's or Trados's), for the statistics form.</summary>
		internal WordCountingOptions WordCountingOptions
		{
			get { return this.wordCountingOptions; }
		}
	}
}
