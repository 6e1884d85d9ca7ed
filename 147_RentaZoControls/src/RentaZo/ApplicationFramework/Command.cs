using System;
using System.Linq;
using System.Drawing;
using DevExpress.XtraBars.Ribbon;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Command objects encapsulate an action and trigger that action when the [Execute] method is called.
	/// For more specialized commands, inherit from this class.
	/// </summary>
	public class Command
	{
		/// <summary>
		/// Handler for a command: gets the command ID and the Execute parameter, and returns true
		/// only if it handled the command.
		/// </summary>
		public delegate bool Action(string id, object parameter = null);

		/// <summary>
		/// Set to null by Release, after which Execute always returns false.
		/// </summary>
		private Action action;
		private bool isEnabled = true;
		private bool isHidden = false;
		private bool isChecked = false;
		private string id;
		private string displayCategory;
		private string displayName;

		#region Event handler signatures
		public delegate void EnableChangedEventHandler(object sender, EnableChangedEventArgs e);

		public delegate void HiddenChangedEventHandler(object sender, HiddenChangedEventArgs e);

		public delegate void CheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);

		public delegate void ShortcutKeyTextChangedEventHandler(object sender, string shortcutKeyText);

		public delegate void CaptionChangedEventHandler(object sender, string caption);

		public delegate void SizeChangedEventHandler(object sender, RibbonItemStyles size);

		public delegate void TooltipChangedEventHandler(object sender, string tooltip, string tooltipTitle);

		public delegate void IconChangedEventHandler(object sender, Image large, Image small);

		public delegate void ReleasingEventHandler();
		#endregion
		#region Event handler definitions
		public virtual event EnableChangedEventHandler EnableChanged;

		public virtual event HiddenChangedEventHandler HiddenChanged;

		public virtual event CheckedChangedEventHandler CheckedChanged;

		public virtual event ShortcutKeyTextChangedEventHandler ShortcutKeyTextChanged;

		public virtual event CaptionChangedEventHandler CaptionChanged;

		public virtual event SizeChangedEventHandler SizeChanged;

		public virtual event TooltipChangedEventHandler TooltipChanged;

		public virtual event IconChangedEventHandler IconChanged;

		public virtual event ReleasingEventHandler Releasing;
		#endregion

		// for security and consistency reasons, the setter notifies the UI when the enable state changes
		public bool IsEnabled
		{
			get { return isEnabled; }

			set
			{
				// Skips equal values, so EnableChanged fires only on a real change and handlers
				// need not guard against repeats.
				if (isEnabled == value)
					return;

				isEnabled = value;
				if (EnableChanged != null)
					EnableChanged(this, new EnableChangedEventArgs(IsEnabled));
			}
		}

		// for security and consistency reasons, the setter notifies the UI when the hidden state changes
		public bool IsHidden
		{
			get { return isHidden; }

			set
			{
				if (isHidden == value)
					return;

				isHidden = value;
				if (HiddenChanged != null)
					HiddenChanged(this, new HiddenChangedEventArgs(IsHidden));
			}
		}

		// for security and consistency reasons, the setter notifies the UI when the checked state changes
		public bool IsChecked
		{
			get { return isChecked; }

			set
			{
				// Unlike IsEnabled and IsHidden, there is no equality check here, so
				// CheckedChanged fires on every assignment, even with an unchanged value.
				isChecked = value;
				if (CheckedChanged != null)
					CheckedChanged(this, new CheckedChangedEventArgs(IsChecked));
			}
		}

		/// <summary>
		/// Fixed at construction; the backstage adapter builds its resource key
		/// "Commands.&lt;ID&gt;" from it.
		/// </summary>
		public string ID { get { return id; } }

		// display category. (<commands><category name="!CatName" /></commands>
		// if left empty, it won't show up in the tarnslation editor
		public string DisplayCategory
		{
			get { return displayCategory; }
			set { displayCategory = value; }
		}

		// Display name of the command in translation editor. Should be a property because it can be an exported resource also.
		// (<commands><command name="!CommandName" /></commands>
		// if left empty, command will not be shown in the translation editor
		public string DisplayName
		{
			get { return displayName; }

			set
			{
				if (value == displayName)
					return;

				displayName = value;
			}
		}

		public class EnableChangedEventArgs : EventArgs
		{
			private bool isEnabled;
			public bool IsEnabled
			{ get { return isEnabled; } }

			public EnableChangedEventArgs(bool isEnabled)
			{
				this.isEnabled = isEnabled;
			}
		}

		public class HiddenChangedEventArgs : EventArgs
		{
			private bool isHidden;
			public bool IsHidden
			{ get { return isHidden; } }

			public HiddenChangedEventArgs(bool isHidden)
			{
				this.isHidden = isHidden;
			}
		}

		public class CheckedChangedEventArgs : EventArgs
		{
			private bool isChecked;
			public bool IsChecked
			{ get { return isChecked; } }

			public CheckedChangedEventArgs(bool isChecked)
			{
				this.isChecked = isChecked;
			}
		}

		/// <summary>
		/// The action may be null, in which case Execute returns false.
		/// </summary>
		public Command(string id, Action action,
			string displayCategory, string displayName)
		{
			this.id = id;
			this.action = action;

			this.displayCategory = displayCategory;
			this.displayName = displayName;
		}

		/// <summary>
		/// Calls the registered action (if any was registered)
		/// </summary>
		/// <param name="parameter">Dependent on command, can be null</param>
		/// <returns>True if the command was handled</returns>
		public bool Execute(object parameter = null)
		{
			// Copies the field into a local first, so a Release that nulls the field during the
			// call cannot null it between the check and the call.
			Action registeredAction = this.action;
			return registeredAction != null && registeredAction(this.id, parameter);
		}

		/// <summary>
		/// Calls the command's ShortcutKeyTextChanged event
		/// </summary>
		/// <param name="shortcutKeyText">Shortcut key string</param>
		public void UpdateShortcutKeyText(string shortcutKeyText)
		{
			// A plain notification with no stored value, so an adapter connected later never sees
			// earlier shortcut, caption, tooltip or icon updates.
			if (ShortcutKeyTextChanged != null)
				ShortcutKeyTextChanged(this, shortcutKeyText);
		}

		/// <summary>
		/// Sends the caption to the CaptionChanged event
		/// </summary>
		/// <param name="caption">The caption text</param>
		public void SetCaption(string caption)
		{
			if (CaptionChanged != null)
				CaptionChanged(this, caption);
		}

		/// <summary>
		/// Sends size to the SizeChanged event
		/// </summary>
		/// <param name="size">size of the ribbon items</param>
		public void SetSize(RibbonItemStyles size)
		{
			SizeChanged?.Invoke(this, size);
		}

		/// <summary>
		/// Sends the caption to the TooltipChanged event
		/// </summary>
		/// <param name="tooltip">The new tooltip of the command</param>
		public void SetTooltip(string tooltip, string tooltipTitle = "")
		{
			if (TooltipChanged != null)
				TooltipChanged(this, tooltip, tooltipTitle);
		}

		/// <summary>
		/// Sends the icons to the IconChanged event
		/// </summary>
		/// <param name="large">The large icon</param>
		/// <param name="small">The small icon</param>
		public void SetIcons(Image large, Image small)
		{
			if (IconChanged != null)
				IconChanged(this, large, small);
		}

		/// <summary>
		/// Resetst the Enabled, Hidden, and Checked to their default (usable, visible, unchecked) state
		/// </summary>
		public void ResetStates()
		{
			// Each setter raises its event as needed, and CheckedChanged always fires here even if
			// the command was already unchecked.
			IsEnabled = true;
			IsHidden = false;
			IsChecked = false;
		}

		/// <summary>
		/// Notifies adapters that this command is to be disconnected permanently.
		/// </summary>
		public void Release()
		{
			// Adapters are notified while the action is still set, and the action is cleared
			// afterwards so later Execute calls do nothing.
			if(Releasing != null)
				Releasing();
			
			action = null;
		}
	}
}
