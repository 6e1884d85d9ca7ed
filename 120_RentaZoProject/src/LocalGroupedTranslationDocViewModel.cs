/*
 * Represents a group of project translation documents as one row in a hierarchical list, taking
 * its name, path, file type, filter and translatable identity from the first entry of the group.
 * Size and progress are computed on demand by summing the segment statistics of every entry in the
 * group, and for most figures the totals of embedded child rows are added recursively. The user's
 * progress calculation mode picks segments, words or characters, and the weighted-counts setting
 * picks raw or weighted figures, for the size text, the tooltip and the sort keys. The parent
 * folder is found once by walking up the parent chain and is then cached. The package name is
 * looked up in the project document during construction.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.Project.LogicAndData.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.LogicAndData;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Project
{
	/// <summary>
	/// The group list is kept as the row's model, and DocInfos reads it back with an "as" cast, so
	/// it is null when the model holds anything else.
	/// </summary>
	internal class LocalGroupedTranslationDocViewModel :
		LocalTranslationItemViewModelBase,
		ITranslatableItem
	{
		protected readonly ProjectDocument projectDocument;
		/// <summary>
		/// Set once the parent walk has run and never cleared in this class, so a cached result,
		/// including null, stays after the row moves to a new parent.
		/// </summary>
		protected bool parentFolderIdentifierIsCalculated;
		protected HierarchicalListViewFolderIdentifier parentFolderIdentifier;

		/// <summary>
		/// docInfos must hold at least one entry, because index 0 is read in the base call before
		/// the body runs; an empty list throws ArgumentOutOfRangeException. An image entry makes
		/// the row an individual-file node; any other entry makes it a grouped-file node.
		/// </summary>
		public LocalGroupedTranslationDocViewModel(
			List<ProjectTranslationDocumentInfo> docInfos,
			bool showFullPath,
			ProjectDocument projectDocument)
			: base(
				docInfos[0].DisplayName,
				docInfos[0].QualifiedName,
				showFullPath,
				docInfos[0].IsImage
					? NodeTypeEnum.DOC_INDIVIDUAL_FILE
					: NodeTypeEnum.DOC_GROUPED_FILE,
				docInfos,
				TranslationsTabViewModelHelper.GetExtension(docInfos[0].SourceFilePath)
			) {
			this.projectDocument = projectDocument;
			// Runs after projectDocument is assigned, because the package lookup reads its
			// PackageDetails.
			this.InitPackageName();
		}

		#region Package

		/// <summary>
		/// Uses only the first entry's PackageId. With no id, PackageName is left as the base set
		/// it. With an id but no PackageDetails or no matching package, PackageName becomes null.
		/// </summary>
		private void InitPackageName() {
			Guid? firstDocPackageId = this.DocInfos?.First().PackageId;
			if (firstDocPackageId.HasValue) {
				var currDocPackage = projectDocument.PackageDetails?
					.FirstOrDefault((ProjectPackageDetails package) => package.PackageId == this.DocInfos.First().PackageId);

				this.PackageName = currDocPackage?.PackageName;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// The identity is the language-independent group id of the first entry, so all entries are
		/// treated as one translatable item.
		/// </summary>
		public Guid TranslatableItemId
		{
			get
			{
				DocumentStaticInfo staticInfo = this.DocInfos[0].DocumentInfo.StaticInfo;
				return staticInfo.LangIndependentGroupId;
			}
		}

		public List<ProjectTranslationDocumentInfo> DocInfos
		{
			get
			{
				return this.model as List<ProjectTranslationDocumentInfo>;
			}
		}

		public override string FullPath
		{
			get
			{
				return TranslationsTabViewModelHelper.GetFullPath(this.DocInfos[0].DocumentInfo.StaticInfo.OriginalFile);
			}
		}

		/// <summary>
		/// Walks upward from the direct parent. It returns the first folder ancestor's identifier,
		/// or stops with null at a local or online grid root or when the chain ends. Every ancestor
		/// passed on the way must be a grouped document row, because the upward step casts to that
		/// type before reading its parent.
		/// </summary>
		public HierarchicalListViewFolderIdentifier ParentFolderIdentifier
		{
			get
			{
				if (this.parentFolderIdentifierIsCalculated) {
					return this.parentFolderIdentifier;
				}
				// Cleared first so that a walk that finds no folder yields null and not an old
				// value.
				this.parentFolderIdentifier = null;
				LocalTranslationItemViewModelBase localTranslationItemViewModelBase = this.parent as LocalTranslationItemViewModelBase;
				while (localTranslationItemViewModelBase != null) {
					if (localTranslationItemViewModelBase.NodeType == NodeTypeEnum.FOLDER) {
						this.parentFolderIdentifier = ((localTranslationItemViewModelBase as LocalTranslationFolderViewModel).FolderIdentifier);
						break;
					}
					if (localTranslationItemViewModelBase.NodeType == NodeTypeEnum.DOCGRIDROOT || localTranslationItemViewModelBase.NodeType == NodeTypeEnum.ONLINEDOCGRIDROOT) {
						break;
					}
					localTranslationItemViewModelBase = ((localTranslationItemViewModelBase as LocalGroupedTranslationDocViewModel).parent as LocalTranslationItemViewModelBase);
				}
				// Marked as calculated even when the result is null, so a missing folder is not
				// searched for again.
				this.parentFolderIdentifierIsCalculated = true;
				return this.parentFolderIdentifier;
			}
		}

		/// <summary>
		/// This row and the next two overrides return true, so the document size, progress and
		/// target-languages columns are bound for it.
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

		public override bool BindDocumentTargetLanguagesColumn {
			get {
				return true;
			}
		}

		/// <summary>
		/// Maps each entry's target language code to its display name, sorts the names with the
		/// default string order and joins them with ", ". For example, names "B" and "A" give "A,
		/// B". A duplicate language appears twice.
		/// </summary>
		public string DocumentTargetLanguages {
			get {
				IEnumerable<string> displayNames = this.DocInfos.Select(d => new Language(d.TargetLangCode).DisplayName);
				return string.Join(", ", displayNames.OrderBy(l => l).ToArray());
			}
		}

		/// <summary>
		/// Segment mode is checked first, then word mode, and any other mode falls through to
		/// characters. Segment mode ignores the weighted setting.
		/// </summary>
		public override string DocumentSize
		{
			get
			{
				// With embedded rows, the text is "own + embedded". For example, 120 own segments
				// and 30 in the children give "120 + 30". The unweighted child sums cast every
				// child to a grouped document row.
				if (this.HasItems) {
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
						string text = string.Format(
							"{0} + {1}",
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.SegmentsAll),
							this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetSegmentNumber()));
						return text;
					}
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
						if (UserApplicationData.Instance.UseWeightedCounts) {
							WeightedCountsAccumulator weightedCountsAccumulator1 = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
							WeightedCountsAccumulator weightedCountsAccumulator2 = (from i in this.Items
																					select i as LocalTranslationItemViewModelBase).SumWeightedCounts();
							// In weighted mode each side is shown as "?" when its accumulator
							// reports a missing value. Otherwise it is formatted with "0", which
							// rounds to a whole number.
							string text = string.Format(
								"{0} + {1}",
								weightedCountsAccumulator1.HasMissingValue ? "?" : (object)weightedCountsAccumulator1.WeightedWords.ToString("0"),
								weightedCountsAccumulator2.HasMissingValue ? "?" : (object)weightedCountsAccumulator2.WeightedWords.ToString("0"));
							return text;
						}

						string text2 = string.Format(
							"{0} + {1}",
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.WordsAll),
							this.Items.Sum((HierarchicalListViewItemViewModelBase i) => ((i as LocalGroupedTranslationDocViewModel).GetWordNumber())));
						return text2;
					}
					if (UserApplicationData.Instance.UseWeightedCounts) {
						WeightedCountsAccumulator weightedCountsAccumulator3 = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
						WeightedCountsAccumulator weightedCountsAccumulator4 = (from i in this.Items
																				select i as LocalTranslationItemViewModelBase).SumWeightedCounts();
						string text5 = string.Format(
							"{0} + {1}",
							weightedCountsAccumulator3.HasMissingValue ? "?" : (object)weightedCountsAccumulator3.WeightedChars.ToString("0"),
							weightedCountsAccumulator4.HasMissingValue ? "?" : (object)weightedCountsAccumulator4.WeightedChars.ToString("0"));
						return text5;
					}
					string text4 = string.Format(
						"{0} + {1}",
						this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.CharsAll),
						this.Items.Sum((HierarchicalListViewItemViewModelBase i) => ((i as LocalGroupedTranslationDocViewModel).GetCharacterNumber())));
					return text4;
				}

				// Without embedded rows only the group's own total is shown, with no "+" part.
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
					string text = this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
						=> d.DocumentInfo.SegmentStatistics.SegmentsAll).ToString();
					return text;
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
					if (UserApplicationData.Instance.UseWeightedCounts) {
						WeightedCountsAccumulator weightedCountsAccumulator5 = this.DocInfos.Select((ProjectTranslationDocumentInfo d)
							=> d.DocumentInfo).SumWeightedCounts();
						// A missing weighted value makes the whole text "?" and not a partial
						// number.
						if (weightedCountsAccumulator5.HasMissingValue) {
							return "?";
						}

						return weightedCountsAccumulator5.WeightedWords.ToString("0");
					}

					string text2 = this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
						=> (d.DocumentInfo.SegmentStatistics.WordsAll)).ToString();
					return text2;
				}
				if (UserApplicationData.Instance.UseWeightedCounts) {
					WeightedCountsAccumulator weightedCountsAccumulator6 = this.DocInfos.Select((ProjectTranslationDocumentInfo d)
						=> (d.DocumentInfo)).SumWeightedCounts();
					if (weightedCountsAccumulator6.HasMissingValue) {
						return "?";
					}

					return weightedCountsAccumulator6.WeightedChars.ToString("0");
				}

				string text3 = this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
					=> d.DocumentInfo.SegmentStatistics.CharsAll).ToString();
				return text3;
			}
		}

		/// <summary>
		/// Resource templates are looked up by key and filled with the own total as the first
		/// argument and the embedded total as the second where one is given.
		/// </summary>
		public override string DocumentSizeTooltip
		{
			get
			{
				// When the first entry is a view, the View templates are used and embedded rows
				// are not counted, whatever HasItems says.
				if (this.DocInfos[0].IsView) {
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.View.Tooltip", null),
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.SegmentsAll));
					}
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
						if (UserApplicationData.Instance.UseWeightedCounts) {
							WeightedCountsAccumulator weightedCountsAccumulator = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
							return string.Format(
								RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.View.Tooltip", null),
								weightedCountsAccumulator.HasMissingValue ? "?" : (object)weightedCountsAccumulator.WeightedWords.ToString("0"));
						}

						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("WordNumber.View.Tooltip", null),
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.WordsAll));
					}
					if (UserApplicationData.Instance.UseWeightedCounts) {
						WeightedCountsAccumulator weightedCountsAccumulator = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.View.Tooltip", null),
							weightedCountsAccumulator.HasMissingValue ? "?" : (object)weightedCountsAccumulator.WeightedChars.ToString("0"));
					}

					return string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.View.Tooltip", null),
						this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.CharsAll));
				}
				// For non-view groups, HasItems picks between the Document templates and the
				// DocumentWithEmbeddedDocument templates. Segment mode again ignores the weighted
				// setting.
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
					if (!this.HasItems) {
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Document.Tooltip", null),
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
							=> (d.DocumentInfo.SegmentStatistics.SegmentsAll)));
					}

					return string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentWithEmbeddedDocument.Tooltip", null),
						this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
						=> (d.DocumentInfo.SegmentStatistics.SegmentsAll)),
						Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetSegmentNumber()));
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
					if (UserApplicationData.Instance.UseWeightedCounts) {
						if (this.HasItems) {
							WeightedCountsAccumulator weightedCountsAccumulator1 = this.DocInfos.Select((ProjectTranslationDocumentInfo d)
								=> (d.DocumentInfo)).SumWeightedCounts();
							WeightedCountsAccumulator weightedCountsAccumulator2 = (from i in this.Items
																					select (i as LocalTranslationItemViewModelBase)).SumWeightedCounts();
							return string.Format(
								RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentWithEmbeddedDocument.Tooltip", null),
								weightedCountsAccumulator1.HasMissingValue ? "?" : (object)weightedCountsAccumulator1.WeightedWords.ToString("0"),
								weightedCountsAccumulator2.HasMissingValue ? "?" : (object)weightedCountsAccumulator2.WeightedWords.ToString("0"));
						}

						WeightedCountsAccumulator weightedCountsAccumulator3 = this.DocInfos.Select((ProjectTranslationDocumentInfo d)
							=> d.DocumentInfo).SumWeightedCounts();
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Document.Tooltip", null),
							weightedCountsAccumulator3.HasMissingValue ? "?" : (object)weightedCountsAccumulator3.WeightedWords.ToString("0"));
					}

					if (!this.HasItems) {
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Document.Tooltip", null),
							this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
							=> (d.DocumentInfo.SegmentStatistics.WordsAll)));
					}

					return string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentWithEmbeddedDocument.Tooltip", null),
						this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
						=> (d.DocumentInfo.SegmentStatistics.WordsAll)),
						this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetWordNumber()));
				}
				if (UserApplicationData.Instance.UseWeightedCounts) {
					if (this.HasItems) {
						WeightedCountsAccumulator weightedCountsAccumulator1 = this.DocInfos.Select((ProjectTranslationDocumentInfo d)
							=> d.DocumentInfo).SumWeightedCounts();
						WeightedCountsAccumulator weightedCountsAccumulator2 = (from i in this.Items
																				select i as LocalTranslationItemViewModelBase).SumWeightedCounts();
						return string.Format(
							RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentWithEmbeddedDocument.Tooltip", null),
							weightedCountsAccumulator1.HasMissingValue ? "?" : (object)weightedCountsAccumulator1.WeightedChars.ToString("0"),
							weightedCountsAccumulator2.HasMissingValue ? "?" : (object)weightedCountsAccumulator2.WeightedChars.ToString("0"));
					}

					WeightedCountsAccumulator weightedCountsAccumulator3 = (from d in this.DocInfos
																			select d.DocumentInfo).SumWeightedCounts();
					return string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Document.Tooltip", null),
						weightedCountsAccumulator3.HasMissingValue ? "?" : (object)weightedCountsAccumulator3.WeightedChars.ToString("0"));
				}

				if (!this.HasItems) {
					return string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Document.Tooltip", null),
						this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
						=> (d.DocumentInfo.SegmentStatistics.CharsAll)));
				}

				return string.Format(
					RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentWithEmbeddedDocument.Tooltip", null),
					this.DocInfos.Sum((ProjectTranslationDocumentInfo d)
					=> (d.DocumentInfo.SegmentStatistics.CharsAll)),
					this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetCharacterNumber()));
			}
		}

		/// <summary>
		/// Recursive total: the group's own segments plus each child's full total, which already
		/// includes that child's descendants. For example, own 100 plus a child with 20 and a
		/// grandchild with 5 gives 125. Without children the child sum is 0. Each LINQ Sum over int
		/// throws OverflowException when its total overflows.
		/// </summary>
		protected override int GetSegmentNumber() {
			return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.SegmentsAll) +
				this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetSegmentNumber());
		}

		/// <summary>
		/// Same recursion as the segment total, over word counts.
		/// </summary>
		protected override int GetWordNumber() {
			return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.WordsAll) +
				this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetWordNumber());
		}

		/// <summary>
		/// Same recursion as the segment total, over character counts.
		/// </summary>
		protected override int GetCharacterNumber() {
			return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.CharsAll) +
				this.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as LocalGroupedTranslationDocViewModel).GetCharacterNumber());
		}

		/// <summary>
		/// Starts from a default accumulator and adds the own entries' weighted counts and then
		/// those of all child rows, so missing-value state from either part reaches the result
		/// through the accumulator's + operator.
		/// </summary>
		public override WeightedCountsAccumulator GetWeightedCounts() {
			WeightedCountsAccumulator weightedCountsAccumulator = default(WeightedCountsAccumulator);
			weightedCountsAccumulator += this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
			return weightedCountsAccumulator + (from i in this.Items
												select (i as LocalTranslationItemViewModelBase)).SumWeightedCounts();
		}

		/// <summary>
		/// All outputs start at zero or false. Each entry adds its six completed and total counters
		/// from the shared helper, and the children then add their recursive counters.
		/// </summary>
		public override void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned) {
			trCompletedItems = 0;
			trTotalItems = 0;
			r1CompletedItems = 0;
			r1TotalItems = 0;
			r2CompletedItems = 0;
			r2TotalItems = 0;
			hasTrAssigned = false;
			hasR1Assigned = false;
			hasR2Assigned = false;
			int num;
			int num2;
			int num3;
			int num4;
			int num5;
			int num6;
			foreach (ProjectTranslationDocumentInfo projectTranslationDocumentInfo in this.DocInfos) {
				TranslationsTabViewModelHelper.GetProgressValuesCore(projectTranslationDocumentInfo.DocumentInfo.SegmentStatistics, out num, out num2, out num3, out num4, out num5, out num6);
				trCompletedItems += num;
				trTotalItems += num2;
				r1CompletedItems += num3;
				r1TotalItems += num4;
				r2CompletedItems += num5;
				r2TotalItems += num6;
				// A role counts as assigned when the entry itself has that role assigned or when
				// any assigned division has it. A null division list counts as no divisions. The
				// |= keeps a true from any earlier entry.
				hasTrAssigned |= (projectTranslationDocumentInfo.IsTranslatorAssigned || (projectTranslationDocumentInfo.AssignedDivisions != null && projectTranslationDocumentInfo.AssignedDivisions.Any((DocDivisionInfo div) => div.BasicWorkflowInfo.IsTranslatorAssigned)));
				hasR1Assigned |= (projectTranslationDocumentInfo.IsReviewer1Assigned || (projectTranslationDocumentInfo.AssignedDivisions != null && projectTranslationDocumentInfo.AssignedDivisions.Any((DocDivisionInfo div) => div.BasicWorkflowInfo.IsReviewer1Assigned)));
				hasR2Assigned |= (projectTranslationDocumentInfo.IsReviewer2Assigned || (projectTranslationDocumentInfo.AssignedDivisions != null && projectTranslationDocumentInfo.AssignedDivisions.Any((DocDivisionInfo div) => div.BasicWorkflowInfo.IsReviewer2Assigned)));
			}
			// The counts of embedded items are added in once, but their assignment flags are not.
			foreach (object obj in this.Items) {
				bool flag;
				bool flag2;
				bool flag3;
				(obj as LocalGroupedTranslationDocViewModel).GetProgressValues(out num, out num2, out num3, out num4, out num5, out num6, out flag, out flag2, out flag3);
				trCompletedItems += num;
				trTotalItems += num2;
				r1CompletedItems += num3;
				r1TotalItems += num4;
				r2CompletedItems += num5;
				r2TotalItems += num6;
			}
		}

		/// <summary>
		/// Unlike SizeInCurrentUnit, this key includes embedded rows. A missing weighted value
		/// yields -1. Rounding is away from zero, so 12.5 sorts as 13.
		/// </summary>
		public int SortableDocumentSize {
			get {
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
					return this.GetSegmentNumber();
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
					if (UserApplicationData.Instance.UseWeightedCounts) {
						WeightedCountsAccumulator weightedCounts = this.GetWeightedCounts();
						return (int)Math.Round(
							(weightedCounts.HasMissingValue ? -1 : weightedCounts.WeightedWords),
							MidpointRounding.AwayFromZero);
					}
					return this.GetWordNumber();
				}
				if (UserApplicationData.Instance.UseWeightedCounts) {
					WeightedCountsAccumulator weightedCounts = this.GetWeightedCounts();
					return (int)Math.Round(
						(weightedCounts.HasMissingValue ? -1 : weightedCounts.WeightedChars),
						MidpointRounding.AwayFromZero);
				}
				return this.GetCharacterNumber();
			}
		}

		public int SortableSegmentNumber {
			get {
				return this.GetSegmentNumber();
			}
		}

		public int SortableWordNumber {
			get {
				return this.GetWordNumber();
			}
		}

		public int SortableCharacterNumber {
			get {
				return this.GetCharacterNumber();
			}
		}

		/// <summary>
		/// Builds one composite key from three progress values. Reviewer 2 counts fully, reviewer 1
		/// is divided by 1000 and translator by 1,000,000. For example, R2 50, R1 20 and TR 100
		/// give 50.0201. While each value stays below 1000, ties on reviewer 2 are broken by
		/// reviewer 1 and then by translator. EnsureProgressIsSet must run before progress is read.
		/// </summary>
		public double SortableProgress {
			get {
				this.EnsureProgressIsSet();
				return this.progress.Reviewer2ProgressValue + this.progress.Reviewer1ProgressValue / 1000.0 + this.progress.TranslatorProgressValue / 1000000.0;
			}
		}

		public double SortableTRProgress {
			get {
				this.EnsureProgressIsSet();
				return this.progress.TranslatorProgressValue;
			}
		}

		public double SortableR1Progress {
			get {
				this.EnsureProgressIsSet();
				return this.progress.Reviewer1ProgressValue;
			}
		}

		public double SortableR2Progress {
			get {
				this.EnsureProgressIsSet();
				return this.progress.Reviewer2ProgressValue;
			}
		}

		/// <summary>
		/// Division child rows are not embedded objects. Only a child of any other type makes this
		/// true.
		/// </summary>
		public virtual bool SortableHasEmbeddedObjects {
			get {
				return this.Items.Any((HierarchicalListViewItemViewModelBase i) => !(i is LocalTranslationDocDivisionViewModel));
			}
		}

		/// <summary>
		/// Uses the same mode and weighting choice as the size text, but counts only this group's
		/// own entries, without embedded rows.
		/// </summary>
		public virtual int SizeInCurrentUnit {
			get {
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.BySegmentCount) {
					return this.SizeInSegments;
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.ByWordCount) {
					if (UserApplicationData.Instance.UseWeightedCounts) {
						return this.SizeInWeightedWords;
					}
					return this.SizeInWords;
				}
				if (UserApplicationData.Instance.UseWeightedCounts) {
					return this.SizeInWeightedCharacters;
				}
				return this.SizeInCharacters;
			}
		}

		public virtual int SizeInSegments {
			get {
				return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.SegmentsAll);
			}
		}

		public virtual int SizeInWords {
			get {
				return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.WordsAll);
			}
		}

		/// <summary>
		/// Returns -1 when any weighted value is missing. Otherwise the weighted words are rounded
		/// away from zero.
		/// </summary>
		public virtual int SizeInWeightedWords {
			get {
				WeightedCountsAccumulator weightedCountsAccumulator = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
				if (!weightedCountsAccumulator.HasMissingValue) {
					return (int)Math.Round(weightedCountsAccumulator.WeightedWords, MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		public virtual int SizeInCharacters {
			get {
				return this.DocInfos.Sum((ProjectTranslationDocumentInfo d) => d.DocumentInfo.SegmentStatistics.CharsAll);
			}
		}

		/// <summary>
		/// Same as the weighted word size, but over weighted characters, with -1 for a missing
		/// value.
		/// </summary>
		public virtual int SizeInWeightedCharacters {
			get {
				WeightedCountsAccumulator weightedCountsAccumulator = this.DocInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentInfo).SumWeightedCounts();
				if (!weightedCountsAccumulator.HasMissingValue) {
					return (int)Math.Round(weightedCountsAccumulator.WeightedChars, MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		/// <summary>
		/// The filter name is taken from the first entry only.
		/// </summary>
		public string FilterName {
			get {
				return this.DocInfos[0].FilterName;
			}
		}
		/// <summary>
		/// Explicit interface member that exposes the base PackageName, which InitPackageName fills
		/// during construction.
		/// </summary>
		string ITranslatableItem.PackageName => base.PackageName;

		#endregion
	}
}
