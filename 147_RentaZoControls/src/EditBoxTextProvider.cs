/*
 * Maps each text ID the edit box requests to a localized string, looked up by a fixed resource key
 * through the shared RentaZo resource manager. One instance is created when the type is first used
 * and handed out through the static Instance property. The private constructor stops other code
 * from making more. Undo messages use keys under UndoMessage.Edit and tooltip texts use keys under
 * TrackChangesTooltip. An ID without a case ends in an exception instead of a default string.
 */
using RentaZo.Controls.EditBox;
using RentaZo.Common;
using System;

namespace RentaZo.Controls
{

	/// <summary>
	/// Provides text for the control.
	/// </summary>
	public class EditBoxTextProvider : ITextProvider
	{
		/// <summary>
		/// Built by a static field initializer, so it exists before Instance is first read;
		/// Instance never returns null and needs no locking.
		/// </summary>
		static EditBoxTextProvider instance = new EditBoxTextProvider();

		/// <summary>
		/// This class is a singleton.
		/// </summary>
		public static EditBoxTextProvider Instance { get { return instance; } }

		/// <summary>
		/// Private, so Instance is the only way other code can reach a provider.
		/// </summary>
		EditBoxTextProvider()
		{
		}

		/// <summary>
		/// Returns the correct text for the specified text ID.
		/// </summary>
		/// <param name="what">Text ID</param>
		/// <returns>The text of the specified ID.</returns>
		public string GetText( Texts what )
		{
			// Each case returns straight away, so no case needs a break; control reaches the code
			// after the switch only for an ID with no case.
			switch ( what )
			{
				case Texts.URType:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Type" );
				case Texts.URDelete:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Delete" );
				case Texts.URDeleteSelection:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.DeleteSelection" );
				case Texts.URDeleteWord:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.DeleteWord" );
				case Texts.URCut:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Cut" );
				case Texts.URPaste:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Paste" );
				case Texts.URMove:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Move" );
				case Texts.URFormat:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Format" );
				case Texts.URDrop:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Drop" );
				case Texts.URAutoCorrect:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoCorrect" );
				case Texts.URAutoComplete:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoComplete" );
				case Texts.URAutoPick:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoPick" );
				case Texts.URReplace:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Replace" );
				case Texts.URIME:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.IME" );
				case Texts.URToggleCase:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.ToggleCase" );
                case Texts.URAccept:
                    // The key ends in Accepted, not Accept, and URReject below uses Rejected, so a
                    // key cannot always be built from the ID name.
                    return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Edit.Accepted");
                case Texts.URReject:
                    return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Edit.Rejected");

                // Tooltip
                case Texts.TrChTTInsNow:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.Now" );
                case Texts.TrChTTInsMinsAgo:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.MinsAgo" );
                case Texts.TrChTTInsHoursMinsAgo:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.HoursMinsAgo" );
                case Texts.TrChTTInsDateTime:
                    // The DateTime ID maps to a key ending in OnAt; the deleted-text group below
                    // follows the same pattern.
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.OnAt" );

                case Texts.TrChTTDelNow:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.Now" );
                case Texts.TrChTTDelMinsAgo:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.MinsAgo" );
                case Texts.TrChTTDelHoursMinsAgo:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.HoursMinsAgo" );
                case Texts.TrChTTDelDateTime:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.OnAt" );

                case Texts.TrChTTCompareVersions:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Compare.Versions" );

			}

			// Throwing instead of returning null or an empty string makes an ID added to Texts
			// without a case here fail at its first lookup.
			throw new InvalidOperationException( "Forgotten text ID" );
		}
	}
}
