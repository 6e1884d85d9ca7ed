/*
 * Base class for command controllers. A derived class assigns sender, and the helpers look up a
 * command ID in sender's CommandBindingTable; if a binding exists, they set its enabled, checked
 * or hidden state. Hidden is the inverse of the visible flag passed in, and the setters do nothing
 * if sender or the binding is null.
 */
namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// This class is a base class of the AppCommand controllers
	/// </summary>
	public abstract class ControllerBase
	{

		protected MainWindowCommandControl sender = null;

		protected void safeSetEnabledCommandBinding( string commandId, bool isEnabled )
		{
			if ( sender == null ) return;
			CommandBinding binding = sender.CommandBindingTable[ commandId ];
			if ( binding != null )
				binding.IsEnabled = isEnabled;
		}

		protected void safeSetCheckedCommandBinding( string commandId, bool isChecked )
		{
			if ( sender == null ) return;
			CommandBinding binding = sender.CommandBindingTable[ commandId ];
			if ( binding != null )
				binding.IsChecked = isChecked;
		}

		protected void safeSetVisibleCommandBinding( string commandId, bool isVisible )
		{
			if ( sender == null ) return;
			CommandBinding binding = sender.CommandBindingTable[ commandId ];
			if ( binding != null )
				binding.IsHidden = !isVisible;
		}

		/// <summary>
		/// Unlike the setters, this method does not check sender for null, so call it only after
		/// sender has been assigned.
		/// </summary>
		protected bool supportsCommand( string commandId )
		{
			return sender.CommandBindingTable[ commandId ] != null;
		}
	}
}
