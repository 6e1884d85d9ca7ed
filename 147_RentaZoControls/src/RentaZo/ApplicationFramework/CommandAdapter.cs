/*
 * Bridges a Command to a UI element by subscribing, in the constructor, to every change event the
 * command raises. Each event is caught by a private wrapper that packs the work into a lambda and
 * passes it to asyncInvokeOnUIElement, which each subclass implements for its element's UI thread.
 * The lambda then calls the protected Handle method that the subclass overrides. Enable and hidden
 * changes must be handled by every subclass, while the other changes do nothing by default.
 * Unsubscribe undoes all of this when the UI element goes away.
 */
using System;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using Bridarix.Utils;
using System.Windows.Forms;
using System.Windows.Controls;

namespace RentaZo.ApplicationFramework
{
	public abstract class CommandAdapter
	{
		/// <summary>
		/// The command being adapted. Subclasses call Execute on it from their click handlers, and
		/// Unsubscribe sets it to null.
		/// </summary>
		protected Command command;

		protected CommandAdapter(Command command)
		{
			this.command = command; // remember, might need to call it back

			// The private wrappers are subscribed instead of the overridable handlers, so every
			// notification passes through asyncInvokeOnUIElement before a subclass touches its
			// element.
			command.EnableChanged += new Command.EnableChangedEventHandler(handleEnableChangedEventAsync);
			command.CheckedChanged += new Command.CheckedChangedEventHandler(handleCheckedChangedEventAsync);
			command.HiddenChanged += new Command.HiddenChangedEventHandler(handleHiddenChangedEventAsync);
			command.ShortcutKeyTextChanged += new Command.ShortcutKeyTextChangedEventHandler(handleShortcutKeyTextChangedEventAsync);
			command.CaptionChanged += new Command.CaptionChangedEventHandler(handleCaptionChangedEventAsync);
			command.TooltipChanged += new Command.TooltipChangedEventHandler(handleTooltipChangedEventAsync);
			command.IconChanged += new Command.IconChangedEventHandler(handleIconChangedEventAsync);
			command.Releasing += HandleReleasingEvent;
			command.SizeChanged += handleSizeChangedEventHandler;
		}

		private void handleSizeChangedEventHandler(object sender, RibbonItemStyles size)
		{
			asyncInvokeOnUIElement(() => handleSizeChangedEvent(sender, size));
		}

		/// <summary>
		/// Removal works because delegates built from the same instance method and target compare
		/// equal, so each of the nine subscriptions made in the constructor is detached.
		/// </summary>
		protected void Unsubscribe()
		{
			command.EnableChanged -= new Command.EnableChangedEventHandler(handleEnableChangedEventAsync);
			command.CheckedChanged -= new Command.CheckedChangedEventHandler(handleCheckedChangedEventAsync);
			command.HiddenChanged -= new Command.HiddenChangedEventHandler(handleHiddenChangedEventAsync);
			command.ShortcutKeyTextChanged -= new Command.ShortcutKeyTextChangedEventHandler(handleShortcutKeyTextChangedEventAsync);
			command.CaptionChanged -= new Command.CaptionChangedEventHandler(handleCaptionChangedEventAsync);
			command.TooltipChanged -= new Command.TooltipChangedEventHandler(handleTooltipChangedEventAsync);
			command.IconChanged -= new Command.IconChangedEventHandler(handleIconChangedEventAsync);
			command.Releasing -= HandleReleasingEvent;
			command.SizeChanged -= handleSizeChangedEventHandler;
			// Once this is cleared, the adapter can no longer execute the command, so call this
			// only when the UI element is being torn down.
			command = null;
		}

		protected virtual void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e) { }

		protected virtual void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText) { }

		protected virtual void HandleCaptionChangedEvent(object sender, string caption) { }

		protected virtual void HandleTooltipChangedEvent(object sender, string tooltip, string tooltipTitle) { }

		protected virtual void HandleIconChangedEvent(object sender, System.Drawing.Image large,
			System.Drawing.Image small)
		{ }

		protected virtual void HandleReleasingEvent()
		{ }

		protected virtual void handleSizeChangedEvent(object sender, RibbonItemStyles size)
		{ }

		/// <summary>
		/// Implementations must run action on the thread that owns their UI element, or run it
		/// directly when no such element exists yet.
		/// </summary>
		protected abstract void asyncInvokeOnUIElement(Action action);

		private void handleHiddenChangedEventAsync(object sender, Command.HiddenChangedEventArgs e)
		{
			asyncInvokeOnUIElement(() => HandleHiddenChangedEvent(sender, e));
		}

		protected abstract void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e);

		private void handleCheckedChangedEventAsync(object sender, Command.CheckedChangedEventArgs e)
		{
			asyncInvokeOnUIElement(() => HandleCheckedChangedEvent(sender, e));
		}

		private void handleShortcutKeyTextChangedEventAsync(object sender, string shortcutKexText)
		{
			asyncInvokeOnUIElement(() => HandleShortcutKeyTextChangedEvent(sender, shortcutKexText));
		}

		private void handleCaptionChangedEventAsync(object sender, string caption)
		{
			asyncInvokeOnUIElement(() => HandleCaptionChangedEvent(sender, caption));
		}

		private void handleTooltipChangedEventAsync(object sender, string tooltip, string tooltipTitle)
		{
			asyncInvokeOnUIElement(() => HandleTooltipChangedEvent(sender, tooltip, tooltipTitle));
		}

		private void handleIconChangedEventAsync(object sender, System.Drawing.Image large, System.Drawing.Image small)
		{
			asyncInvokeOnUIElement(() => HandleIconChangedEvent(sender, large, small));
		}

		/// <summary>
		/// Helper function that handles the situation when a command button
		/// has not been yet added to its owner toolbar.
		/// </summary>
		/// <param name="button">The element to operate on</param>
		/// <param name="action"></param>
		protected void asyncInvokeOnToolbarItem(ToolStripItem button, Action action)
		{
			// An item not yet placed on a ToolStrip has no owner control to marshal through, so
			// the action runs at once on the calling thread. Otherwise it is handed to
			// InvokeHelper.AsyncInvoke with the owner.
			if (button.Owner == null)
				action();
			else
				InvokeHelper.AsyncInvoke(button.Owner, action);
		}

		private void handleEnableChangedEventAsync(object sender, Command.EnableChangedEventArgs e)
		{
			asyncInvokeOnUIElement(() => HandleEnableChangedEvent(sender, e));
		}

		/// <summary>
		/// This is abstract, like HandleHiddenChangedEvent, so every adapter must map the command's
		/// enabled state onto its element.
		/// </summary>
		protected abstract void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e);
	}
}
