/*
 * Builds and caches the color map and text-decoration flags used by the segment compare control.
 * Instance calls init the first time it is read, and again after Reset has cleared the cache. init
 * fills a dictionary that maps each EditBox color slot to a fixed color, a user editbox option or
 * a compare-box layout setting, then wraps it in an EditBoxAppearanceOptions. SignalChange only
 * raises TranslationGridAppearanceChanged and does not clear the cache, so call Reset before
 * SignalChange if handlers that read Instance are to see the new settings.
 */
using RentaZo.Controls.Application.UserSettings;
using System.Collections.Generic;
using System.Drawing;

namespace RentaZo.Controls
{
	public static class SegmentCompareControlAppearance
	{
		/// <summary>
		/// Shared by all callers. Null means the options have not been built yet or were dropped by
		/// Reset.
		/// </summary>
		private static EditBoxAppearanceOptions theAppearance = null;

		public delegate void SegmentCompareControlAppearanceChangedHandler();
		/// <summary>
		/// The event is static, so handlers stay subscribed across Reset and rebuilds. It is raised
		/// only by SignalChange, and handlers get no arguments.
		/// </summary>
		public static event SegmentCompareControlAppearanceChangedHandler TranslationGridAppearanceChanged;

		/// <summary>
		/// Returns the same object on every read until Reset runs. The first read after that
		/// rebuilds it from whatever the settings hold at that moment.
		/// </summary>
		public static EditBoxAppearanceOptions Instance
		{
			get
			{
				if( theAppearance == null )
					init();

				return theAppearance;
			}
		}

		/// <summary>
		/// Drops the cache without notifying anyone. The values are rebuilt lazily on the next
		/// Instance read, not here.
		/// </summary>
		public static void Reset()
		{
			theAppearance = null;
		}

		/// <summary>
		/// Notifies all instances that appearance settings are changed
		/// </summary>
		public static void SignalChange()
		{
			// The null check is needed because invoking an event with no subscribers throws
			// NullReferenceException.
			if( TranslationGridAppearanceChanged != null )
				TranslationGridAppearanceChanged();
		}

		/// <summary>
		/// This method is public and replaces the cached object unconditionally, so calling it
		/// directly also rebuilds the options.
		/// </summary>
		public static void init()
		{
			// The option values are read once at build time. Later changes to the user options are
			// not seen until the cache is rebuilt.
			EditboxOptions ebo = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance;
			// The indexer assignment is used rather than Add, so assigning the same key twice
			// overwrites the earlier value instead of throwing.
			Dictionary<EditBox.EditBoxColors, Color> ap = new Dictionary<EditBox.EditBoxColors, Color>();

			ap[EditBox.EditBoxColors.FgColor] = SystemColors.Window;
			ap[EditBox.EditBoxColors.TrImported] = Color.FromArgb( 200, 235, 255 );
			ap[EditBox.EditBoxColors.TrTargetDisabled] = Color.FromArgb( 240, 240, 240 );
			ap[EditBox.EditBoxColors.WarnFg] = Color.FromArgb( 190, 225, 245 );								// Warn/failed -> if/when the verification on confirm fails
			ap[EditBox.EditBoxColors.Confirmed] = Color.FromArgb( 192, 255, 192 );
			ap[EditBox.EditBoxColors.Fixed] = ebo.AlternatingRowsFixedColor;
			ap[EditBox.EditBoxColors.PassiveSelection] = SystemColors.Control;
			// AdStatHit and analysisHitColorTM (set further down) both take TMHitColorLite, so one
			// user setting drives both slots.
			ap[EditBox.EditBoxColors.AdStatHit] = EditboxOptions.Instance.ExtendedAppearanceOptions40.TMHitColorLite;   // AdStatHit -> analysis table
			ap[EditBox.EditBoxColors.Text] = ebo.TextColorArgb;
			ap[EditBox.EditBoxColors.analysisHitColorTB] = EditboxOptions.Instance.ExtendedAppearanceOptions40.TBHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorAutoSubst] = EditboxOptions.Instance.ExtendedAppearanceOptions40.AutoHitColorLite;
			ap[EditBox.EditBoxColors.analysisNonTranslatableColorBK] = EditboxOptions.Instance.ExtendedAppearanceOptions40.NonTransColorLite;

			ap[EditBox.EditBoxColors.InlineTagHitNoTagQA] = Color.Orange;
			ap[EditBox.EditBoxColors.InlineTagInSourceNotInTarget] = Color.Red;
			ap[EditBox.EditBoxColors.SourceLoc] = Color.LightCyan;
			ap[EditBox.EditBoxColors.InlineTagMistagged] = Color.FromArgb( 255, 70, 40 );
			ap[EditBox.EditBoxColors.LoctagHit] = Color.FromArgb( 100, 220, 230 );
			ap[EditBox.EditBoxColors.MarkupHit] = Color.FromArgb( 255, 175, 100 );
			ap[EditBox.EditBoxColors.VerificationError] = Color.FromArgb( 246, 114, 114 );
			ap[EditBox.EditBoxColors.NonTranslatableFG] = Color.FromArgb( 51, 220, 150 );

			ap[EditBox.EditBoxColors.analysisHitColorLSC] = EditboxOptions.Instance.ExtendedAppearanceOptions40.LSCHitColor;
			ap[EditBox.EditBoxColors.analysisHitColorSubseg] = EditboxOptions.Instance.ExtendedAppearanceOptions40.FragHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorTM] = EditboxOptions.Instance.ExtendedAppearanceOptions40.TMHitColorLite;
			ap[EditBox.EditBoxColors.NonTranslatableBK] = Color.FromArgb( 51, 220, 150 );

			ap[EditBox.EditBoxColors.InlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.InlineTagCisLisTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.ITagTextColor] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.ITagBackColor] = ebo.ITagFillColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagText] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagFillColor] = ebo.SpecialITagFillColor;

			// The deletion and insertion styles of these layout settings feed many slots below and
			// also decide both decoration flags passed to the constructor.
			CompareBoxLayoutSettings cbls = MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware;
			// Every slot in this block takes the deletion foreground, so changing that one setting
			// also recolors the Null* and AvailableText slots.
			ap[EditBox.EditBoxColors.TrackChangesDelFg] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesTableDeleteFg] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesStructuralDelete] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.NullUnavailableText] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.NullSelect] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.NullAvailable] = cbls.TrackChangesViewDeletion.ForegroundColor;
			ap[EditBox.EditBoxColors.AvailableText] = cbls.TrackChangesViewDeletion.ForegroundColor;
			
			// The insertion foreground is shared with all of the BoundPaste* foreground slots in
			// this block.
			ap[EditBox.EditBoxColors.TrackChangesInsFg] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesTableInsertFg] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.TrackChangesStructuralInsert] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.BoundPasteError] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.BoundPasteOnBoundary] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.BoundPasteFromOtherEditBox] = cbls.TrackChangesViewInsertion.ForegroundColor;
			ap[EditBox.EditBoxColors.BoundPasteFromUnknown] = cbls.TrackChangesViewInsertion.ForegroundColor;

			// The deletion background also colors Separator and the NullUnavailable and
			// NullSelect2/3 slots.
			ap[EditBox.EditBoxColors.TrackChangesDelBk] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.TrackChangesTableDeleteBk] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.TrackChangesStructuralDeleteBK] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.NullUnavailable] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.NullSelect2] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.NullSelect3] = cbls.TrackChangesViewDeletion.BackgroundColor;
			ap[EditBox.EditBoxColors.Separator] = cbls.TrackChangesViewDeletion.BackgroundColor;

			// The insertion background also colors the Bound* background slots.
			ap[EditBox.EditBoxColors.TrackChangesInsBk] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.TrackChangesTableInsertBk] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.TrackChangesStructuralInsertBK] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.BoundUnpasteable] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.BoundPasteable] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.BoundPasteFromThisEditBox] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.BoundPasteOnBoundaryBK] = cbls.TrackChangesViewInsertion.BackgroundColor;
			ap[EditBox.EditBoxColors.BoundPasteFromUnknownBK] = cbls.TrackChangesViewInsertion.BackgroundColor;

			ap[EditBox.EditBoxColors.SuggestionColor] = Color.FromArgb( 255, 159, 130 );
			ap[EditBox.EditBoxColors.MultipleChoice] = Color.FromArgb( 199, 188, 191 );

			// Each flag is true only for the one matching style: strikethrough for deletions,
			// underline for insertions. Any other TextStyle value yields false.
			theAppearance = new EditBoxAppearanceOptions(
				ap,
				cbls.TrackChangesViewDeletion.TextStyle == CompareBoxLayoutSettings.TextDecorationStyles.Strikethrough,
				cbls.TrackChangesViewInsertion.TextStyle == CompareBoxLayoutSettings.TextDecorationStyles.Underlined );
		}
	}
}
