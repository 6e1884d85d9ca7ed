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
		/// Created once at type initialization; the private constructor prevents further instances.
		/// </summary>
		static EditBoxTextProvider instance = new EditBoxTextProvider();

		/// <summary>
		/// This class is a singleton.
		/// </summary>
		public static EditBoxTextProvider Instance { get { return instance; } }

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
			// Every Texts value must have a case here, otherwise the lookup throws at run time
			// instead of returning an empty text.
			switch ( what )
			{
				case Texts.Type:
					// Undo messages are resolved on every call rather than cached, so they follow
					// the current resource manager state.
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Type" );
				case Texts.Delete:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Delete" );
				case Texts.DeleteSelection:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.DeleteSelection" );
				case Texts.DeleteWord:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.DeleteWord" );
				case Texts.Cut:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Cut" );
				case Texts.Paste:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Paste" );
				case Texts.Move:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Move" );
				case Texts.AutoFormat:
					// AutoFormat is served by the "Format" resource key, not an "AutoFormat" one.
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Format" );
				case Texts.Drop:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Drop" );
				case Texts.AutoCorrect:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoCorrect" );
				case Texts.AutoComplete:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoComplete" );
				case Texts.AutoPick:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.AutoPick" );
				case Texts.Replace:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.Replace" );
				case Texts.IME:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.IME" );
				case Texts.ToggleCase:
					return RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.Edit.ToggleCase" );
                case Texts.AcceptChanged:
                    // AcceptChanged and RejectChanged map to the keys "Accepted" and "Rejected".
                    return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Edit.Accepted");
                case Texts.RejectChanged:
                    return RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.Edit.Rejected");

                // Tooltip
                case Texts.TrackChanges_Inserted_Now:
                    // Tooltip texts for tracked insertions, chosen by how long ago the change was
                    // made: now, minutes, hours and minutes, or a date and time.
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.Now" );
                case Texts.TrackChanges_Inserted_FewMinutes:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.MinsAgo" );
                case Texts.TrackChanges_Inserted_HourAndMinutes:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.HoursMinsAgo" );
                case Texts.TrackChanges_Inserted_OnDatesAt:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Inserted.OnAt" );

                // Same four time ranges as for insertions, with the deletion wording.
                case Texts.TrackChanges_Deleted_Now:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.Now" );
                case Texts.TrackChanges_Deleted_FewMinutes:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.MinsAgo" );
                case Texts.TrackChanges_Deleted_HourAndMinutes:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.HoursMinsAgo" );
                case Texts.TrackChanges_Deleted_OnDatesAt:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Deleted.OnAt" );

                // Single tooltip text used when all versions are compared.
                case Texts.TrackChanges_Compare_AllVersions:
                    return RentaZoResourceManager.Instance.GetTrickyString( "TrackChangesTooltip.Compare.Versions" );

			}

			// Reached only for a Texts value without a case above, e.g. one newly added to the
			// enum; the exception makes such a gap show up at once.
			throw new InvalidOperationException( "Forgotten text ID" );
		}
	}
}
