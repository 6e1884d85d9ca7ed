/*
 * View models for rows of the hierarchical translation list: a shared base row plus folder and
 * language rows that aggregate over their child Items. Counts, sizes and the three-role progress
 * are computed by recursing through the children and summing, and subclasses can override the
 * virtual counting methods. Progress is cached lazily in the progress field by EnsureProgressIsSet
 * and cleared only by Refresh, so Refresh must be called after child data changes. Size text and
 * tooltips read the user's progress calculation mode and weighted-count setting on every access,
 * so a binding only reflects a new setting when it is read again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using TrioProgressValues = RentaZo.Controls.WPF.Common.TrioProgressValues;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.InCountryReview;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow;

namespace RentaZo.Project
{
	/// <summary>
	/// Represents a folder in the translation tab.
	/// </summary>
	internal class ServerTranslationFolderViewModel : ServerTranslationItemViewModelBase
	{
		/// <summary>
		/// Stored once from the constructor and only handed back through FolderIdentifier.
		/// </summary>
		private readonly HierarchicalListViewFolderIdentifier folderIdentifier;

		/// <summary>
		/// Creates a new instance of the ServerTranslationFolderViewModel class.
		/// </summary>
		/// <param name="path">Folder path</param>
		/// <param name="folderIdentifier">Folder identifier</param>
		public ServerTranslationFolderViewModel(string path, HierarchicalListViewFolderIdentifier folderIdentifier)
			: base(path, path, false, NodeTypeEnum.Folder, path)
		{
			this.folderIdentifier = folderIdentifier;
		}

		/// <summary>
		/// Gets the folder path.
		/// </summary>
		public string Path
		{
			// The base constructor receives the path as the model, so this returns that path; it
			// would be null if the model were not a string.
			get { return model as string; }
		}

		/// <summary>
		/// Gets the folder identifier.
		/// </summary>
		public HierarchicalListViewFolderIdentifier FolderIdentifier
		{
			get { return folderIdentifier; }
		}

		/// <summary>
		/// Folders opt in to the size and progress columns; every Bind flag in the base class is
		/// false.
		/// </summary>
		public override bool BindDocumentSizeColumn
		{
			get
			{
				return true;
			}
		}

		public override bool BindProgressColumn
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The mode picks the resource key and the count. Any mode other than PerSegment or PerWord
		/// falls through to the character branch. In weighted mode a missing value shows "?",
		/// otherwise the weighted total is rounded to a whole number by the "0" format, so 12.6
		/// shows as 13.
		/// </summary>
		public override String DocumentSizeTooltip
		{
			get
			{
				if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerSegment)
				{
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Folder.Tooltip"), GetSegmentNumber());
				}
				else if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerWord)
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Folder.Tooltip"), wca.HasMissingValue ? "?" : wca.WeightedWords.ToString("0"));
					}
					else
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Folder.Tooltip"), GetWordNumber());
					}
				}
				else
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Folder.Tooltip"), wca.HasMissingValue ? "?" : wca.WeightedChars.ToString("0"));
					}
					else
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Folder.Tooltip"), GetCharacterNumber());
					}
				}
			}
		}
	}

	/// <summary>
	/// Base class of the items in the translation tab.
	/// </summary>
	internal abstract class ServerTranslationItemViewModelBase : HierarchicalListViewItemViewModelBase
	{
		/// <summary>
		/// Cache for Progress; null means not yet computed. EnsureProgressIsSet fills it and
		/// Refresh clears it.
		/// </summary>
		protected TrioProgressValues progress;

		/// <summary>
		/// Gets the tooltip of the document size column.
		/// </summary>
		public abstract String DocumentSizeTooltip
		{
			get;
		}

		public ServerTranslationItemViewModelBase(string name, string qualifiedName, bool showFullPath, NodeTypeEnum nodeType, object model, string extension = "")
			: base(name, qualifiedName, showFullPath, nodeType, model, extension)
		{
		}

		/// <summary>
		/// A row whose document or division has a role assigned to a subvendor group cannot be edited (the assignment is the group's).
		/// </summary>
		public bool IsLocked
		{
			get
			{
				// The model may be either document info or division info. Any other model, or one
				// with no workflow info, gives null here, so the row reports as not locked.
				DocumentWorkflowInfo2 workflowInfo = (this.model as ServerProjectTranslationDocInfo2)?.WorkflowInfo ?? (this.model as DocDivisionInfo2)?.WorkflowInfo;
				return workflowInfo?.Assignments != null && workflowInfo.Assignments.ContainsSubvendorAssignment();
			}
		}

		private string packageName;

		/// <summary>
		/// The name of the package the row's document came with (the Package column); null outside a package.
		/// </summary>
		public string PackageName
		{
			get { return packageName; }
			set { Set(ref packageName, value); }
		}

		/// <summary>
		/// Each column flag defaults to off so that a row type only binds the columns it overrides
		/// to true.
		/// </summary>
		public virtual bool BindDocumentStatusColumn
		{
			get { return false; }
		}

		public virtual bool BindWorkflowStatusColumn
		{
			get { return false; }
		}

		public virtual bool BindVersionColumn
		{
			get { return false; }
		}

		public virtual bool BindDocumentSizeColumn
		{
			get { return false; }
		}

		public virtual bool BindProgressColumn
		{
			get { return false; }
		}

		public virtual bool BindDocumentLanguageColumn
		{
			get { return false; }
		}

		public virtual bool BindDocumentTargetLanguagesColumn
		{
			get { return false; }
		}

		public virtual bool BindTranslatorAssignmentStatusColumn
		{
			get { return false; }
		}

		public virtual bool BindTranslatorColumn
		{
			get { return false; }
		}

		public virtual bool BindTranslatorDeadlineColumn
		{
			get { return false; }
		}

		public virtual bool BindReviewer1AssignmentStatusColumn
		{
			get { return false; }
		}

		public virtual bool BindReviewer1Column
		{
			get { return false; }
		}

		public virtual bool BindReviewer1DeadlineColumn
		{
			get { return false; }
		}

		public virtual bool BindReviewer2AssignmentStatusColumn
		{
			get { return false; }
		}

		public virtual bool BindReviewer2Column
		{
			get { return false; }
		}

		public virtual bool BindReviewer2DeadlineColumn
		{
			get { return false; }
		}

		public virtual bool BindHandoffRoleColumn
		{
			get { return false; }
		}

		public virtual bool BindDeliveryDeadlineColumn
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the size of the item according to the current progress calculation mode.
		/// </summary>
		public virtual String DocumentSize
		{
			// The unweighted branches sum the children's counts directly, while the weighted
			// branches go through this row's GetWeightedCounts. Every child must be a
			// ServerTranslationItemViewModelBase, or the null from the cast throws when its count
			// is read. A row with no children shows "0".
			get
			{
				if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerSegment)
				{
					return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetSegmentNumber()).ToString();
				}
				else if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerWord)
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return wca.HasMissingValue ? "?" : wca.WeightedWords.ToString("0");
					}
					else
					{
						return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetWordNumber()).ToString();
					}
				}
				else
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return wca.HasMissingValue ? "?" : wca.WeightedChars.ToString("0");
					}
					else
					{
						return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetCharacterNumber()).ToString();
					}
				}
			}
		}

		/// <summary>
		/// Recursive sum over children: a folder holding documents of 10 and 5 segments gives 15,
		/// and an empty row gives 0.
		/// </summary>
		protected virtual int GetSegmentNumber()
		{
			return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetSegmentNumber());
		}

		protected virtual int GetWordNumber()
		{
			return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetWordNumber());
		}

		protected virtual int GetCharacterNumber()
		{
			return Items.Sum(item => (item as ServerTranslationItemViewModelBase).GetCharacterNumber());
		}

		/// <summary>
		/// Hands the children to SumWeightedCounts, which produces the accumulator whose
		/// HasMissingValue and weighted totals drive the "?" display.
		/// </summary>
		public virtual WeightedCountsAccumulator GetWeightedCounts()
		{
			return WeightedCountsExtensions.SumWeightedCounts(Items.Select(item => item as ServerTranslationItemViewModelBase));
		}

		/// <summary>
		/// Gets the progress of the translator and the reviewers.
		/// </summary>
		public TrioProgressValues Progress
		{
			// Computed on first read and then served from the cache until Refresh runs.
			get
			{
				EnsureProgressIsSet();
				return progress;
			}
		}

		public int SegmentNumber
		{
			get { return GetSegmentNumber(); }
		}

		public int WordNumber
		{
			get { return GetWordNumber(); }
		}

		public int CharacterNumber
		{
			get { return GetCharacterNumber(); }
		}

		/// <summary>
		/// Drops the cached progress and refreshes all bindings.
		/// </summary>
		public void Refresh()
		{
			progress = null;
			// An empty property name tells WPF bindings that every property of this row changed.
			// Only this row's cache is cleared, so parent rows keep their own cached progress
			// until they are refreshed too.
			RaisePropertyChanged(string.Empty);
		}

		public virtual void OnProjectUsersChanged()
		{
		}

		/// <summary>
		/// The completed and total counts are summed over all children. Each of the three assigned
		/// flags is true if any child reports that role as assigned. With no children everything
		/// stays 0 and false.
		/// </summary>
		public virtual void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems,
			out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
		{
			trCompletedItems = 0;
			trTotalItems = 0;
			r1CompletedItems = 0;
			r1TotalItems = 0;
			r2CompletedItems = 0;
			r2TotalItems = 0;
			hasTrAssigned = false;
			hasR1Assigned = false;
			hasR2Assigned = false;
			// The foreach casts every child, so a child of another type throws here instead of
			// being skipped.
			foreach(ServerTranslationItemViewModelBase child in Items)
			{
				int childTrCompleted, childTrTotal, childR1Completed, childR1Total, childR2Completed, childR2Total;
				bool childTrAssigned, childR1Assigned, childR2Assigned;
				child.GetProgressValues(out childTrCompleted, out childTrTotal, out childR1Completed, out childR1Total, out childR2Completed, out childR2Total,
					out childTrAssigned, out childR1Assigned, out childR2Assigned);
				hasTrAssigned |= childTrAssigned;
				hasR1Assigned |= childR1Assigned;
				hasR2Assigned |= childR2Assigned;
				trCompletedItems += childTrCompleted;
				trTotalItems += childTrTotal;
				r1CompletedItems += childR1Completed;
				r1TotalItems += childR1Total;
				r2CompletedItems += childR2Completed;
				r2TotalItems += childR2Total;
			}
		}

		/// <summary>
		/// Each ratio is completed over total, and a total of 0 counts as done: 3 of 4 gives 0.75,
		/// while 0 of 0 gives 1.0. The assigned flags are copied unchanged from GetProgressValues.
		/// </summary>
		protected TrioProgressValues EnsureProgressIsSet()
		{
			if(progress == null)
			{
				int trCompleted, trTotal, r1Completed, r1Total, r2Completed, r2Total;
				bool hasTrAssigned, hasR1Assigned, hasR2Assigned;
				GetProgressValues(out trCompleted, out trTotal, out r1Completed, out r1Total, out r2Completed, out r2Total,
					out hasTrAssigned, out hasR1Assigned, out hasR2Assigned);
				progress = new TrioProgressValues
				{
					TranslatorProgressValue = trTotal == 0 ? 1d : (double)trCompleted / trTotal,
					Reviewer1ProgressValue = r1Total == 0 ? 1d : (double)r1Completed / r1Total,
					Reviewer2ProgressValue = r2Total == 0 ? 1d : (double)r2Completed / r2Total,
					HasTranslatorAssigned = hasTrAssigned,
					HasReviewer1Assigned = hasR1Assigned,
					HasReviewer2Assigned = hasR2Assigned
				};
			}
			return progress;
		}

		/// <summary>
		/// Orders rows by kind before name: languages 0, folders 1, everything else 2.
		/// </summary>
		public override int MasterLevelSortKey
		{
			get
			{
				if(NodeType == NodeTypeEnum.Language)
					return 0;
				if(NodeType == NodeTypeEnum.Folder)
					return 1;
				return 2;
			}
		}

		/// <summary>
		/// Two digit flags are prefixed to the name so that plain string ordering groups rows by
		/// kind. A document with a model becomes "01Name", a folder "10Name", and a language or a
		/// document without a model "11Name", so documents sort ahead of folders.
		/// </summary>
		public override string SortableName
		{
			get
			{
				return string.Format("{0}{1}{2}",
					NodeType == NodeTypeEnum.Document && model != null ? 0 : 1,
					NodeType == NodeTypeEnum.Folder ? 0 : 1,
					ShowFullPath ? QualifiedName : Name);
			}
		}

		/// <summary>
		/// The images and tooltips are loaded before each lookup, and the key comes from the
		/// assignment stored for the given role.
		/// </summary>
		protected BitmapImage GetAssignmentStatusImage(ushort role, DocumentAssignmentInfoCollection2 assignments)
		{
			TranslationsTabViewModelHelper.LoadAssignmentStatusImagesAndTooltips();
			return TranslationsTabViewModelHelper.AssignmentStatusImages[GetAssignmentStatusKey(assignments[role])];
		}

		protected string GetAssignmentStatusTooltip(ushort role, DocumentAssignmentInfoCollection2 assignments)
		{
			TranslationsTabViewModelHelper.LoadAssignmentStatusImagesAndTooltips();
			return TranslationsTabViewModelHelper.AssignmentStatusTooltips[GetAssignmentStatusKey(assignments[role])];
		}

		/// <summary>
		/// The type checks run in order and the first match wins. A bidding assignment maps by its
		/// status: DocTaken shows as a single-user assignment, Failed and TimedOut have their own
		/// keys, and any other status counts as in progress. An assignment that matches none of the
		/// checks, null included, falls through to "group_sourcing".
		/// </summary>
		private static string GetAssignmentStatusKey(object assignment)
		{
			if(assignment is NoUserAssignmentInfo)
				return "not_assigned";
			if(assignment is SingleUserRoleAssignmentDetailsInfo)
				return "single_user_assignment";
			BiddingDocumentAssignmentDetailsInfo bidding = assignment as BiddingDocumentAssignmentDetailsInfo;
			if(bidding != null)
			{
				switch(bidding.BiddingStatus)
				{
					case BiddingStatus.DocTaken:
						return "single_user_assignment";
					case BiddingStatus.Failed:
						return "first_accept_failed";
					case BiddingStatus.TimedOut:
						return "first_accept_expired";
					default:
						return "first_accept_in_progress";
				}
			}
			if(assignment is SubvendorAssignmentDetailsInfo)
				return "subvendor_assignment";
			return "group_sourcing";
		}

		/// <summary>
		/// Lets the user pick a review configuration if the new user is a review user of the project.
		/// Returns false if the user cancelled the selection.
		/// </summary>
		protected bool TryGetIcrConfigFromSelector(ServerProjectDocument projectDocument, AssignableServerUser newUser, ushort role, out Guid? icrConfigId)
		{
			// Starts as success with no config, which is the result whenever the new user is not a
			// review user of the project; the selector is never shown then.
			bool success = true;
			icrConfigId = null;
			HashSet<Guid> icrUserIds = IcrGroupClientHelper.GetIcrUserIdsInProject(projectDocument);
			if(icrUserIds != null && icrUserIds.Any() && icrUserIds.Contains(newUser.UserGuid))
			{
				IIcrConfigProvider configProvider = Controls.RemotingObjectFactory.GetIcrConfigProvider(projectDocument.ServerURLForServerProject);
				// The parent template must be loaded before its review settings are read below. A
				// missing link anywhere in the null-conditional chain passes null settings to the
				// selector.
				projectDocument.EnsureParentTemplateIsSet();
				IcrConfigSelectViewModel selectViewModel = new IcrConfigSelectViewModel(configProvider, new ushort[] { role }, projectDocument.ServerURLForServerProject,
					projectDocument?.ParentTemplate?.OnlineProjectSettings?.WorkflowSettings?.IcrSettings, 0);
				IcrConfigSelectWindow selectWindow = new IcrConfigSelectWindow(selectViewModel);
				// The window is modal. A null dialog result is treated as false, so closing it
				// counts as a cancel and makes the method return false with icrConfigId still
				// null.
				if(selectWindow.ShowDialog().GetValueOrDefault())
					icrConfigId = selectViewModel.GetSelectedConfigByRole(role).Id;
				else
					success = false;
			}
			return success;
		}
	}

	/// <summary>
	/// Represents a language in the translation tab.
	/// </summary>
	internal class ServerTranslationLangViewModel : ServerTranslationItemViewModelBase
	{
		/// <summary>
		/// Creates a new instance of the ServerTranslationLangViewModel class.
		/// </summary>
		/// <param name="language">Language</param>
		public ServerTranslationLangViewModel(Languages.Language language)
			: base(language.DisplayName, language.DisplayName, false, NodeTypeEnum.Language, language)
		{
		}

		/// <summary>
		/// Gets the language.
		/// </summary>
		public Languages.Language Language
		{
			// The constructor passes the language as the model, so this returns it; the display
			// name becomes both the row name and the qualified name.
			get { return model as Languages.Language; }
		}

		/// <summary>
		/// Language rows show the size and progress columns, just as folder rows do.
		/// </summary>
		public override bool BindDocumentSizeColumn
		{
			get
			{
				return true;
			}
		}

		public override bool BindProgressColumn
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Uses the same branching as the folder tooltip but with the Language resource keys. Any
		/// mode other than PerSegment or PerWord is shown as a character count, and a missing
		/// weighted value shows "?".
		/// </summary>
		public override String DocumentSizeTooltip
		{
			get
			{
				if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerSegment)
				{
					return String.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Language.Tooltip"), GetSegmentNumber());
				}
				else if(Controls.Application.UserSettings.UserApplicationData.Instance.ProgressCalculationMode == Controls.Application.UserSettings.ProgressCalculationMode.PerWord)
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Language.Tooltip"), wca.HasMissingValue ? "?" : wca.WeightedWords.ToString("0"));
					}
					else
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Language.Tooltip"), GetWordNumber());
					}
				}
				else
				{
					if(Controls.Application.UserSettings.UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator wca = GetWeightedCounts();
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Language.Tooltip"), wca.HasMissingValue ? "?" : wca.WeightedChars.ToString("0"));
					}
					else
					{
						return String.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Language.Tooltip"), GetCharacterNumber());
					}
				}
			}
		}
	}
}
