/*
 * A base for objects that mirror a Command onto a user interface element. The constructor
 * subscribes handlers to all seven of the command's events. Subclasses must handle enable and
 * hidden changes, while checked, shortcut text, caption, tooltip and icon changes do nothing by
 * default. Unsubscribe detaches every handler and drops the command.
 */
using System;
using System.Drawing;

namespace RentaZo.ApplicationFramework.Legacy
{
	public abstract class CommandAdapter
	{
		protected Command command;

		protected CommandAdapter(Command command)
		{
			// command must not be null, because the first subscription dereferences it.
			this.command = command;

			this.command.EnableChanged += new Command.EnableChangedEventHandler(HandleEnableChangedEvent);
			this.command.CheckedChanged += new Command.CheckedChangedEventHandler(HandleCheckedChangedEvent);
			this.command.HiddenChanged += new Command.HiddenChangedEventHandler(HandleHiddenChangedEvent);
			this.command.ShortcutKeyTextChanged += new Command.ShortcutKeyTextChangedEventHandler(HandleShortcutKeyTextChangedEvent);
			this.command.CaptionChanged += new Command.CaptionChangedEventHandler(HandleCaptionChangedEvent);
			this.command.TooltipChanged += new Command.TooltipChangedEventHandler(HandleTooltipChangedEvent);
			this.command.IconChanged += new Command.IconChangedEventHandler(HandleIconChangedEvent);
		}

		protected void Unsubscribe()
		{
			// Removing a newly built delegate works because delegates compare equal when their
			// target and method match.
			this.command.EnableChanged -= new Command.EnableChangedEventHandler(HandleEnableChangedEvent);
			this.command.CheckedChanged -= new Command.CheckedChangedEventHandler(HandleCheckedChangedEvent);
			this.command.HiddenChanged -= new Command.HiddenChangedEventHandler(HandleHiddenChangedEvent);
			this.command.ShortcutKeyTextChanged -= new Command.ShortcutKeyTextChangedEventHandler(HandleShortcutKeyTextChangedEvent);
			this.command.CaptionChanged -= new Command.CaptionChangedEventHandler(HandleCaptionChangedEvent);
			this.command.TooltipChanged -= new Command.TooltipChangedEventHandler(HandleTooltipChangedEvent);
			this.command.IconChanged -= new Command.IconChangedEventHandler(HandleIconChangedEvent);
			// After this, command is null, so a second Unsubscribe call or any later use of
			// command throws.
			this.command = null;
		}
		protected abstract void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e);

		protected virtual void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
		}

		protected abstract void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e);

		protected virtual void HandleShortcutKeyTextChangedEvent(object sender, String shortcutKexText)
		{
		}

		protected virtual void HandleCaptionChangedEvent(object sender, String caption)
		{
		}

		protected virtual void HandleTooltipChangedEvent(object sender, String tooltip, String tooltipTitle)
		{
		}

		protected virtual void HandleIconChangedEvent(object sender, Image large, Image small)
		{
		}
	};
}
