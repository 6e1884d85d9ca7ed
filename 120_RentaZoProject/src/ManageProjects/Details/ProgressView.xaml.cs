/*
 * Shows translation and review progress as grid rows, each with three progress fractions and an
 * optional warning icon with tooltip text. The view model builds a fresh collection of rows in one
 * of three ways: per-language counts of a single project, detailed per-language statistics plus
 * missed-deadline records, or one row per project flagged by slow-progress alerts. Each build
 * replaces the whole bound collection and sets a "not available" visibility that is shown only
 * when no rows were produced. The user control exposes a bindable width that it copies onto a grid
 * column.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ManageProjects.Details
{
	[NonLocalized]
	public partial class ProgressView : UserControl
	{
		/// <summary>
		/// Defaults to Auto; every change is forwarded by the callback below onto the grid column,
		/// so that column's width follows the binding.
		/// </summary>
		public static readonly DependencyProperty NameColumnWidthProperty = DependencyProperty.Register("NameColumnWidth", typeof(DataGridLength), typeof(ProgressView), new FrameworkPropertyMetadata(DataGridLength.Auto, nameColumnWidthChanged));

		public ProgressView()
		{
			InitializeComponent();
		}

		public DataGridLength NameColumnWidth
		{
			get
			{
				return (DataGridLength)GetValue(NameColumnWidthProperty);
			}
			set
			{
				SetValue(NameColumnWidthProperty, value);
			}
		}

		private static void nameColumnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ProgressView progressView = d as ProgressView;
			if (d != null)
			{
				// Index 1 is the grid's second column, so the column layout in the markup must
				// keep the target column at that position, or the width lands on another column or
				// the index is out of range.
				progressView.dataGrid.Columns[1].Width = (DataGridLength)e.NewValue;
			}
		}
	}
	/// <summary>
	/// Every Apply overload fills a local collection and assigns it only at the end, so bindings
	/// see one replacement rather than many single adds.
	/// </summary>
	internal class ProgressViewModel : ViewModelBase, IProgressViewModel
	{
		/// <summary>
		/// One grid row: a label, three progress fractions made by dividing percentages by 100, and
		/// an optional warning image with its tooltip text.
		/// </summary>
		public class ProgressData
		{
			public string Text { get; set; }

			public TrioProgressValues Progress { get; set; }

			public ImageSource HasMissedDeadline { get; set; }

			public string MissedDeadlineTooltip { get; set; }

			public ProgressData(string text, double progressTrans, double progressRev1, double progressRev2, List<DeadlineMissedDetails> missedDeadlineList)
			{
				// The marker image is loaded on every construction, but it is assigned only when
				// the list holds at least one entry; otherwise HasMissedDeadline stays null and
				// the tooltip stays empty.
				ImageSource imageSource = ImageProviderProxy.LoadAndFreezeBitmapImage("pack://application:,,,/RentaZo.Controls;component/Resources/Alerts-WPF/MissedDeadlineMark.png");
				MissedDeadlineTooltip = "";
				Text = text;
				Progress = new TrioProgressValues
				{
					TranslatorProgressValue = progressTrans,
					Reviewer1ProgressValue = progressRev1,
					Reviewer2ProgressValue = progressRev2
				};
				if (missedDeadlineList != null && missedDeadlineList.Count > 0)
				{
					HasMissedDeadline = imageSource;
					MissedDeadlineTooltip = RentaZoResourceManager.Instance.GetString("ManageProjects.Details.MissedDeadlines") + "\n";
					foreach (DeadlineMissedDetails missedDeadline in missedDeadlineList)
					{
						string text2 = "";
						// RoleId 1000, 2000 and 3000 select the translator, first reviewer and
						// second reviewer headers; any other value leaves the role text empty,
						// giving "Name () date".
						if (missedDeadline.RoleId == 1000)
						{
							text2 = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Translator");
						}
						if (missedDeadline.RoleId == 2000)
						{
							text2 = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer1");
						}
						if (missedDeadline.RoleId == 3000)
						{
							text2 = RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Headers.Reviewer2");
						}
						// The heading already ends in a line break and each entry adds another, so
						// the tooltip reads: heading, a blank line, then one "name (role) date"
						// line per entry, with the date in the current culture's short format.
						MissedDeadlineTooltip = MissedDeadlineTooltip + "\n" + missedDeadline.UserOrSVGroupName + " (" + text2 + ") " + missedDeadline.Deadline.ToShortDateString();
					}
				}
			}

			/// <summary>
			/// Used for project-level rows; the alert image is set only when a slow-progress alert
			/// was found, and no tooltip text is built.
			/// </summary>
			public ProgressData(string text, double progressTrans, double progressRev1, double progressRev2, bool hasSlowProgress)
			{
				MissedDeadlineTooltip = "";
				Text = text;
				Progress = new TrioProgressValues
				{
					TranslatorProgressValue = progressTrans,
					Reviewer1ProgressValue = progressRev1,
					Reviewer2ProgressValue = progressRev2
				};
				if (hasSlowProgress)
				{
					HasMissedDeadline = ImageProviderProxy.GetBitmapImage(ImageName.UserAlert);
				}
			}

			/// <summary>
			/// Plain row with no marker, used for the per-language counts of a single project.
			/// </summary>
			public ProgressData(string text, double progressTrans, double progressRev1, double progressRev2)
			{
				MissedDeadlineTooltip = "";
				Text = text;
				Progress = new TrioProgressValues
				{
					TranslatorProgressValue = progressTrans,
					Reviewer1ProgressValue = progressRev1,
					Reviewer2ProgressValue = progressRev2
				};
			}
		}

		private System.Collections.ObjectModel.ObservableCollection<ProgressData> progressCollection = new System.Collections.ObjectModel.ObservableCollection<ProgressData>();

		private Visibility progressNotAvailableVisibility;

		public System.Collections.ObjectModel.ObservableCollection<ProgressData> ProgressCollection
		{
			get
			{
				return progressCollection;
			}
			set
			{
				// Reference comparison; since each Apply passes a newly created collection, the
				// notification is raised on every Apply.
				if (progressCollection != value)
				{
					progressCollection = value;
					RaisePropertyChanged("ProgressCollection");
				}
			}
		}

		public Visibility ProgressNotAvailableVisibility
		{
			get
			{
				return progressNotAvailableVisibility;
			}
			set
			{
				Set(() => ProgressNotAvailableVisibility, ref progressNotAvailableVisibility, value);
			}
		}

		public void Apply(ProjectList.ProjectItemViewModel project)
		{
			System.Collections.ObjectModel.ObservableCollection<ProgressData> observableCollection = new System.Collections.ObjectModel.ObservableCollection<ProgressData>();
			foreach (string targetLangCode in project.Model.CoreInfo.TargetLangCodes)
			{
				if (project.Model.CountsByTargetLanguage != null)
				{
					// A language with no entry in the dictionary leaves counts null and gets no
					// row, so the grid can list fewer languages than the project targets.
					project.Model.CountsByTargetLanguage.TryGetValue(targetLangCode, out var counts);
					if (counts != null)
					{
						// Percentages become fractions; for example, a PercentConfirmed of 75 is
						// passed as 0.75.
						observableCollection.Add(new ProgressData(targetLangCode, counts.PercentConfirmed / 100.0, counts.PercentReviewer1Confirmed / 100.0, counts.PercentProofread / 100.0));
					}
				}
			}
			// An empty result, for instance when CountsByTargetLanguage is null, makes the
			// placeholder visible.
			if (observableCollection.Count > 0)
			{
				ProgressNotAvailableVisibility = Visibility.Collapsed;
			}
			else
			{
				ProgressNotAvailableVisibility = Visibility.Visible;
			}
			ProgressCollection = observableCollection;
		}

		public void Apply(ProjectList.ProjectItemViewModel project, DashboardProjectDetailedInfo projectDetailedInfo, List<DeadlineMissedDetails> missedDeadlineList)
		{
			System.Collections.ObjectModel.ObservableCollection<ProgressData> observableCollection = new System.Collections.ObjectModel.ObservableCollection<ProgressData>();
			// A null detailed info yields no rows, so the placeholder becomes visible.
			if (projectDetailedInfo != null)
			{
				foreach (LanguageProgressInfo languageProgress in projectDetailedInfo.ProgressInfo.LanguageProgresses)
				{
					List<DeadlineMissedDetails> list = new List<DeadlineMissedDetails>();
					// Missed deadlines are matched to a row by the language code of their
					// document, so each row's tooltip lists only that language's misses.
					foreach (DeadlineMissedDetails missedDeadline in missedDeadlineList)
					{
						if (missedDeadline.Document.LanguageCode == languageProgress.TargetLangCode)
						{
							list.Add(missedDeadline);
						}
					}
					// With no segments at all, all three values are forced to 0 instead of taking
					// the reported percentages.
					bool flag = languageProgress.SegmentStatistics.SegmentsAll == 0;
					// The user's calculation mode picks which statistics feed the row. Characters
					// and words each have their own branch, and segments and any other mode fall
					// through to the segment percentages.
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Characters)
					{
						observableCollection.Add(new ProgressData(languageProgress.TargetLangCode, flag ? 0.0 : (languageProgress.SegmentStatistics.PercentCompletedChars / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentRev1ConfirmedChars / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentProofreadChars / 100.0), list));
					}
					else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Words)
					{
						observableCollection.Add(new ProgressData(languageProgress.TargetLangCode, flag ? 0.0 : (languageProgress.SegmentStatistics.PercentCompletedWords / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentRev1ConfirmedWords / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentProofreadWords / 100.0), list));
					}
					else
					{
						observableCollection.Add(new ProgressData(languageProgress.TargetLangCode, flag ? 0.0 : (languageProgress.SegmentStatistics.PercentCompletedSegments / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentRev1ConfirmedSegments / 100.0), flag ? 0.0 : (languageProgress.SegmentStatistics.PercentProofreadSegments / 100.0), list));
					}
				}
			}
			if (observableCollection.Count > 0)
			{
				ProgressNotAvailableVisibility = Visibility.Collapsed;
			}
			else
			{
				ProgressNotAvailableVisibility = Visibility.Visible;
			}
			ProgressCollection = observableCollection;
		}

		/// <summary>
		/// Builds one row per project, labelled with the project name, rather than one row per
		/// language.
		/// </summary>
		public void Apply(IEnumerable<ProjectList.ProjectItemViewModel> projects, Dictionary<Guid, AlertCollection> alerts)
		{
			System.Collections.ObjectModel.ObservableCollection<ProgressData> observableCollection = new System.Collections.ObjectModel.ObservableCollection<ProgressData>();
			foreach (ProjectList.ProjectItemViewModel project in projects)
			{
				bool hasSlowProgress = false;
				if (alerts != null)
				{
					// A null alert map, or a project missing from it, counts as having no slow
					// progress.
					alerts.TryGetValue(project.Id, out var value);
					if (value != null)
					{
						foreach (AlertInfo item in value)
						{
							// A single SlowProgress alert among the project's alerts is enough to
							// mark the row; other alert types are ignored.
							if (item.AlertType == AlertType.SlowProgress)
							{
								hasSlowProgress = true;
							}
						}
					}
				}
				observableCollection.Add(new ProgressData(project.Name, project.ProgressTranslator / 100.0, project.ProgressReviewer1 / 100.0, project.ProgressReviewer2 / 100.0, hasSlowProgress));
			}
			if (observableCollection.Count > 0)
			{
				ProgressNotAvailableVisibility = Visibility.Collapsed;
			}
			else
			{
				ProgressNotAvailableVisibility = Visibility.Visible;
			}
			ProgressCollection = observableCollection;
		}
	}
	[NonLocalized]
	public partial class ProjectView : UserControl
	{
		public ProjectView()
		{
			InitializeComponent();
		}
	}
}
