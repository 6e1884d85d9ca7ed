/*
 * Wraps one project's admin record as a row for a project list, mostly reading and writing through
 * to the record and raising change notifications so bound views refresh. On construction it
 * computes translator, first-reviewer and second-reviewer percentages for characters, words and
 * segments, and stores them by mode. A static mode shared by every row picks which set the
 * progress, size and status properties report. A static field keeps only one row in rename mode at
 * a time. Each command forwards to a dashboard handler assigned after construction, and is
 * disabled while no handler is set.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ProjectList
{
	public class ProjectItemViewModel : IFilterableItem, IMemorizableItem, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Holds the three role percentages for one counting mode, each on a 0 to 100 scale; the
		/// values are fixed once built.
		/// </summary>
		private struct Progresses
		{
			public double ProgressReviewer1
			{
				get;
			}

			public double ProgressReviewer2
			{
				get;
			}

			public double ProgressTranslator
			{
				get;
			}

			public Progresses(double progressTranslator, double progressReviewer1, double progressReviewer2)
			{
				ProgressTranslator = progressTranslator;
				ProgressReviewer1 = progressReviewer1;
				ProgressReviewer2 = progressReviewer2;
			}
		}

		/// <summary>
		/// After every calculateProgress run this holds one entry each for Characters, Words and
		/// Segments, and each is overwritten on the next run.
		/// </summary>
		private System.Collections.Generic.Dictionary<ProgressCalculationMode, Progresses> progresses = new System.Collections.Generic.Dictionary<ProgressCalculationMode, Progresses>();

		/// <summary>
		/// Optional hook that ShowAlertsCommand calls with this row before it asks the handler to
		/// show alerts.
		/// </summary>
		private Action<ProjectItemViewModel> beforeShowAlertsCommandExecuteHandler;

		private bool areAlertsPresent;

		private bool areExportableDocumentsAvailable;

		/// <summary>
		/// Decides Visible; a null filter shows the row.
		/// </summary>
		private System.Predicate<ProjectItemViewModel> filter;

		/// <summary>
		/// Read by OpenLocalCopyCommand both to enable it and as the id passed to the handler.
		/// </summary>
		private Guid idOfLocalCopy;

		private bool isLowResolutionDisplayActive;

		private bool isUnderRename;

		/// <summary>
		/// Shared by all rows, so entering rename mode on one row ends it on whichever row held it.
		/// </summary>
		private static ProjectItemViewModel itemUnderRename;

		/// <summary>
		/// Static, so one change switches progress, size and status for every row at once.
		/// </summary>
		private static ProgressCalculationMode progressCalculationMode;

		/// <summary>
		/// Every command checks this for null first, so commands do nothing and report disabled
		/// until the list assigns a handler.
		/// </summary>
		protected IDashboardCommandHandler commandHandler;

		protected ProjectAdminInfoBlock model;

		/// <summary>
		/// Assigning Model first fills the progress dictionary before any command or binding can
		/// read a progress value.
		/// </summary>
		public ProjectItemViewModel(ProjectAdminInfoBlock model)
		{
			Model = model;
			ArchiveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeArchiveCommand, canArchiveCommandExecute);
			BackupCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeBackupCommand, canBackupCommandExecute);
			CheckoutCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeCheckoutCommand, canCheckoutCommandExecute);
			ExportCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeExportCommand, canExportCommandExecute);
			OpenCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeOpenCommand, canOpenCommandExecute);
			OpenLocalCopyCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeOpenLocalCopyCommand, canOpenLocalCopyCommandExecute);
			RenameCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeRenameCommand, canRenameCommandExecute);
			ShowAlertsCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeShowAlertsCommand, canShowAlertsCommandExecute);
			WrapUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(executeWrapUpCommand, canWrapUpCommandExecute);
		}

		public GalaSoft.MvvmLight.Command.RelayCommand ArchiveCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand BackupCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand CheckoutCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand ExportCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand OpenCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand OpenLocalCopyCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand RenameCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand ShowAlertsCommand
		{
			get;
			private set;
		}

		public GalaSoft.MvvmLight.Command.RelayCommand WrapUpCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Always the unweighted total, whatever mode or weighting setting is active.
		/// </summary>
		public int CharCount => model.TotalNumberOfChars;

		public System.DateTime Created
		{
			get
			{
				return model.CoreInfo.CreationDate;
			}
			set
			{
				model.CoreInfo.CreationDate = value;
				RaisePropertyChanged("Created");
			}
		}

		/// <summary>
		/// The getter converts the stored value to local time, but the setter stores the given
		/// value unconverted.
		/// </summary>
		public System.DateTime LastModified
		{
			get
			{
				return model.CoreInfo.LastModified.ToLocalTime();
			}
			set
			{
				model.CoreInfo.LastModified = value;
				RaisePropertyChanged("LastModified");
				// The tooltip is derived from the same stored value, so it is notified alongside.
				RaisePropertyChanged("LastModifiedTooltip");
			}
		}

		public string LastModifiedTooltip => model.CoreInfo.LastModified.ToLocalTime().ToString();

		public Bridarix.Utils.TimeStamp Deadline
		{
			get
			{
				return model.Deadline;
			}
			set
			{
				model.Deadline = value;
				RaisePropertyChanged("Deadline");
			}
		}

		public string Description
		{
			get
			{
				return model.CoreInfo.Description;
			}
			set
			{
				model.CoreInfo.Description = value;
				RaisePropertyChanged("Description");
			}
		}

		public bool IsCustomerPortalProject => Model.RemoteProjectInfo?.IsCustomerPortalProject ?? false;

		public int? CustomerPortalQuoteId => Model.RemoteProjectInfo?.CustomerPortalQuoteId;

		public QuoteStatus? CustomerPortalQuoteStatus => Model.RemoteProjectInfo?.CustomerPortalQuoteStatus;

		/// <summary>
		/// Produces the source language's display name first, then the target display names in
		/// alphabetical order, all joined by ", ": a source named S with targets named B and A
		/// gives "S, A, B".
		/// </summary>
		public string Languages => string.Join(", ", (from s in IEnumerableExtensions.Prepend(from c in model.CoreInfo.TargetLangCodes
			let displayName = new RentaZo.Languages.Language(c).DisplayName
			orderby displayName
			select displayName, new RentaZo.Languages.Language(model.CoreInfo.SourceLangCode).DisplayName)
			select s).ToArray());

		/// <summary>
		/// Stored as a TimeStamp and read back as local time.
		/// </summary>
		public System.DateTime LastAccessed
		{
			get
			{
				return model.LastAccess.AsLocalDateTime();
			}
			set
			{
				model.LastAccess = new Bridarix.Utils.TimeStamp(value);
				RaisePropertyChanged("LastAccessed");
			}
		}

		public virtual string Location
		{
			get
			{
				return model.ProjectFolderFullPath;
			}
			set
			{
				model.ProjectFolderFullPath = value;
				RaisePropertyChanged("Location");
			}
		}

		/// <summary>
		/// Falls back to the raw CreatedBy value only when the name is null; an empty name is
		/// returned as it is.
		/// </summary>
		public string CreatedBy => model.CoreInfo.CreatedByName ?? model.CoreInfo.CreatedBy;

		public string MetaClient => model.CoreInfo.ClientID;

		public string MetaDomain => model.CoreInfo.Domain;

		public string MetaProject => model.CoreInfo.ProjectID;

		public string MetaSubject => model.CoreInfo.Subject;

		// 120's BackupProjectController reads the project's record and location by the older row's names.
		public ProjectAdminInfoBlock GetInfo() => model;

		/// <summary>An online project's server address, else its folder; never null.</summary>
		public string PathURL => (model.CoreInfo.Type == ProjectType.Remote ? model.CoreInfo.ServerURL : model.ProjectFolderFullPath) ?? string.Empty;

		/// <summary>
		/// The setter is private and only the constructor calls it, so progress is computed once
		/// here and then only again through NotifyAboutRefreshedProgressValues.
		/// </summary>
		public ProjectAdminInfoBlock Model
		{
			get
			{
				return model;
			}
			private set
			{
				model = value;
				calculateProgress();
			}
		}

		public string Name
		{
			get
			{
				return model.CoreInfo.Name;
			}
			set
			{
				model.CoreInfo.Name = value;
				RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// Gives the current mode's percentages as fractions, so 75 becomes 0.75.
		/// </summary>
		public TrioProgressValues Progress => new TrioProgressValues
		{
			Reviewer1ProgressValue = (progresses[progressCalculationMode].ProgressReviewer1 / 100.0),
			Reviewer2ProgressValue = (progresses[progressCalculationMode].ProgressReviewer2 / 100.0),
			TranslatorProgressValue = (progresses[progressCalculationMode].ProgressTranslator / 100.0)
		};

		public double ProgressReviewer1 => progresses[progressCalculationMode].ProgressReviewer1;

		public double ProgressReviewer2 => progresses[progressCalculationMode].ProgressReviewer2;

		public double ProgressTranslator => progresses[progressCalculationMode].ProgressTranslator;

		/// <summary>
		/// Numeric sort key for the size column under the current mode. When weighted counts are
		/// switched on but unavailable it returns -1, so those rows sort before every counted row
		/// in ascending order. Weighted values round half away from zero: 12.5 gives 13.
		/// </summary>
		public int SortableSize
		{
			get
			{
				if (progressCalculationMode == ProgressCalculationMode.Characters)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						if (!model.WeightedCounts.CountsAvailable)
						{
							return -1;
						}
						return (int)Math.Round(model.WeightedCounts.WeightedChars, System.MidpointRounding.AwayFromZero);
					}
					return model.TotalNumberOfChars;
				}
				if (progressCalculationMode == ProgressCalculationMode.Words)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						if (!model.WeightedCounts.CountsAvailable)
						{
							return -1;
						}
						return (int)Math.Round(model.WeightedCounts.WeightedWords, System.MidpointRounding.AwayFromZero);
					}
					return model.TotalNumberOfWords;
				}
				return model.TotalNumberOfSegments;
			}
		}

		/// <summary>
		/// Display counterpart of SortableSize with the same branches, showing "?" where that
		/// returns -1.
		/// </summary>
		public string Size
		{
			get
			{
				float num;
				if (progressCalculationMode == ProgressCalculationMode.Characters)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						if (!model.WeightedCounts.CountsAvailable)
						{
							return "?";
						}
						num = model.WeightedCounts.WeightedChars;
						return num.ToString("0");
					}
					return model.TotalNumberOfChars.ToString();
				}
				if (progressCalculationMode == ProgressCalculationMode.Words)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						if (!model.WeightedCounts.CountsAvailable)
						{
							return "?";
						}
						num = model.WeightedCounts.WeightedWords;
						return num.ToString("0");
					}
					return model.TotalNumberOfWords.ToString();
				}
				return model.TotalNumberOfSegments.ToString();
			}
		}

		/// <summary>
		/// Weighted modes format the Size text, which may be "?", while unweighted modes format the
		/// raw integer total.
		/// </summary>
		public string SizeString
		{
			get
			{
				if (progressCalculationMode == ProgressCalculationMode.Characters)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectList.Size.WeightedCharacters"), Size);
					}
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectList.Size.Characters"), model.TotalNumberOfChars);
				}
				if (progressCalculationMode == ProgressCalculationMode.Words)
				{
					if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectList.Size.WeightedWords"), Size);
					}
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectList.Size.Words"), model.TotalNumberOfWords);
				}
				return string.Format(RentaZoResourceManager.Instance.GetTrickyString("ProjectList.Size.Segments"), model.TotalNumberOfSegments);
			}
		}

		public int SizeInSegments => model.TotalNumberOfSegments;

		public int SizeInWords => model.TotalNumberOfWords;

		/// <summary>
		/// Unlike SortableSize, this checks only that WeightedCounts is non-null and does not
		/// consult CountsAvailable.
		/// </summary>
		public int SizeInWeightedWords
		{
			get
			{
				if ((object)model.WeightedCounts != null)
				{
					return (int)Math.Round(model.WeightedCounts.WeightedWords, System.MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		public int SizeInCharacters => model.TotalNumberOfChars;

		public int SizeInWeightedCharacters
		{
			get
			{
				if ((object)model.WeightedCounts != null)
				{
					return (int)Math.Round(model.WeightedCounts.WeightedChars, System.MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		public string ServerAddress
		{
			get
			{
				return model.CoreInfo.ServerURL;
			}
			set
			{
				model.CoreInfo.ServerURL = value;
				RaisePropertyChanged("ServerAddress");
			}
		}

		/// <summary>
		/// Checks run in priority order, so a remote project that matches several flags gets the
		/// first label that applies. A row with no remote info then falls through local copy,
		/// handoff, server handoff, source connection and template checks, with plain local project
		/// last.
		/// </summary>
		public string TypeString
		{
			get
			{
				if (Model.RemoteProjectInfo != null)
				{
					if (Model.RemoteProjectInfo.IsCGConnected)
					{
						return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCGProject");
					}
					if (Model.RemoteProjectInfo.IsCustomerPortalProject)
					{
						return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCPProject");
					}
					// This combined check has to come before the content-only check, or
					// template-based projects would get the plain content label.
					if (Model.RemoteProjectInfo.IsContentConnected && Model.TemplateBased)
					{
						return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCCTemplateProject");
					}
					if (Model.RemoteProjectInfo.IsContentConnected)
					{
						return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteCCProject");
					}
					if (Model.TemplateBased)
					{
						return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteTemplateProject");
					}
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.RemoteProject");
				}
				// A local copy gets its label before its project type is looked at.
				if (Model.LocalCopyInfo != null)
				{
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalCopy");
				}
				if (Model.CoreInfo.Type == ProjectType.Handoff)
				{
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.HandoffProject");
				}
				if (Model.CoreInfo.Type == ProjectType.ServerHandoff)
				{
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.ServerHandoffProject");
				}
				if (Model.SourceConnectionInfo != null)
				{
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalContentConnected");
				}
				if (Model.TemplateBased)
				{
					return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalTemplateProject");
				}
				return RentaZoResourceManager.Instance.GetString("ManageProjectsControl.CellToolTip.LocalProject");
			}
		}

		/// <summary>
		/// Picks a single status label by testing server states first and then the current mode's
		/// percentages from the furthest stage back. Example: translator 60, reviewer 1 at 30 and
		/// reviewer 2 at 0 skips the earlier tests and returns TranslationAndReview1InProgress.
		/// </summary>
		public string WorkflowStatusString
		{
			get
			{
				if (Model.RemoteProjectInfo != null && Model.RemoteProjectInfo.IsInQuoting)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.InQuoting");
				}
				if (Model.RemoteProjectInfo != null && Model.RemoteProjectInfo.IsWrappedUp)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.WrappedUp");
				}
				// The full-percentage tests compare for exact equality with 100, the value
				// calculateProgress assigns when every unlocked unit is counted or when all units
				// are locked.
				if (ProgressReviewer2 == 100.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.Review2Finished");
				}
				// All three roles are partly done, with second review already started.
				if (ProgressReviewer2 > 0.0 && ProgressReviewer1 > 0.0 && ProgressReviewer1 < 100.0 && ProgressTranslator < 100.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.TranslationAndReview1AndReview2InProgress");
				}
				// Reached as well when reviewer 2 has started but reviewer 1 is complete, so that
				// case reads as second review in progress.
				if (ProgressReviewer1 == 100.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.Review2InProgress");
				}
				if (ProgressReviewer1 > 0.0 && ProgressTranslator < 100.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.TranslationAndReview1InProgress");
				}
				if (ProgressReviewer1 > 0.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.Review1InProgress");
				}
				if (ProgressTranslator == 100.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.TranslationFinished");
				}
				if (ProgressTranslator > 0.0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.TranslationInProgress");
				}
				// With no progress at all, the segment total separates a not-started project from
				// an empty one. Only a negative total reaches the unknown label.
				if (SizeInSegments > 0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.TranslationNotStarted");
				}
				if (SizeInSegments == 0)
				{
					return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.EmptyProject");
				}
				return RentaZoResourceManager.Instance.GetTrickyString("ProjectList.WorkflowStatus.UnknownStatus");
			}
		}

		public bool AreAlertsPresent
		{
			get
			{
				return areAlertsPresent;
			}
			set
			{
				areAlertsPresent = value;
				RaisePropertyChanged("AreAlertsPresent");
			}
		}

		public bool AreExportableDocumentsAvailable
		{
			get
			{
				return areExportableDocumentsAvailable;
			}
			set
			{
				areExportableDocumentsAvailable = value;
				RaisePropertyChanged("AreExportableDocumentsAvailable");
			}
		}

		public Action<ProjectItemViewModel> BeforeShowAlertsCommandExecuteHandler
		{
			get
			{
				return beforeShowAlertsCommandExecuteHandler;
			}
			set
			{
				beforeShowAlertsCommandExecuteHandler = value;
			}
		}

		public IDashboardCommandHandler CommandHandler
		{
			get
			{
				return commandHandler;
			}
			set
			{
				commandHandler = value;
			}
		}

		/// <summary>
		/// Visible is computed from the filter, so changing the filter announces Visible instead of
		/// Filter.
		/// </summary>
		public System.Predicate<ProjectItemViewModel> Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
				RaisePropertyChanged("Visible");
			}
		}

		public Guid Id
		{
			get
			{
				return model.CoreInfo.ID;
			}
			set
			{
				model.CoreInfo.ID = value;
				RaisePropertyChanged("Id");
			}
		}

		public Guid IdOfLocalCopy
		{
			get
			{
				return idOfLocalCopy;
			}
			set
			{
				idOfLocalCopy = value;
				RaisePropertyChanged("IdOfLocalCopy");
			}
		}

		public bool IsLowResolutionDisplayActive
		{
			get
			{
				return isLowResolutionDisplayActive;
			}
			set
			{
				isLowResolutionDisplayActive = value;
				RaisePropertyChanged("IsLowResolutionDisplayActive");
			}
		}

		/// <summary>
		/// Writing any value, even false, to a row other than the current rename holder first ends
		/// rename on that holder. A row that leaves rename mode by its own setter stays in the
		/// static field until CancelRename or another row's write clears it.
		/// </summary>
		public bool IsUnderRename
		{
			get
			{
				return isUnderRename;
			}
			set
			{
				if (itemUnderRename != null && itemUnderRename != this)
				{
					// On the holder this setter skips the first block, because the holder is
					// itself, and just turns its flag off.
					itemUnderRename.IsUnderRename = false;
					itemUnderRename = null;
				}
				if (isUnderRename != value)
				{
					isUnderRename = value;
					if (value)
					{
						itemUnderRename = this;
					}
					RaisePropertyChanged("IsUnderRename");
					// Name is announced as well so views that swap the name display for an editor
					// while renaming re-read it.
					RaisePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// The setter raises no notification; rows show the new mode's values only when a binding
		/// re-reads them.
		/// </summary>
		public static ProgressCalculationMode ProgressCalculationMode
		{
			get
			{
				return progressCalculationMode;
			}
			set
			{
				progressCalculationMode = value;
			}
		}

		/// <summary>
		/// Evaluated on each read, so a filter that depends on changing data needs Filter
		/// reassigned to refresh the view.
		/// </summary>
		public bool Visible => filter == null || filter(this);

		public string FilterString => Name;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copy-free check and call on the event field; no handler attached means nothing happens.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Ends rename mode on whichever row holds it, through its setter so that row's view is
		/// notified; calling it with no rename in progress does nothing.
		/// </summary>
		public static void CancelRename()
		{
			if (itemUnderRename != null)
			{
				itemUnderRename.IsUnderRename = false;
				itemUnderRename = null;
			}
		}

		/// <summary>
		/// Recomputes all three modes from the record's current counts, then announces the progress
		/// and Size properties. SizeString, SortableSize and WorkflowStatusString are not announced
		/// here.
		/// </summary>
		public void NotifyAboutRefreshedProgressValues()
		{
			calculateProgress();
			RaisePropertyChanged("ProgressTranslator");
			RaisePropertyChanged("ProgressReviewer1");
			RaisePropertyChanged("ProgressReviewer2");
			RaisePropertyChanged("Progress");
			RaisePropertyChanged("Size");
		}

		/// <summary>
		/// Leaves rename mode first, then asks the handler to rename. Only on a true result does
		/// the new name go into the record; otherwise false is returned and Name is left as it was.
		/// </summary>
		public bool Rename(string newName)
		{
			IsUnderRename = false;
			if (commandHandler != null && commandHandler.Rename(this, newName))
			{
				Name = newName;
				// The handler has already moved the folder and set its path on the model. When the
				// folder path ends with the new name, Location is reassigned to the same text, which
				// raises its change notification.
				if (model.ProjectFolderFullPath != null)
				{
					int num = model.ProjectFolderFullPath.Length - newName.Length;
					if (num >= 0 && model.ProjectFolderFullPath.Substring(num) == newName)
					{
						Location = model.ProjectFolderFullPath.Substring(0, num) + newName;
					}
				}
				RaisePropertyChanged("Name");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Enabled whenever a handler is set, whether or not AreAlertsPresent is true.
		/// </summary>
		private bool canShowAlertsCommandExecute()
		{
			return commandHandler != null;
		}

		/// <summary>
		/// The hook runs first because ShowAlerts receives no row, so the hook is the only place in
		/// this command where this row is passed along.
		/// </summary>
		private void executeShowAlertsCommand()
		{
			if (beforeShowAlertsCommandExecuteHandler != null)
			{
				beforeShowAlertsCommandExecuteHandler(this);
			}
			if (commandHandler != null)
			{
				commandHandler.ShowAlerts();
			}
		}

		/// <summary>
		/// Enablement comes from the handler's project-wide answer, not from anything about this
		/// row.
		/// </summary>
		private bool canArchiveCommandExecute()
		{
			if (commandHandler != null)
			{
				return commandHandler.IsMoveToRecycleBinEnabledForOneProject();
			}
			return false;
		}

		private void executeArchiveCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Archive(this);
			}
		}

		private bool canBackupCommandExecute()
		{
			return commandHandler != null;
		}

		private void executeBackupCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Backup(this);
			}
		}

		private bool canCheckoutCommandExecute()
		{
			return commandHandler != null;
		}

		private void executeCheckoutCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Checkout(this);
			}
		}

		private bool canExportCommandExecute()
		{
			return commandHandler != null;
		}

		private void executeExportCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Export(this);
			}
		}

		private bool canOpenCommandExecute()
		{
			if (commandHandler == null)
			{
				return false;
			}
			return commandHandler.IsOpenEnabled(this);
		}

		private void executeOpenCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Open(this, null);
			}
		}

		/// <summary>
		/// Enabled only when a handler exists and IdOfLocalCopy has been set to something other
		/// than Guid.Empty.
		/// </summary>
		private bool canOpenLocalCopyCommandExecute()
		{
			if (commandHandler == null)
			{
				return false;
			}
			return idOfLocalCopy != Guid.Empty;
		}

		private void executeOpenLocalCopyCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.OpenLocalCopy(idOfLocalCopy);
			}
		}

		private bool canRenameCommandExecute()
		{
			return commandHandler != null;
		}

		/// <summary>
		/// Uses the handler's one-argument Rename, which is separate from the two-argument call
		/// that Rename(string) makes to complete a rename.
		/// </summary>
		private void executeRenameCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.Rename(this);
			}
		}

		/// <summary>
		/// Enablement depends on the handler's answer for this row.
		/// </summary>
		private bool canWrapUpCommandExecute()
		{
			if (commandHandler != null)
			{
				return commandHandler.IsWrapUpEnabled(this);
			}
			return false;
		}

		private void executeWrapUpCommand()
		{
			if (commandHandler != null)
			{
				commandHandler.WrapUp(this);
			}
		}

		/// <summary>
		/// Percentages are confirmed counts divided by the unlocked count, times 100. Example: 10
		/// segments with 2 locked and 4 confirmed gives 4 / 8 * 100 = 50. Segment totals are
		/// checked first because they cover every mode at once.
		/// </summary>
		private void calculateProgress()
		{
			// Unlocked segments, the denominator for segment mode.
			double num = model.TotalNumberOfSegments - model.LockedSegments;
			if (model.TotalNumberOfSegments == 0)
			{
				progresses[ProgressCalculationMode.Characters] = new Progresses(0.0, 0.0, 0.0);
				progresses[ProgressCalculationMode.Words] = new Progresses(0.0, 0.0, 0.0);
				progresses[ProgressCalculationMode.Segments] = new Progresses(0.0, 0.0, 0.0);
				return;
			}
			// When every segment is locked, all modes and roles count as complete regardless of
			// the character and word totals.
			if (num == 0.0)
			{
				progresses[ProgressCalculationMode.Characters] = new Progresses(100.0, 100.0, 100.0);
				progresses[ProgressCalculationMode.Words] = new Progresses(100.0, 100.0, 100.0);
				progresses[ProgressCalculationMode.Segments] = new Progresses(100.0, 100.0, 100.0);
				return;
			}
			// Characters and words get their own zero-total and all-locked checks, because these
			// totals can be zero while segments are not.
			double num2 = model.TotalNumberOfChars - model.LockedChars;
			if (model.TotalNumberOfChars == 0)
			{
				progresses[ProgressCalculationMode.Characters] = new Progresses(0.0, 0.0, 0.0);
			}
			else if (num2 == 0.0)
			{
				progresses[ProgressCalculationMode.Characters] = new Progresses(100.0, 100.0, 100.0);
			}
			else
			{
				// Translator uses confirmed characters, reviewer 1 uses reviewer-1-confirmed
				// characters and reviewer 2 uses proofread characters, all over the same unlocked
				// count.
				progresses[ProgressCalculationMode.Characters] = new Progresses((double)model.ConfirmedChars / num2 * 100.0, (double)model.Reviewer1ConfirmedChars / num2 * 100.0, (double)model.ProofreadChars / num2 * 100.0);
			}
			double num3 = model.TotalNumberOfWords - model.LockedWords;
			if (model.TotalNumberOfWords == 0)
			{
				progresses[ProgressCalculationMode.Words] = new Progresses(0.0, 0.0, 0.0);
			}
			else if (num3 == 0.0)
			{
				progresses[ProgressCalculationMode.Words] = new Progresses(100.0, 100.0, 100.0);
			}
			else
			{
				progresses[ProgressCalculationMode.Words] = new Progresses((double)model.ConfirmedWords / num3 * 100.0, (double)model.Reviewer1ConfirmedWords / num3 * 100.0, (double)model.ProofreadWords / num3 * 100.0);
			}
			// Needs no zero guard because the checks above have already returned when the segment
			// total or the unlocked segment count is zero.
			progresses[ProgressCalculationMode.Segments] = new Progresses((double)model.ConfirmedSegments / num * 100.0, (double)model.Reviewer1ConfirmedSegments / num * 100.0, (double)model.ProofreadSegments / num * 100.0);
		}
	}
}
