/*
 * Builds and caches the color map used for the TM edit appearance. Instance calls init on first
 * use or after Reset, and SignalChange only raises TMEditAppearanceChanged. Compared with the
 * segment compare appearance, it sets fewer slots: there are no track-changes or bound-paste
 * entries, and it reads no layout settings. It also passes both decoration flags as true
 * regardless of user settings.
 */
using RentaZo.Controls.Application.UserSettings;
using System.Drawing;

namespace RentaZo.Controls
{
	public class TMEditAppearance
	{
		/// <summary>
		/// Null means the options have not been built yet or were cleared by Reset.
		/// </summary>
		private static EditBoxAppearanceOptions theAppearance = null;

		public delegate void TMEditAppearanceAppearanceChangedHandler();
		public static event TMEditAppearanceAppearanceChangedHandler TMEditAppearanceChanged;

		/// <summary>
		/// Returns the same object until Reset is called, then rebuilds it from the current editbox
		/// options on the next read.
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
		/// Clears the cache only. Call it before SignalChange so handlers that read Instance see
		/// rebuilt values.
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
			// The null check avoids invoking an event that has no subscribers.
			if( TMEditAppearanceChanged != null )
				TMEditAppearanceChanged();
		}

		public static void init()
		{
			EditboxOptions ebo = RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance;
			// Slots that are never assigned here are simply absent from the map handed to
			// EditBoxAppearanceOptions.
			System.Collections.Generic.Dictionary<EditBox.EditBoxColors, Color> ap = new System.Collections.Generic.Dictionary<EditBox.EditBoxColors, Color>();
			ap[EditBox.EditBoxColors.FgColor] = SystemColors.Window;
			ap[EditBox.EditBoxColors.TrImported] = Color.FromArgb( 254, 239, 232 );
			ap[EditBox.EditBoxColors.TrTargetDisabled] = Color.FromArgb( 238, 212, 204 );
			ap[EditBox.EditBoxColors.WarnFg] = Color.FromArgb( 200, 235, 255 );								// Warn/failed -> if/when the verification on confirm fails
			ap[EditBox.EditBoxColors.Confirmed] = Color.FromArgb( 220, 220, 220 );
			ap[EditBox.EditBoxColors.PassiveSelection] = Color.FromArgb( 229, 241, 214 );
			ap[EditBox.EditBoxColors.Text] = ebo.TextColorArgb;
			ap[EditBox.EditBoxColors.analysisHitColorTB] = EditboxOptions.Instance.ExtendedAppearanceOptions40.TBHitColorLite;
			ap[EditBox.EditBoxColors.analysisHitColorAutoSubst] = EditboxOptions.Instance.ExtendedAppearanceOptions40.AutoHitColorLite;
			ap[EditBox.EditBoxColors.analysisNonTranslatableColorBK] = EditboxOptions.Instance.ExtendedAppearanceOptions40.NonTransColorLite;

			ap[EditBox.EditBoxColors.InlineTagHitNoTagQA] = Color.Orange;
			ap[EditBox.EditBoxColors.InlineTagInSourceNotInTarget] = Color.Red;
			ap[EditBox.EditBoxColors.SourceLoc] = Color.LightCyan;
			ap[EditBox.EditBoxColors.InlineTagMistagged] = Color.FromArgb( 220, 50, 10 );
			ap[EditBox.EditBoxColors.LoctagHit] = Color.FromArgb( 100, 220, 230 );
			ap[EditBox.EditBoxColors.MarkupHit] = Color.FromArgb( 255, 175, 100 );
			ap[EditBox.EditBoxColors.VerificationError] = Color.FromArgb( 246, 114, 114 );
			ap[EditBox.EditBoxColors.NonTranslatableFG] = Color.FromArgb( 51, 220, 150 );

			ap[EditBox.EditBoxColors.analysisHitColorLSC] = EditboxOptions.Instance.ExtendedAppearanceOptions40.LSCHitColor;
			ap[EditBox.EditBoxColors.analysisHitColorSubseg] = EditboxOptions.Instance.ExtendedAppearanceOptions40.FragHitColorLite;

			ap[EditBox.EditBoxColors.NonTranslatableBK] = Color.FromArgb( 51, 220, 150 );

			ap[EditBox.EditBoxColors.InlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.InlineTagCisLisTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.ITagTextColor] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.ITagBackColor] = ebo.ITagFillColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTag] = ebo.TagColorArgb;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagText] = ebo.ITagTextColor;
			ap[EditBox.EditBoxColors.SpecialInlineTagTagFillColor] = ebo.SpecialITagFillColor;

			// Both flags are fixed at true, so the layout TextStyle settings have no effect on
			// this appearance.
			theAppearance = new EditBoxAppearanceOptions( ap,true, true );
		}
	}
}
