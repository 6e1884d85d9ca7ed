using System;
using System.Linq;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using TrioProgressValues = RentaZo.Controls.WPF.Common.TrioProgressValues;

namespace RentaZo.Project
{
	/// <summary>
	/// Base class of the rows of the local project's Translations list: languages, folders,
	/// packages, documents and their divisions. A row that is not a document sums the counts and the
	/// progress of its children; the document rows override the column switches and give their own
	/// values.
	/// (In no part of the first commit; written from its subclasses and callers, after the server
	/// list's ServerTranslationItemViewModelBase.)
	/// </summary>
	internal abstract class LocalTranslationItemViewModelBase : HierarchicalListViewItemViewModelBase
	{
		/// <summary>
		/// Cached result of EnsureProgressIsSet; null until first read and again after Refresh.
		/// </summary>
		protected TrioProgressValues progress;

		/// <summary>
		/// Every child added to Items must derive from this class: the sums below cast each child.
		/// </summary>
		protected LocalTranslationItemViewModelBase(string name, string qualifiedName, bool showFullPath, NodeTypeEnum nodeType, object model, string extension = "")
			: base(name, qualifiedName, showFullPath, nodeType, model, extension)
		{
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
		/// Gets the tooltip of the document size column.
		/// </summary>
		public abstract String DocumentSizeTooltip
		{
			get;
		}

		#region Column switches (which cells the row fills)

		public virtual bool BindDocumentStatusColumn => false;

		public virtual bool BindWorkflowStatusColumn => false;

		public virtual bool BindCommentsColumn => false;

		public virtual bool BindVersionColumn => false;

		public virtual bool BindDocumentSizeColumn => false;

		public virtual bool BindDocumentLanguageColumn => false;

		public virtual bool BindDocumentTargetLanguagesColumn => false;

		public virtual bool BindProgressColumn => false;

		public virtual bool BindUserRoleColumn => false;

		public virtual bool BindDeadlineColumn => false;

		public virtual bool BindHandoffRoleColumn => false;

		public virtual bool BindDeliveryDeadlineColumn => false;

		public virtual bool BindTranslatorColumn => false;

		public virtual bool BindTranslatorDeadlineColumn => false;

		public virtual bool BindTranslatorHandoffStatusColumn => false;

		public virtual bool BindReviewer1Column => false;

		public virtual bool BindReviewer1DeadlineColumn => false;

		public virtual bool BindReviewer1HandoffStatusColumn => false;

		public virtual bool BindReviewer2Column => false;

		public virtual bool BindReviewer2DeadlineColumn => false;

		public virtual bool BindReviewer2HandoffStatusColumn => false;

		public virtual bool BindUsersColumn => false;

		public virtual bool BindLastChangedColumn => false;

		#endregion

		/// <summary>
		/// Gets the size of the row in the unit of the current progress calculation mode: the sum of
		/// its children (weighted words or characters when weighted counts are on, "?" when a child
		/// has no weighted counts).
		/// </summary>
		public virtual String DocumentSize
		{
			get
			{
				UserApplicationData settings = UserApplicationData.Instance;
				if (settings.ProgressCalculationMode == ProgressCalculationMode.Segments)
				{
					return GetSegmentNumber().ToString();
				}
				if (settings.UseWeightedCounts)
				{
					WeightedCountsAccumulator wca = GetWeightedCounts();
					if (wca.HasMissingValue)
						return "?";
					return settings.ProgressCalculationMode == ProgressCalculationMode.Words
						? wca.WeightedWords.ToString("0")
						: wca.WeightedChars.ToString("0");
				}
				return settings.ProgressCalculationMode == ProgressCalculationMode.Words
					? GetWordNumber().ToString()
					: GetCharacterNumber().ToString();
			}
		}

		/// <summary>
		/// The three counts are summed over the children; a row with no children counts 0.
		/// </summary>
		protected virtual int GetSegmentNumber()
		{
			return Items.Sum(item => (item as LocalTranslationItemViewModelBase).GetSegmentNumber());
		}

		protected virtual int GetWordNumber()
		{
			return Items.Sum(item => (item as LocalTranslationItemViewModelBase).GetWordNumber());
		}

		protected virtual int GetCharacterNumber()
		{
			return Items.Sum(item => (item as LocalTranslationItemViewModelBase).GetCharacterNumber());
		}

		/// <summary>
		/// The weighted counts of the children added up; a document row gives its own.
		/// </summary>
		public virtual WeightedCountsAccumulator GetWeightedCounts()
		{
			return Items.Select(item => item as LocalTranslationItemViewModelBase).SumWeightedCounts();
		}

		public int SegmentNumber => GetSegmentNumber();

		public int WordNumber => GetWordNumber();

		public int CharacterNumber => GetCharacterNumber();

		/// <summary>
		/// Gets the progress of the translator and the two reviewers.
		/// </summary>
		public TrioProgressValues Progress => EnsureProgressIsSet();

		/// <summary>
		/// Drops the cached progress and tells the list that every cell of the row changed.
		/// </summary>
		public virtual void Refresh()
		{
			progress = null;
			RaisePropertyChanged(string.Empty);
		}

		/// <summary>
		/// Called when the project's users changed; rows that show users override it.
		/// </summary>
		public virtual void OnProjectUsersChanged()
		{
		}

		/// <summary>
		/// The completed and total counts of each role summed over the children; a role counts as
		/// assigned when it is assigned in any child.
		/// </summary>
		public virtual void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems,
			out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
		{
			trCompletedItems = trTotalItems = r1CompletedItems = r1TotalItems = r2CompletedItems = r2TotalItems = 0;
			hasTrAssigned = hasR1Assigned = hasR2Assigned = false;
			foreach (LocalTranslationItemViewModelBase child in Items)
			{
				int childTrCompleted, childTrTotal, childR1Completed, childR1Total, childR2Completed, childR2Total;
				bool childHasTr, childHasR1, childHasR2;
				child.GetProgressValues(out childTrCompleted, out childTrTotal, out childR1Completed, out childR1Total, out childR2Completed, out childR2Total,
					out childHasTr, out childHasR1, out childHasR2);
				trCompletedItems += childTrCompleted;
				trTotalItems += childTrTotal;
				r1CompletedItems += childR1Completed;
				r1TotalItems += childR1Total;
				r2CompletedItems += childR2Completed;
				r2TotalItems += childR2Total;
				hasTrAssigned |= childHasTr;
				hasR1Assigned |= childHasR1;
				hasR2Assigned |= childHasR2;
			}
		}

		/// <summary>
		/// Computed once and kept until Refresh. A role with nothing to do counts as done.
		/// </summary>
		protected TrioProgressValues EnsureProgressIsSet()
		{
			if (progress == null)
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
		/// Languages sort before folders, folders before packages and documents.
		/// </summary>
		public override int MasterLevelSortKey
		{
			get
			{
				if (NodeType == NodeTypeEnum.LanguageNode)
					return 0;
				if (NodeType == NodeTypeEnum.Folder)
					return 1;
				return 2;
			}
		}

		/// <summary>
		/// Folders sort before the other rows of a level, then by the shown name.
		/// </summary>
		public override string SortableName => string.Format("{0}{1}", NodeType == NodeTypeEnum.Folder ? 0 : 1, ShowFullPath ? QualifiedName : Name);
	}
}
