/*
 * A named command holding an ID, a callback that Execute runs with that ID, display texts, and
 * enabled, hidden and checked flags. Setting a flag raises its event with the new value. The Set
 * and Update methods store nothing and only raise events, so listeners such as CommandAdapter
 * subclasses keep user interface elements in step.
 */
using System;
using System.Drawing;

namespace RentaZo.ApplicationFramework.Legacy
{
	public class Command
	{
		public Boolean IsEnabled
		{
			get 
			{
				return isEnabled;
			}
			set
			{
				isEnabled = value;
				// The event fires on every assignment, even when the value is unchanged, so
				// listeners see repeats.
				if (this.EnableChanged != null)
				{
					this.EnableChanged(this, new EnableChangedEventArgs(IsEnabled));
				}
			}
		}

		/// <summary>
		/// Commands start enabled, visible and unchecked.
		/// </summary>
		private Boolean isEnabled = true;

		public Boolean IsHidden
		{
			get
			{
				return isHidden;
			}
			set
			{
				isHidden = value;
				if (this.HiddenChanged != null)
				{
					this.HiddenChanged(this, new HiddenChangedEventArgs(this.IsHidden));
				}
			}
		}

		private Boolean isHidden;

		public Boolean IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				isChecked = value;
				if (this.CheckedChanged != null)
				{
					this.CheckedChanged(this, new CheckedChangedEventArgs(this.IsChecked));
				}
			}
		}

		private Boolean isChecked;
		
		public String ID
		{
			get
			{
				return id;
			}
		}

		public String DisplayCategory
		{
			get
			{
				return displayCategory;
			}
			set
			{
				displayCategory = value;
			}
		}

		public String DisplayName
		{
			get
			{
				return displayName;
			}
			set
			{
				// Unlike the flags, DisplayName has no change event, so the equality check only
				// skips the assignment.
				if (value == displayName)
					return;
				displayName = value;
			}
		}


		public delegate void EnableChangedEventHandler(object sender, EnableChangedEventArgs e);
		public delegate void HiddenChangedEventHandler(object sender, HiddenChangedEventArgs e);
		public delegate void CheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);
		public delegate void ShortcutKeyTextChangedEventHandler(object sender, string shortcutKeyText);
		public delegate void CaptionChangedEventHandler(object sender, string caption);
		public delegate void TooltipChangedEventHandler(object sender, string tooltip, string tooltipTitle);
		public delegate void IconChangedEventHandler(object sender, Image large, Image small);

		/// <summary>
		/// The events are virtual, so a subclass can override how handlers are added or removed.
		/// </summary>
		public virtual event EnableChangedEventHandler EnableChanged;
		public virtual event HiddenChangedEventHandler HiddenChanged;
		public virtual event CheckedChangedEventHandler CheckedChanged;
		public virtual event ShortcutKeyTextChangedEventHandler ShortcutKeyTextChanged;
		public virtual event CaptionChangedEventHandler CaptionChanged;
		public virtual event TooltipChangedEventHandler TooltipChanged;
		public virtual event IconChangedEventHandler IconChanged;
	
		public class EnableChangedEventArgs : EventArgs
		{
			private bool isEnabled;

			public bool IsEnabled
			{
				get { return isEnabled; }
			}

			public EnableChangedEventArgs(bool isEnabled)
			{
				this.isEnabled = isEnabled;
			}
		}

		public class HiddenChangedEventArgs : EventArgs
		{
			private bool isHidden;

			public bool IsHidden
			{
				get { return isHidden; }
			}


			public HiddenChangedEventArgs(bool isHidden)
			{
				this.isHidden = isHidden;
			}
		}

		public class CheckedChangedEventArgs : EventArgs
		{
			private bool isChecked;

			public bool IsChecked
			{
				get { return isChecked; }
			}


			public CheckedChangedEventArgs(bool isChecked)
			{
				this.isChecked = isChecked;
			}
		}

		/// <summary>
		/// This nested delegate takes the command ID and returns the Boolean that Execute hands
		/// back to its caller; inside Command it hides System.Action.
		/// </summary>
		public delegate Boolean Action(String id);

		private Action action;
		private String id;
		private String displayCategory;
		private String displayName;
		

		public Boolean Execute()
		{
			// Passing the stored ID lets one callback serve several commands; a null callback
			// throws NullReferenceException here.
			return action(id);
		}

		/// <summary>
		/// None of these notification methods keeps the value, so a listener that subscribes after
		/// a call never receives it.
		/// </summary>
		public void UpdateShortcutKeyText(String shortcutKeyText)
		{
			if (this.ShortcutKeyTextChanged != null)
			{
				this.ShortcutKeyTextChanged(this, shortcutKeyText);
			}
		}

		public void SetCaption(String caption)
		{
			if (this.CaptionChanged != null)
			{
				this.CaptionChanged(this, caption);
			}
		}

		public void SetTooltip(String tooltip, string tooltipTitle = "")
		{
			if (this.TooltipChanged != null)
			{
				this.TooltipChanged(this, tooltip, tooltipTitle);
			}
		}

		public void SetIcons(Image large, Image small)
		{
			if (this.IconChanged != null)
			{
				this.IconChanged(this, large, small);
			}
		}

		public Command(String id, Action action, String displayCategory, String displayName)
		{
			this.id = id;
			this.action = action;
			this.displayCategory = displayCategory;
			this.displayName = displayName;
		}
	}
}
