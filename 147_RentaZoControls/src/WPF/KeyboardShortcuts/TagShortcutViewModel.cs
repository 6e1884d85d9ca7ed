/*
 * Shortcut item for inserting an inline tag. It carries a ShortcutTag, shows the tag's name
 * through a localized template, and is saved back as a TagShortcutItem.
 */
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.LightResources.KeyboardShortcuts;
using System.Globalization;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	public class TagShortcutViewModel : ShortcutViewModel
	{
		public string Name
		{
			get
			{
				return this.Tag.Name;
			}
		}

		/// <summary>
		/// The getter always formats the localized template with the tag's Name as {0}, so a name
		/// given to the inherited setter is never what reads return.
		/// </summary>
		public override string ResourceName
		{
			get
			{
				return string.Format(RentaZoResourceManager.Instance.GetTrickyString("Commands.InsertTag.FriendlyName", (CultureInfo)null), this.Name);
			}
		}

		public ShortcutTag Tag
		{
			get;
			set;
		}

		internal TagShortcutViewModel(ShortcutEditorResourceInfo shortcut, ResouceSelectedStateChangedEventHandler selectedStateChanged, ShortcutResourceChangedEventHandler resourceChanged, ShortcutChangedEventHandler shortcutChanged)
			: base(shortcut, selectedStateChanged, resourceChanged, shortcutChanged)
		{
			this.Tag = (shortcut.ShortcutItem as TagShortcutItem).InlineTag;
		}

		public TagShortcutViewModel()
		{
		}

		/// <summary>
		/// Sets Context to inline tag insertion; the working ShortcutKey and the delegates stay
		/// unset.
		/// </summary>
		public TagShortcutViewModel(ShortcutTag tag, ShortcutKey key)
		{
			this.Tag = tag;
			this.AssignedShortcutKey = key;
			base.Context = ShortcutContext.INLINE_TAG_INSERTION;
		}

		public TagShortcutViewModel(string name, string expandedTag, bool isSelfClosing, ShortcutKey key)
			: this(new ShortcutTag(name, expandedTag, isSelfClosing), key)
		{
		}

		/// <summary>
		/// Copies the tag through its Clone, and skips ResourceName because it is derived from the
		/// tag. As in the symbol item, ShortcutKey is set after IsSelected, because a false
		/// IsSelected would reset it.
		/// </summary>
		internal override ShortcutViewModel Clone()
		{
			TagShortcutViewModel tagShortcutViewModel = new TagShortcutViewModel();
			tagShortcutViewModel.Tag = this.Tag.Clone();
			tagShortcutViewModel.AssignedShortcutKey = this.AssignedShortcutKey;
			tagShortcutViewModel.Context = this.Context;
			tagShortcutViewModel.IsInEditMode = this.IsInEditMode;
			tagShortcutViewModel.IsSelected = this.IsSelected;
			tagShortcutViewModel.ShortcutKey = this.ShortcutKey;
			tagShortcutViewModel.Visible = this.Visible;
			tagShortcutViewModel.IsReturnEnabled = this.IsReturnEnabled;
			tagShortcutViewModel.resourceChanged = this.resourceChanged;
			tagShortcutViewModel.shortcutChanged = this.shortcutChanged;
			tagShortcutViewModel.selectedStateChanged = this.selectedStateChanged;
			foreach (string assignedCommand in this.assignedCommands)
			{
				tagShortcutViewModel.assignedCommands.Add(assignedCommand);
			}
			return tagShortcutViewModel;
		}

		/// <summary>
		/// Saves the tag with its saved key, not the working one.
		/// </summary>
		internal override ShortcutItem ToShortcutItem()
		{
			return new TagShortcutItem(this.Tag, this.AssignedShortcutKey);
		}
	}
}
