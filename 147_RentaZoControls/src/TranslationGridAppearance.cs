using RentaZo.Controls.Application.UserSettings;
using System.Collections.Generic;
using System.Drawing;

namespace RentaZo.Controls
{
	/// <summary>
	/// Lazily built color table of the translation grids (translation, reference and TM editing grids), from the
	/// user's edit box options and the track-changes layout. Written from its callers, in the form of the other
	/// appearance tables (SegmentCompareControlAppearance, TMEditAppearance).
	/// </summary>
	public static class TranslationGridAppearance
	{
		private static EditBoxAppearanceOptions theAppearance = null;

		public delegate void TranslationGridAppearanceChangedHandler();
		public static event TranslationGridAppearanceChangedHandler TranslationGridAppearanceChanged;

		public static EditBoxAppearanceOptions Instance
		{
			get
			{
				if( theAppearance == null )
					init();

				return theAppearance;
			}
		}

		public static void Reset()
		{
			theAppearance = null;
		}

		/// <summary>
		/// Notifies all grids that appearance settings are changed
		/// </summary>
		public static void SignalChange()
		{
			if( TranslationGridAppearanceChanged != null )
				TranslationGridAppearanceChanged();
		}

		public static void init()
		{
			EditboxOptions ebo = EditboxOptions.Instance;
			Dictionary<EditBox.EditBoxColors, Color> ap = new Dictionary<EditBox.EditBoxColors, Color>();

			ap[EditBox.EditBoxColors.FgColor] = SystemColors.Window;
			ap[EditBox.EditBoxColors.Fixed] = ebo.AlternatingRowsFixedColor;
			ap[EditBox.EditBoxColors.PassiveSelection] = SystemColors.Control;
			// The read-only rows' boxes (concordance hits): their label and active-row backgrounds.
			ap[EditBox.EditBoxColors.LabelBackground] = SystemColors.Control;
			ap[EditBox.EditBoxColors.ActiveBackground] = SystemColors.Info;
			ap[EditBox.EditBoxColors.Text] = ebo.TextColorArgb;
			ap[EditBox.EditBoxColors.analysisHitColorTM] = ebo.ExtendedAppearanceOptions40.TMHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorTB] = ebo.ExtendedAppearanceOptions40.TBHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorAutoSubst] = ebo.ExtendedAppearanceOptions40.AutoHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorLSC] = ebo.ExtendedAppearanceOptions40.LSCHitColor;
			ap[EditBox.EditBoxColors.analysisHitColorSubseg] = ebo.ExtendedAppearanceOptions40.FragHitColorLite;
			ap[EditBox.EditBoxColors.analysisNonTranslatableColorBK] = ebo.ExtendedAppearanceOptions40.NonTransColorLite;
			ap[EditBox.EditBoxColors.InlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.InlineTagCisLisTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.ITagTextColor] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.ITagBackColor] = ebo.ITagFillColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagText] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagFillColor] = ebo.SpecialITagFillColor;

			CompareBoxLayoutSettings cbls = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;
			ap[EditBox.EditBoxColors.TrackChangesDelFg] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesDelBk] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.TrackChangesInsFg] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesInsBk] = cbls.TrackChangesViewInsertion.BackgroundColor;

			theAppearance = new EditBoxAppearanceOptions(
				ap,
				cbls.TrackChangesViewDeletion.TextStyle == CompareBoxLayoutSettings.TextDecorationStyles.Strikethrough,
				cbls.TrackChangesViewInsertion.TextStyle == CompareBoxLayoutSettings.TextDecorationStyles.Underlined );
		}
	}
}
