/*
 * Provides a WPF view and the view model that summarizes a selection of translation documents. The
 * view model holds the title, the document and folder counts, summed segment, word and character
 * statistics, and per-role progress. Two Apply overloads accept either server-side or local
 * document entries and derive from them whether each role is assigned. Both then pass the
 * underlying DocumentInfo sequences to the same totals and progress calculations. Every property
 * setter goes through MvvmLight's Set, which raises PropertyChanged only when the value actually
 * changes.
 */
using System;
using System.Linq;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;


namespace RentaZo.Project.TranslationsTab.Details
{
	/// <summary>
	/// Interaction logic for SelectionDetailsView.xaml
	/// </summary>
	public partial class SelectionDetailsView
	{
		public SelectionDetailsView()
		{
			InitializeComponent();
			// In the designer the constructor stops after InitializeComponent, so localized texts
			// are applied only at runtime.
			if (WPFDesignHelper.IsDesigning())
			{
				return;
			}
			ControlLocalizer.Instance.SetAllWPFTexts(
				System.Reflection.Assembly.GetExecutingAssembly(),
				this);
		}
	}

	class SelectionDetailsViewModel : GalaSoft.MvvmLight.ViewModelBase
	{
		#region Fields

		string title;
		int documentsNumber;
		int foldersNumber;

		int totalSegmentCount;
		int totalWordCount;
		int totalCharacterCount;

		TrioProgressValues progress;

		#endregion

		#region Public properties

		public string Title
		{
			get { return this.title; }
			set { this.Set(() => this.Title, ref this.title, value); }
		}

		public int DocumentsNumber
		{
			get { return this.documentsNumber; }
			set { this.Set(() => this.DocumentsNumber, ref this.documentsNumber, value); }
		}

		public int FoldersNumber
		{
			get { return this.foldersNumber; }
			set { this.Set(() => this.FoldersNumber, ref this.foldersNumber, value); }
		}

		public int TotalSegmentCount
		{
			get { return this.totalSegmentCount; }
			set { this.Set(() => this.TotalSegmentCount, ref this.totalSegmentCount, value); }
		}

		public int TotalWordCount
		{
			get { return this.totalWordCount; }
			set { this.Set(() => this.TotalWordCount, ref this.totalWordCount, value); }
		}

		public int TotalCharacterCount
		{
			get { return this.totalCharacterCount; }
			set { this.Set(() => this.TotalCharacterCount, ref this.totalCharacterCount, value); }
		}


		public TrioProgressValues Progress
		{
			get { return this.progress; }
			set { this.Set(() => this.Progress, ref this.progress, value); }
		}

		#endregion

		/// <summary>
		/// A role counts as assigned if at least one selected document has an id for it. An empty
		/// list yields three false flags and zero totals.
		/// </summary>
		public void Apply(System.Collections.Generic.IList<ServerProjectTranslationDocInfo2> model, int numOfFolders, string pTitle)
		{
			// A null title falls back to the localized default, while an empty string is kept as
			// given.
			this.Title = pTitle ?? LocalizedStrings.SelectedFilesAndFolders;
			this.FoldersNumber = numOfFolders;
			this.DocumentsNumber = model.Count;

			// The projection is lazy, so each Any call below enumerates the model again.
			var workflowInfos = model.Select(w => w.WorkflowInfo);

			var hasTrAssigned = workflowInfos.Any(x => x.TranslatorId.HasValue);
			var hasR1Assigned = workflowInfos.Any(x => x.Reviewer1Id.HasValue);
			var hasR2Assigned = workflowInfos.Any(x => x.Reviewer2Id.HasValue);

			this.calcTotalCounts(model.Select(d => d.DocumentInfo));
			this.CalculateProgress(model.Select(d => d.DocumentInfo), hasTrAssigned, hasR1Assigned, hasR2Assigned);
		}

		/// <summary>
		/// This overload reads the assignment state from the BasicWorkflowInfo flags instead of
		/// nullable ids. Otherwise it follows the same steps as the server overload.
		/// </summary>
		public void Apply(System.Collections.Generic.IList<ProjectTranslationDocumentInfo> model, int numOfFolders, string pTitle)
		{
			this.Title = pTitle ?? LocalizedStrings.SelectedFilesAndFolders;
			this.FoldersNumber = numOfFolders;
			this.DocumentsNumber = model.Count;

			var workflowInfos = model.Select(w => w.WorkflowInfo);

			var hasTrAssigned = workflowInfos.Any(x => x.BasicWorkflowInfo.IsTranslatorAssigned);
			var hasR1Assigned = workflowInfos.Any(x => x.BasicWorkflowInfo.IsReviewer1Assigned);
			var hasR2Assigned = workflowInfos.Any(x => x.BasicWorkflowInfo.IsReviewer2Assigned);

			this.calcTotalCounts(model.Select(d => d.DocumentInfo));
			this.CalculateProgress(model.Select(d => d.DocumentInfo), hasTrAssigned, hasR1Assigned, hasR2Assigned);
		}

		/// <summary>
		/// A new TrioProgressValues object replaces Progress as a whole, so one change notification
		/// covers all six values.
		/// </summary>
		private void CalculateProgress(System.Collections.Generic.IEnumerable<CoreStructures.DocumentInfo> documentInfos, bool hasTrAssigned, bool hasR1Assigned, bool hasR2Assigned)
		{
			// Each helper enumerates documentInfos on its own, which reruns the caller's
			// projection each time.
			var trProgress = ProgressHelper.GetTranslatorProgress(documentInfos);
			var r1Progress = ProgressHelper.GetReviewer1Progress(documentInfos);
			var r2Progress = ProgressHelper.GetReviewer2Progress(documentInfos);

			this.Progress = new TrioProgressValues()
			{
				TranslatorProgressValue = trProgress,
				Reviewer1ProgressValue = r1Progress,
				Reviewer2ProgressValue = r2Progress,
				HasTranslatorAssigned = hasTrAssigned,
				HasReviewer1Assigned = hasR1Assigned,
				HasReviewer2Assigned = hasR2Assigned
			};			
		}

		/// <summary>
		/// Sums are collected in locals and assigned at the end, so each property raises at most
		/// one notification. For example, documents with 10 and 15 segments give 25. The additions
		/// use default unchecked arithmetic, so very large totals would wrap without an error.
		/// </summary>
		private void calcTotalCounts(System.Collections.Generic.IEnumerable<CoreStructures.DocumentInfo> docs)
		{
			int segs = 0;
			int words = 0;
			int chars = 0;

			foreach (var d in docs)
			{
				segs += d.SegmentStatistics.SegmentsAll;
				words += d.SegmentStatistics.WordsAll;
				chars += d.SegmentStatistics.CharsAll;
			}

			this.TotalSegmentCount = segs;
			this.TotalWordCount = words;

			this.TotalCharacterCount = chars;
		}


	}
}
