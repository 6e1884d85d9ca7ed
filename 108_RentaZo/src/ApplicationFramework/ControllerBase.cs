namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// Base class for controller objects.
	/// Holds the command sender and updates the state of its command bindings.
	/// </summary>
	public abstract class ControllerBase
	{
		#region protected

		/// <summary>
		/// May be null; the safeSet helpers then do nothing, but supportsCommand does not check it.
		/// </summary>
		protected CommandControl sender;

		protected void safeSetEnabledCommandBinding(string commandId, bool isEnabled)
		{
			if (null == sender)
				return;

			// A command id with no binding is ignored, so a controller can set state for commands
			// its sender does not offer.
			CommandBinding binding = sender.CommandBindingTable[commandId];
			if (null != binding)
				binding.IsEnabled = isEnabled;
		}

		protected void safeSetCheckedCommandBinding(string commandId, bool isChecked)
		{
			if (null == sender)
				return;

			CommandBinding binding = sender.CommandBindingTable[commandId];
			if (null != binding)
				binding.IsChecked = isChecked;
		}

		// sets IsHidden on the command bindings
		protected void safeSetVisibleCommandBinding(string commandId, bool isVisible)
		{
			if (null == sender)
				return;

			CommandBinding binding = sender.CommandBindingTable[commandId];
			if (null != binding)
				binding.IsHidden = !isVisible;
		}

		/// <summary>
		/// A null sender throws NullReferenceException here, unlike in the safeSet helpers.
		/// </summary>
		protected bool supportsCommand(string commandId)
		{
			return null != sender.CommandBindingTable[commandId];
		}

		#endregion
	}
}
