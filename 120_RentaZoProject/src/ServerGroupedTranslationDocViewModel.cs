/*
 * Builds the view model for one document row in a server project's translations list, where a
 * single row stands for several per-target-language document records passed in as a list. The list
 * is handed to the base class as its model and read back through DocInfos. Every size, tooltip,
 * sort key and progress figure is a sum over those records, often plus a recursive sum over child
 * rows (embedded objects). The user's progress mode (segment, word or character) and the
 * weighted-count setting choose which figure is shown. The package name is resolved once, at
 * construction, from the project document's package details, and the parent folder identifier is
 * found on first access and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Project
{
	/// <summary>
	/// Every member reads DocInfos[0] or sums over DocInfos, so the list must hold at least one
	/// record for the row to work.
	/// </summary>
	internal class ServerGroupedTranslationDocViewModel : ServerTranslationItemViewModelBase, ITranslatableItem
	{
		/// <summary>
		/// Kept only so that the package name can be found in the project's detailed info.
		/// </summary>
		protected readonly ServerProjectDocument projectDocument;

		/// <summary>
		/// Cache flag for ParentFolderIdentifier; once set, the stored value is returned even when
		/// it is null, and nothing here clears it.
		/// </summary>
		protected bool parentFolderIdentifierIsCalculated;

		protected HierarchicalListViewFolderIdentifier parentFolderIdentifier;

		/// <summary>
		/// The first record supplies the display name, qualified name, node type (image records
		/// become embedded objects) and file extension, so an empty list throws before the
		/// constructor body runs.
		/// </summary>
		public ServerGroupedTranslationDocViewModel(List<ServerProjectTranslationDocInfo2> docInfos, bool showFullPath, ServerProjectDocument projectDocument)
			: base(docInfos[0].DisplayName, docInfos[0].QualifiedName, showFullPath, docInfos[0].IsImage ? NodeTypeEnum.EmbeddedObject : NodeTypeEnum.Document, docInfos, TranslationsTabViewModelHelper.GetExtension(docInfos[0].SourceFilePath))
		{
			this.projectDocument = projectDocument;
			// Must run after projectDocument is assigned, because the lookup reads it.
			InitPackageName();
		}

		/// <summary>
		/// Sets PackageName to the name of the first package whose id equals the first record's
		/// PackageId. If the record has no package id, the name is left unchanged. If no package
		/// matches, FirstOrDefault returns null and the name becomes null.
		/// </summary>
		private void InitPackageName()
		{
			Guid? guid = DocInfos?.First().PackageId;
			if (guid.HasValue)
			{
				base.PackageName = projectDocument.ServerProjectDetailedInfo.PackageDetails.FirstOrDefault(delegate(ServerProjectPackageDetails package)
				{
					Guid? packageId = package.PackageId;
					// Packages without an id can never match, so they are skipped here before the
					// ids are compared.
					if (!packageId.HasValue)
					{
						return false;
					}
					return packageId.GetValueOrDefault() == DocInfos.First().PackageId;
				})?.PackageName;
			}
		}

		/// <summary>
		/// Taken from the first record only; the other records of the group are assumed to share
		/// it.
		/// </summary>
		public Guid TranslatableItemId => DocInfos[0].DocumentInfo.StaticInfo.LangIndependentGroupId;

		/// <summary>
		/// The model is the list given to the constructor; the cast yields null if the base model
		/// holds any other type.
		/// </summary>
		public List<ServerProjectTranslationDocInfo2> DocInfos => base.model as List<ServerProjectTranslationDocInfo2>;

		public override string FullPath => TranslationsTabViewModelHelper.GetFullPath(DocInfos[0].DocumentInfo.StaticInfo.OriginalFile);

		public HierarchicalListViewFolderIdentifier ParentFolderIdentifier
		{
			get
			{
				if (parentFolderIdentifierIsCalculated)
				{
					return parentFolderIdentifier;
				}
				parentFolderIdentifier = null;
				// Walks up through the ancestor rows, one parent at a time, until there are no
				// more parents.
				for (ServerTranslationItemViewModelBase serverTranslationItemViewModelBase = this.parent as ServerTranslationItemViewModelBase; serverTranslationItemViewModelBase != null; serverTranslationItemViewModelBase = (serverTranslationItemViewModelBase as ServerGroupedTranslationDocViewModel).parent as ServerTranslationItemViewModelBase)
				{
					// The nearest folder ancestor supplies the identifier.
					if (serverTranslationItemViewModelBase.NodeType == NodeTypeEnum.Folder)
					{
						parentFolderIdentifier = (serverTranslationItemViewModelBase as ServerTranslationFolderViewModel).FolderIdentifier;
						break;
					}
					// A package or package root ends the search, so a document that sits directly
					// under a package has no folder identifier and returns null.
					if (serverTranslationItemViewModelBase.NodeType == NodeTypeEnum.PackageRoot || serverTranslationItemViewModelBase.NodeType == NodeTypeEnum.Package)
					{
						break;
					}
				}
				parentFolderIdentifierIsCalculated = true;
				return parentFolderIdentifier;
			}
		}

		public override bool BindDocumentSizeColumn => true;

		public override bool BindProgressColumn => true;

		public override bool BindDocumentTargetLanguagesColumn => true;

		/// <summary>
		/// Joins the display names of all target languages in alphabetical order, for example
		/// "French, German"; duplicate language codes are not removed.
		/// </summary>
		public string DocumentTargetLanguages => string.Join(", ", DocInfos.Select((ServerProjectTranslationDocInfo2 d) => new Language(d.TargetLangCode).DisplayName).OrderBy((string l) => l).ToArray());

		public override string DocumentSize
		{
			get
			{
				// With child rows, the text is "own + embedded", for example own records of 120
				// and 80 segments plus one child of 30 gives "200 + 30".
				if (base.HasItems)
				{
					// The mode is re-read from user settings on every get, so the text follows
					// setting changes once the binding is refreshed.
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
					{
						return $"{DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll)} + {base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetSegmentNumber())}";
					}
					if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
					{
						if (UserApplicationData.Instance.UseWeightedCounts)
						{
							WeightedCountsAccumulator weightedCountsAccumulator = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
							WeightedCountsAccumulator weightedCountsAccumulator2 = base.Items.Select((HierarchicalListViewItemViewModelBase i) => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
							// Either side shows "?" when its accumulator reports a missing
							// weighted value; otherwise the weighted total is shown with no
							// decimals.
							return string.Format("{0} + {1}", weightedCountsAccumulator.HasMissingValue ? "?" : weightedCountsAccumulator.WeightedWords.ToString("0"), weightedCountsAccumulator2.HasMissingValue ? "?" : weightedCountsAccumulator2.WeightedWords.ToString("0"));
						}
						return $"{DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll)} + {base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetWordNumber())}";
					}
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator weightedCountsAccumulator3 = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
						WeightedCountsAccumulator weightedCountsAccumulator4 = base.Items.Select((HierarchicalListViewItemViewModelBase i) => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
						return string.Format("{0} + {1}", weightedCountsAccumulator3.HasMissingValue ? "?" : weightedCountsAccumulator3.WeightedChars.ToString("0"), weightedCountsAccumulator4.HasMissingValue ? "?" : weightedCountsAccumulator4.WeightedChars.ToString("0"));
					}
					return $"{DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll)} + {base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetCharacterNumber())}";
				}
				// Without child rows, only the sum over this row's own records is shown.
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll).ToString();
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator weightedCountsAccumulator = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
						if (!weightedCountsAccumulator.HasMissingValue)
						{
							return weightedCountsAccumulator.WeightedWords.ToString("0");
						}
						return "?";
					}
					return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll).ToString();
				}
				if (UserApplicationData.Instance.UseWeightedCounts)
				{
					WeightedCountsAccumulator weightedCountsAccumulator2 = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
					if (!weightedCountsAccumulator2.HasMissingValue)
					{
						return weightedCountsAccumulator2.WeightedChars.ToString("0");
					}
					return "?";
				}
				return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll).ToString();
			}
		}

		public override string DocumentSizeTooltip
		{
			get
			{
				// Chooses one of ten resource format strings by mode, weighting and whether the
				// row has children. The "DocumentWithEmbeddedDocument" strings take the own and
				// embedded figures as two arguments, and the others take one.
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					if (!base.HasItems)
					{
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Document.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll));
					}
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.DocumentWithEmbeddedDocument.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll), base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetSegmentNumber()));
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						if (base.HasItems)
						{
							WeightedCountsAccumulator weightedCountsAccumulator = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
							WeightedCountsAccumulator weightedCountsAccumulator2 = base.Items.Select((HierarchicalListViewItemViewModelBase i) => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
							return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.DocumentWithEmbeddedDocument.Tooltip"), weightedCountsAccumulator.HasMissingValue ? "?" : weightedCountsAccumulator.WeightedWords.ToString("0"), weightedCountsAccumulator2.HasMissingValue ? "?" : weightedCountsAccumulator2.WeightedWords.ToString("0"));
						}
						WeightedCountsAccumulator weightedCountsAccumulator3 = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Document.Tooltip"), weightedCountsAccumulator3.HasMissingValue ? "?" : weightedCountsAccumulator3.WeightedWords.ToString("0"));
					}
					if (!base.HasItems)
					{
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Document.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll));
					}
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.DocumentWithEmbeddedDocument.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll), base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetWordNumber()));
				}
				if (UserApplicationData.Instance.UseWeightedCounts)
				{
					if (base.HasItems)
					{
						WeightedCountsAccumulator weightedCountsAccumulator4 = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
						WeightedCountsAccumulator weightedCountsAccumulator5 = base.Items.Select((HierarchicalListViewItemViewModelBase i) => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
						return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.DocumentWithEmbeddedDocument.Tooltip"), weightedCountsAccumulator4.HasMissingValue ? "?" : weightedCountsAccumulator4.WeightedChars.ToString("0"), weightedCountsAccumulator5.HasMissingValue ? "?" : weightedCountsAccumulator5.WeightedChars.ToString("0"));
					}
					WeightedCountsAccumulator weightedCountsAccumulator6 = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Document.Tooltip"), weightedCountsAccumulator6.HasMissingValue ? "?" : weightedCountsAccumulator6.WeightedChars.ToString("0"));
				}
				if (!base.HasItems)
				{
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Document.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll));
				}
				return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.DocumentWithEmbeddedDocument.Tooltip"), DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll), base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetCharacterNumber()));
			}
		}

		/// <summary>
		/// Recursive total: the row's own records plus every child's total, which in turn includes
		/// its own children. Each child is cast to ServerGroupedTranslationDocViewModel.
		/// </summary>
		protected override int GetSegmentNumber()
		{
			return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll) + base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetSegmentNumber());
		}

		protected override int GetWordNumber()
		{
			return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll) + base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetWordNumber());
		}

		protected override int GetCharacterNumber()
		{
			return DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll) + base.Items.Sum((HierarchicalListViewItemViewModelBase i) => (i as ServerGroupedTranslationDocViewModel).GetCharacterNumber());
		}

		/// <summary>
		/// Starts from an empty accumulator and adds the row's own records and then the children,
		/// so a missing value on either side shows in HasMissingValue.
		/// </summary>
		public override WeightedCountsAccumulator GetWeightedCounts()
		{
			WeightedCountsAccumulator result = new WeightedCountsAccumulator();
			result += DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
			result += base.Items.Select((HierarchicalListViewItemViewModelBase i) => i as ServerTranslationItemViewModelBase).SumWeightedCounts();
			return result;
		}

		/// <summary>
		/// All outputs start at zero or false, so a row with no records and no children reports 0
		/// of 0.
		/// </summary>
		public override void GetProgressValues(out int trCompletedItems, out int trTotalItems, out int r1CompletedItems, out int r1TotalItems, out int r2CompletedItems, out int r2TotalItems, out bool hasTrAssigned, out bool hasR1Assigned, out bool hasR2Assigned)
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
			foreach (ServerProjectTranslationDocInfo2 item in DocInfos)
			{
				// Each record's segment statistics are split into translator, first-reviewer and
				// second-reviewer completed and total counts, which are added to the running sums.
				TranslationsTabViewModelHelper.GetProgressValuesCore(item.DocumentInfo.SegmentStatistics, out var completedItems, out var totalItems, out var completedItems2, out var totalItems2, out var completedItems3, out var totalItems3);
				trCompletedItems += completedItems;
				trTotalItems += totalItems;
				r1CompletedItems += completedItems2;
				r1TotalItems += totalItems2;
				r2CompletedItems += completedItems3;
				r2TotalItems += totalItems3;
				// A role counts as assigned when any one of the row's own records has an id for
				// it.
				hasTrAssigned = hasTrAssigned || item.TranslatorId.HasValue;
				hasR1Assigned = hasR1Assigned || item.Reviewer1Id.HasValue;
				hasR2Assigned = hasR2Assigned || item.Reviewer2Id.HasValue;
			}
			foreach (ServerGroupedTranslationDocViewModel item2 in base.Items)
			{
				// Children add to the counts, but their assignment flags are discarded, so the
				// flags reflect only this row's records.
				item2.GetProgressValues(out var trCompletedItems2, out var trTotalItems2, out var r1CompletedItems2, out var r1TotalItems2, out var r2CompletedItems2, out var r2TotalItems2, out var hasTrAssigned2, out var hasR1Assigned2, out var hasR2Assigned2);
				trCompletedItems += trCompletedItems2;
				trTotalItems += trTotalItems2;
				r1CompletedItems += r1CompletedItems2;
				r1TotalItems += r1TotalItems2;
				r2CompletedItems += r2CompletedItems2;
				r2TotalItems += r2TotalItems2;
			}
		}

		/// <summary>
		/// Unlike the SizeIn properties, this sort key includes the child rows, through
		/// GetWeightedCounts and the recursive Get…Number methods.
		/// </summary>
		public int SortableDocumentSize
		{
			get
			{
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return GetSegmentNumber();
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						WeightedCountsAccumulator weightedCounts = GetWeightedCounts();
						// A missing weighted value becomes -1, so such rows sort below every real
						// size. Otherwise the value is rounded half away from zero, so 12.5
						// becomes 13.
						return (int)Math.Round(weightedCounts.HasMissingValue ? (-1.0) : ((double)weightedCounts.WeightedWords), MidpointRounding.AwayFromZero);
					}
					return GetWordNumber();
				}
				if (UserApplicationData.Instance.UseWeightedCounts)
				{
					WeightedCountsAccumulator weightedCounts2 = GetWeightedCounts();
					return (int)Math.Round(weightedCounts2.HasMissingValue ? (-1.0) : ((double)weightedCounts2.WeightedChars), MidpointRounding.AwayFromZero);
				}
				return GetCharacterNumber();
			}
		}

		public int SortableSegmentNumber => GetSegmentNumber();

		public int SortableWordNumber => GetWordNumber();

		public int SortableCharacterNumber => GetCharacterNumber();

		public double SortableProgress
		{
			get
			{
				// Makes sure the base class has filled progress before it is read.
				EnsureProgressIsSet();
				// Builds a single sort key in which second-reviewer progress dominates, then
				// first-reviewer, then translator. For example, R2 50, R1 100 and TR 75 give 50 +
				// 0.1 + 0.000075 = 50.100075. The order holds as long as R1 and TR stay below
				// 1000.
				return (double)progress.Reviewer2ProgressValue + (double)progress.Reviewer1ProgressValue / 1000.0 + (double)progress.TranslatorProgressValue / 1000000.0;
			}
		}

		public double SortableTRProgress
		{
			get
			{
				EnsureProgressIsSet();
				return progress.TranslatorProgressValue;
			}
		}

		public double SortableR1Progress
		{
			get
			{
				EnsureProgressIsSet();
				return progress.Reviewer1ProgressValue;
			}
		}

		public double SortableR2Progress
		{
			get
			{
				EnsureProgressIsSet();
				return progress.Reviewer2ProgressValue;
			}
		}

		/// <summary>
		/// True when at least one child is not a division row, so rows whose only children are
		/// divisions count as having no embedded objects.
		/// </summary>
		public virtual bool SortableHasEmbeddedObjects => base.Items.Any((HierarchicalListViewItemViewModelBase i) => !(i is ServerTranslationDocDivisionViewModel));

		/// <summary>
		/// Picks the matching SizeIn property by the same mode and weighting choice as
		/// DocumentSize, but counts only this row's own records.
		/// </summary>
		public virtual int SizeInCurrentUnit
		{
			get
			{
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Segment)
				{
					return SizeInSegments;
				}
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.Word)
				{
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						return SizeInWeightedWords;
					}
					return SizeInWords;
				}
				if (UserApplicationData.Instance.UseWeightedCounts)
				{
					return SizeInWeightedCharacters;
				}
				return SizeInCharacters;
			}
		}

		public virtual int SizeInSegments => DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.SegmentsAll);

		public virtual int SizeInWords => DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.WordsAll);

		/// <summary>
		/// Returns -1 when any record lacks a weighted value. Otherwise the weighted word total is
		/// rounded half away from zero.
		/// </summary>
		public virtual int SizeInWeightedWords
		{
			get
			{
				WeightedCountsAccumulator weightedCountsAccumulator = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
				if (!weightedCountsAccumulator.HasMissingValue)
				{
					return (int)Math.Round(weightedCountsAccumulator.WeightedWords, MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		public virtual int SizeInCharacters => DocInfos.Sum((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo.SegmentStatistics.CharsAll);

		/// <summary>
		/// Works like SizeInWeightedWords but on weighted characters, with -1 for a missing value.
		/// </summary>
		public virtual int SizeInWeightedCharacters
		{
			get
			{
				WeightedCountsAccumulator weightedCountsAccumulator = DocInfos.Select((ServerProjectTranslationDocInfo2 d) => d.DocumentInfo).SumWeightedCounts();
				if (!weightedCountsAccumulator.HasMissingValue)
				{
					return (int)Math.Round(weightedCountsAccumulator.WeightedChars, MidpointRounding.AwayFromZero);
				}
				return -1;
			}
		}

		/// <summary>
		/// Filter name of the first record only.
		/// </summary>
		public string FilterName => DocInfos[0].FilterName;

		/// <summary>
		/// Explicit interface implementation that hands the base class's package name to
		/// ITranslatableItem callers.
		/// </summary>
		string ITranslatableItem.PackageName => base.PackageName;
	}
}
