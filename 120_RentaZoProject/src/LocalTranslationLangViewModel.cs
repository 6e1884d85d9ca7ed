/*
 * Represents a language node in the local translation list, showing the language's display name
 * and keeping the Language object as its model. The size tooltip follows the same mode choice as
 * the folder node but with Language templates: segment, word or character count, each weighted or
 * plain as the user settings say.
 */
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using RentaZo.CoreStructures;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project
{
	internal class LocalTranslationLangViewModel : LocalTranslationItemViewModelBase
	{
		/// <summary>
		/// The display name is passed twice to the base and the Language itself becomes the model;
		/// a null language throws here when DisplayName is read.
		/// </summary>
		public LocalTranslationLangViewModel(Language language)
			: base(language.DisplayName, language.DisplayName, false, NodeTypeEnum.Language, language)
		{
		}

		public Language Language
		{
			// Returns null instead of throwing if the model is not a Language.
			get { return this.model as Language; }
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
                    string name = RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Language.Tooltip");
					return string.Format(name, this.GetSegmentNumber());
				}

                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.WordNumber)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        WeightedCountsAccumulator weightedWordCounts = this.GetWeightedCounts();

                        // When the accumulator reports a missing value, "?" replaces the number so
                        // no partial total is shown.
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Language.Tooltip"),
                            (weightedWordCounts.HasMissingValue) ? "?" : weightedWordCounts.WeightedWords.ToString("0"));
                    }
                    else
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Language.Tooltip"), this.GetWordNumber());
                    }
				}

                //Character count mode
                if (UserApplicationData.Instance.UseWeightedCounts)
                {
                    WeightedCountsAccumulator weightedCharCounts = this.GetWeightedCounts();

                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Language.Tooltip"),
                        (weightedCharCounts.HasMissingValue) ? "?" : weightedCharCounts.WeightedChars.ToString("0"));
                }
                else
                {
				    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Language.Tooltip"), this.GetCharacterNumber());
                }
			}
		}
	}
}
