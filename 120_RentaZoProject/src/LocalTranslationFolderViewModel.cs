/*
 * Represents a folder node in the local translation list, with the folder path used as display
 * text, model and the other string argument of the base node. Its size and progress columns are
 * bound, and its size tooltip picks a localized folder template by progress calculation mode and
 * weighted-count setting, filled from counts the base class supplies.
 */
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project
{
	internal class LocalTranslationFolderViewModel : LocalTranslationItemViewModelBase
	{
		private readonly HierarchicalListViewFolderIdentifier folderIdentifier;

		/// <summary>
		/// The same path goes into three base arguments; the identifier is only stored and handed
		/// back through FolderIdentifier.
		/// </summary>
		public LocalTranslationFolderViewModel(string path, HierarchicalListViewFolderIdentifier folderIdentifier)
			: base(path, path, false, NodeTypeEnum.Folder, path)
		{
			this.folderIdentifier = folderIdentifier;
		}

		public string Path
		{
			// The constructor passes the path as the model, so this returns it; the as cast yields
			// null rather than throwing if the model is not a string.
			get { return this.model as string; }
		}

		public HierarchicalListViewFolderIdentifier FolderIdentifier
		{
			get { return this.folderIdentifier; }
		}

		public override bool BindDocumentSizeColumn
		{
			get { return true; }
		}

		public override bool BindProgressColumn
		{
			get { return true; }
		}

		public override string DocumentSizeTooltip
		{
			get
			{
				if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.SegmentNumber)
                {
                    string name = RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Folder.Tooltip");
					return string.Format(name, this.GetSegmentNumber());
				}
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.WordNumber)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        WeightedCountsAccumulator weightedWordCounts = this.GetWeightedCounts();

                        // Weighted totals print as a whole number through the "0" format, so 12.6
                        // becomes 13, or as "?" when the accumulator reports a missing value.
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Folder.Tooltip"),
                            (weightedWordCounts.HasMissingValue) ? "?" : weightedWordCounts.WeightedWords.ToString("0"));
                    }
                    else
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Folder.Tooltip"), this.GetWordNumber());
                    }
				}
                // Any mode other than segment or word count ends up here and is treated as
                // character counting.
                if (UserApplicationData.Instance.UseWeightedCounts)
                {
                    WeightedCountsAccumulator weightedCharCounts = this.GetWeightedCounts();

                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Folder.Tooltip"),
                        (weightedCharCounts.HasMissingValue) ? "?" : weightedCharCounts.WeightedChars.ToString("0"));
                }
                else
                {
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Folder.Tooltip"), this.GetCharacterNumber());
                }
			}
		}
	}
}
