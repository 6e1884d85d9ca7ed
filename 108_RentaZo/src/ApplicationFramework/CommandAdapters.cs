/*
 * Binds Windows Forms toolbar and menu controls and DevExpress ribbon items to Command objects,
 * with one adapter class per control type. Each adapter's constructor subscribes a click-type
 * event of the control, or of its parent toolbar, to Command.Execute. All but the gallery adapter
 * also handle the control's Disposed event by detaching that click handler and calling the base
 * Unsubscribe. The overridden handlers copy enabled, hidden, checked, shortcut, caption, tooltip
 * and icon changes from the command onto the control. The ribbon and gallery adapters also read
 * captions and tooltips from RentaZoResourceManager under keys built from the command ID, and
 * images from manifest resources of the RentaZo.Controls assembly.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls.ResFx;
using System.Windows.Forms;
using System.Reflection;
using DevExpress.XtraBars;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Drawing;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// Connects to a <see cref="System.Windows.Forms.ToolStripMenuItem"/>.
	/// </summary>
	public class ToolStripMenuItemCommandAdapter : CommandAdapter
	{
		private ToolStripMenuItem menuItem;
		/// <summary>
		/// Protected, so instances come from Connect; the Click subscription holds a delegate to
		/// this adapter, which keeps the adapter reachable for as long as the menu item is.
		/// </summary>
		protected ToolStripMenuItemCommandAdapter(ToolStripMenuItem menuItem, Command command) : base(command)
		{
			this.menuItem = menuItem;
			menuItem.Click += new EventHandler(this.HandleUIEvent);
			menuItem.Disposed += new EventHandler(this.menuItem_Disposed);
		}

		/// <summary>
		/// Detaching with a freshly created delegate works because delegate removal matches target
		/// and method, not the delegate instance.
		/// </summary>
		private void menuItem_Disposed(object sender, EventArgs e)
		{
			menuItem.Click -= new EventHandler(this.HandleUIEvent);
			this.Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			menuItem.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			menuItem.Visible = !e.IsHidden;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			menuItem.Checked = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string caption = menuItem.Text;
			// Drops everything from the first tab on, e.g. "Open\tCtrl+O" becomes "Open", so the
			// shortcut is shown only through ShortcutKeyDisplayString.
			int tabIndex = caption.IndexOf('\t');
			if (tabIndex != -1)
				caption = caption.Substring(0, tabIndex);

			// A non-empty display string clears the real ShortcutKeys; a null or empty one leaves
			// any assigned ShortcutKeys in place.
			if (!String.IsNullOrEmpty(shortcutKexText))
				menuItem.ShortcutKeys = Keys.None;

			menuItem.Text = caption; // Remove the keycode that was there.
			menuItem.ShortcutKeyDisplayString = shortcutKexText;
		}

		private void HandleUIEvent(object sender, EventArgs e)
		{
			command.Execute();
		}

		/// <summary>
		/// No reference is kept here; the new adapter lives on through the handlers its constructor
		/// registers on the menu item.
		/// </summary>
		public static void Connect(ToolStripMenuItem menuItem, Command command)
		{
			new ToolStripMenuItemCommandAdapter(menuItem, command);
		}
	}

	/// <summary>
	/// Connects to a <see cref="System.Windows.Forms.ToolBarButton"/>.
	/// </summary>
	public class ToolBarButtonCommandAdapter : CommandAdapter
	{
		private ToolBarButton button;
		protected ToolBarButtonCommandAdapter(ToolBarButton button, Command command) : base(command)
		{
			this.button = button;
			// ToolBar raises ButtonClick on the parent for any of its buttons, so the handler is
			// attached there and filters by button; button.Parent must be non-null when the
			// adapter is created.
			button.Parent.ButtonClick += new ToolBarButtonClickEventHandler(this.HandleUIEvent);
			button.Disposed += new EventHandler(this.button_Disposed);
		}

		private void button_Disposed(object sender, EventArgs e)
		{
			// The button may already have left its toolbar, leaving Parent null and no parent
			// handler to detach from.
			if (button.Parent != null)
				button.Parent.ButtonClick -= new ToolBarButtonClickEventHandler(this.HandleUIEvent);

			this.Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			button.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			button.Visible = !e.IsHidden;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			button.Pushed = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string tooltip = button.ToolTipText;
			// Cuts the tooltip at its first '(' and appends the new shortcut, e.g. "Copy (Ctrl+C)"
			// with "Ctrl+Shift+C" becomes "Copy (Ctrl+Shift+C)"; a '(' that is part of the text is
			// cut off too, and an empty shortcut yields "Copy ()".
			int keycodeIndex = tooltip.IndexOf('(');
			if (keycodeIndex != -1)
				tooltip = tooltip.Substring(0, keycodeIndex);

			button.ToolTipText = String.Format("{0} ({1})", tooltip.TrimEnd(' '), shortcutKexText);
		}

		private void HandleUIEvent(object sender, ToolBarButtonClickEventArgs e)
		{
			// Every adapter on the same toolbar receives each ButtonClick, so only the click on
			// the bound button runs the command.
			if (button == e.Button)
				command.Execute();
		}

		public static void Connect(ToolBarButton button, Command command)
		{
			new ToolBarButtonCommandAdapter(button, command);
		}
	}

	/// <summary>
	/// Connects to a <see cref="ToolStripButton"/>, which is usually in a toolstrip.
	/// </summary>
	public class ToolStripButtonCommandAdapter : CommandAdapter
	{
		private ToolStripButton button;
		protected ToolStripButtonCommandAdapter(ToolStripButton button, Command command)
			: base(command)
		{
			this.button = button;
			button.Click += new EventHandler(this.HandleUIEvent);
			button.Disposed += new EventHandler(this.button_Disposed);
		}

		private void button_Disposed(object sender, EventArgs e)
		{
			button.Click -= new EventHandler(this.HandleUIEvent);

			this.Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			button.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			button.Visible = !e.IsHidden;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			button.Checked = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string tooltip = button.ToolTipText;
			// Same rewrite as the toolbar button: text from the first '(' on is replaced by "
			// (shortcut)".
			int keycodeIndex = tooltip.IndexOf('(');
			if (keycodeIndex != -1)
				tooltip = tooltip.Substring(0, keycodeIndex);

			button.ToolTipText = String.Format("{0} ({1})", tooltip.TrimEnd(' '), shortcutKexText);
		}

		private void HandleUIEvent(object sender, EventArgs e)
		{
			command.Execute();
		}

		public static void Connect(ToolStripButton button, Command command)
		{
			new ToolStripButtonCommandAdapter(button, command);
		}
	}

	/// <summary>
	/// Connects to a <see cref="ToolStripDropDownButton"/> (a button with a drop-down menu).
	/// </summary>
	public class ToolStripDropDownButtonCommandAdapter : CommandAdapter
	{
		private ToolStripDropDownButton button;

		protected ToolStripDropDownButtonCommandAdapter(ToolStripDropDownButton button, Command command)
			: base(command)
		{
			this.button = button;
			button.Click += new EventHandler(this.HandleUIEvent);
			button.Disposed += new EventHandler(this.button_Disposed);
		}

		private void button_Disposed(object sender, EventArgs e)
		{
			button.Click -= new EventHandler(this.HandleUIEvent);

			this.Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			button.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			button.Visible = !e.IsHidden;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string tooltip = button.ToolTipText;
			int keycodeIndex = tooltip.IndexOf('(');
			if (keycodeIndex != -1)
				tooltip = tooltip.Substring(0, keycodeIndex);

			button.ToolTipText = String.Format("{0} ({1})", tooltip.TrimEnd(' '), shortcutKexText);
		}

		private void HandleUIEvent(object sender, EventArgs e)
		{
			command.Execute();
		}

		public static void Connect(ToolStripDropDownButton button, Command command)
		{
			new ToolStripDropDownButtonCommandAdapter(button, command);
		}
	}

    /// <summary>
    /// Connects to a <see cref="RentaZo.Controls.CommonControls.ToolStripSplitButtonEx"/>, for cases when it's clicked on the non-dropdown part.
    /// </summary>
    public class ToolStripSplitButtonExCommandAdapter : CommandAdapter
    {
	    private RentaZo.Controls.CommonControls.ToolStripSplitButtonEx button;

	    protected ToolStripSplitButtonExCommandAdapter(RentaZo.Controls.CommonControls.ToolStripSplitButtonEx button, Command command) :
		    base(command)
	    {
		    this.button = button;
		    // ButtonClick, not Click, is the event this adapter runs the command on.
		    button.ButtonClick += HandleUIEvent;
		    button.Disposed += button_Disposed;
	    }

	    private void button_Disposed(object sender, EventArgs e)
	    {
		    button.ButtonClick -= HandleUIEvent;

		    this.Unsubscribe();
	    }

	    protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
	    {
		    button.Enabled = e.IsEnabled;
	    }

	    protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
	    {
		    button.Visible = !e.IsHidden;
	    }

        protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
        {
            button.Checked = e.IsChecked;
        }

	    protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
	    {
		    string tooltip = button.ToolTipText;
		    // Same tooltip rewrite as the other toolstrip adapters.
		    int keycodeIndex = tooltip.IndexOf('(');
		    if (keycodeIndex != -1)
			    tooltip = tooltip.Substring(0, keycodeIndex);

		    button.ToolTipText = String.Format("{0} ({1})", tooltip.TrimEnd(' '), shortcutKexText);
	    }

	    private void HandleUIEvent(object sender, EventArgs e)
	    {
		    command.Execute();
	    }

	    public static void Connect(RentaZo.Controls.CommonControls.ToolStripSplitButtonEx button, Command command)
	    {
		    new ToolStripSplitButtonExCommandAdapter(button, command);
	    }
    }

	/// <summary>
	/// Connects to <see cref="BarItem"/>s in a DevExpress ribbon bar.
	/// </summary>
	public class RibbonBarItemCommandAdapter : CommandAdapter
	{
		private BarItem barItem;
		/// <summary>
		/// Snapshot of the PopupMenu drop-down items taken in the constructor;
		/// Items_CollectionChanged only reacts to these, so items added to the menu later are not
		/// tracked.
		/// </summary>
		private List<BarItem> dropDownElements;
		/// <summary>
		/// Shared by all instances; loaded once in the static constructor and searched for command
		/// images.
		/// </summary>
		private static Assembly resourceAssembly;

		/// <summary>
		/// Precondition: parentPageGroups holds at least one group, and the first group's page name
		/// has at least two characters, because [0] and Substring(2) are used outside the try
		/// block.
		/// </summary>
		protected RibbonBarItemCommandAdapter(BarItem button, Command command, List<DevExpress.XtraBars.Ribbon.RibbonPageGroup> parentPageGroups)
			: base(command)
		{
			this.barItem = button;
			
			DevExpress.XtraBars.Ribbon.RibbonPage parentPage = parentPageGroups[0].Page;

			button.ItemClick += new ItemClickEventHandler(this.HandleUIEvent);
			button.Disposed += new EventHandler(this.button_Disposed);
			this.dropDownElements = new List<BarItem>();
			// The manager's item collection is watched only if the button has a drop-down control
			// at construction time, so later refreshes of those items can re-run
			// setDropdownButtonEnabled.
			if ((this.barItem is BarButtonItem) &&
				((this.barItem as BarButtonItem).DropDownControl != null))
				this.barItem.Manager.Items.CollectionChanged += new CollectionChangeEventHandler(this.Items_CollectionChanged);

			// The page name without its first two characters names the image resource folder, e.g.
			// a page named "rpTM" gives folder "TM".
			string parentPageName = parentPage.Name.Substring(2);
			// Any exception while loading or assigning images is swallowed, so a missing or
			// unreadable image never stops the caption and tooltip setup below.
			try
			{
				Image image = this.getCommandImage(parentPageName);
				Image image2 = this.getCommandImage(parentPageName, true);
				// A null result leaves the existing glyph untouched.
				if (image != null)
					button.LargeGlyph = image;
				if (image2 != null)
					button.Glyph = image2;

				// A page group takes its glyph from this item only when the item is the group's
				// first link and the group has no glyph yet, preferring the large image.
				foreach (var group in parentPageGroups)
				{
					if (group.ItemLinks.Count > 0 &&
						group.ItemLinks[0].Item == this.barItem &&
						group.Glyph == null)
						group.Glyph = image ?? image2;
				}
			}
			catch { }

			string ixHelper = "";
			// For IDs listed in HeavyResourceCommands.CommonResourceCommands a page-specific
			// suffix is added to the resource key, e.g. such a command on page "rpTM" reads its
			// strings under "Commands.<ID>.TM"; other pages add nothing.
			if (Enumerable.Contains(HeavyResourceCommands.CommonResourceCommands, command.ID))
			{
				switch (parentPageGroups[0].Page.Name)
				{
					case "rpLiveDocs":
						ixHelper = ".RD";
						break;
					case "rpTM":
						ixHelper = ".TM";
						break;
					case "rpTB":
						ixHelper = ".TB";
						break;
					case "rpMuses":
						ixHelper = ".Muse";
						break;
					default:
						break;
				}
			}

			// Only items of a PopupMenu drop-down are collected; a drop-down of another control
			// type leaves dropDownElements empty, so the drop-down title and tooltips below are
			// not used.
			if (barItem is BarButtonItem)
			{
				var buttonItem = barItem as BarButtonItem;
				var dropDownMenu = buttonItem.DropDownControl as DevExpress.XtraBars.PopupMenu;
				if (dropDownMenu != null)
					foreach (BarItemLink link in dropDownMenu.ItemLinks)
						this.dropDownElements.Add(link.Item);
			}

			string resPrefix = string.Format("Commands.{0}{1}", command.ID, ixHelper);
			// Each lookup is compared below with its own key; a result equal to the key is treated
			// as meaning no such resource exists.
			string commandShortcut = RentaZoResourceManager.Instance.GetTrickyString(String.Format("{0}.Shortcut", resPrefix));
			string commandTooltip = RentaZoResourceManager.Instance.GetTrickyString(String.Format("{0}.Tooltip", resPrefix));
			string commandDropDownTitle = RentaZoResourceManager.Instance.GetTrickyString(String.Format("{0}.DropDown", resPrefix));
			string commandDropdownUpperTooltip = RentaZoResourceManager.Instance.GetTrickyString(String.Format("{0}.DropDown.UpperTooltip", resPrefix));
			string commandDropdownLowerTooltip = RentaZoResourceManager.Instance.GetTrickyString(String.Format("{0}.DropDown.LowerTooltip", resPrefix));
			string commandCaption = RentaZoResourceManager.Instance.GetTrickyString(resPrefix);

			//remove ...
			int count = commandCaption.IndexOf("...");
			// Trims a trailing "..." only when its first occurrence ends the string, e.g. "Save
			// As..." (length 10, index 7) becomes "Save As", while "a...b..." is kept because the
			// first match is at 1, not 5.
			if (count != -1 && count == commandCaption.Length - 3)
				commandCaption = commandCaption.Substring(0, commandCaption.Length - 3);
			// Items with PopupMenu entries show the .DropDown title when that resource exists,
			// otherwise the trimmed caption.
			if (this.dropDownElements.Any() && commandDropDownTitle != String.Format("{0}.DropDown", resPrefix))
				this.barItem.Caption = commandDropDownTitle;
			else
				this.barItem.Caption = commandCaption;

			DevExpress.Utils.SuperToolTip tooltip = new DevExpress.Utils.SuperToolTip();
			tooltip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
			this.barItem.SuperTip = tooltip;

			// From here commandCaption is the caption actually shown, possibly the drop-down
			// title, with line breaks flattened to spaces for tooltip use.
			commandCaption = this.barItem.Caption.Replace(System.Environment.NewLine, " ");

			// With a shortcut resource the tooltip title is "Caption (Shortcut)" and the shortcut
			// also becomes the display string; without one, a title is added only if the caption
			// resource itself was found.
			if (commandShortcut != String.Format("{0}.Shortcut", resPrefix))
			{
				tooltip.Items.AddTitle(String.Format("{0} ({1})", commandCaption.TrimEnd(' '), commandShortcut));

				this.barItem.ShortcutKeyDisplayString = commandShortcut;
			}
			else if (commandCaption != resPrefix)
				tooltip.Items.AddTitle(commandCaption.TrimEnd(' '));

			// A separate drop-down tooltip is built only for items with PopupMenu entries and a
			// .DropDown.LowerTooltip resource.
			if (this.dropDownElements.Any() && commandDropdownLowerTooltip != String.Format("{0}.DropDown.LowerTooltip", resPrefix))
			{
				this.barItem.DropDownSuperTip = new DevExpress.Utils.SuperToolTip();
				this.barItem.DropDownSuperTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
				this.barItem.DropDownSuperTip.Items.AddTitle(commandCaption);
				this.barItem.DropDownSuperTip.Items.Add(commandDropdownLowerTooltip);
			}
				
			// The main tooltip body prefers .DropDown.UpperTooltip for drop-down items and
			// otherwise uses .Tooltip; if neither applies the tooltip keeps only its title, or no
			// items at all.
			if (this.dropDownElements.Any() && commandDropdownUpperTooltip != String.Format("{0}.DropDown.UpperTooltip", resPrefix))
				this.barItem.SuperTip.Items.Add(commandDropdownUpperTooltip);
			else if (commandTooltip != String.Format("{0}.Tooltip", resPrefix))
				this.barItem.SuperTip.Items.Add(commandTooltip);
		}

        //disable dropdown when there are no active items
        private void setDropdownButtonEnabled()
        {
            // The button is enabled when at least one drop-down link is enabled and not set to
            // Never visibility; an empty drop-down disables it, and items without a PopupMenu
            // drop-down are left as they are.
            if (this.barItem is BarButtonItem)
            {
                var buttonItem = barItem as BarButtonItem;
                var dropDownMenu = buttonItem.DropDownControl as DevExpress.XtraBars.PopupMenu;
                if (dropDownMenu == null)
                    return;

                bool res = false;
                foreach (BarItemLink link in dropDownMenu.ItemLinks)
                    if (link.Enabled && (link.Item.Visibility != BarItemVisibility.Never))
                       res = true;

                // This overwrites the Enabled value just set from the command in
                // HandleEnableChangedEvent, so for drop-down buttons the links decide.
                barItem.Enabled = res;
            }
        }

		static RibbonBarItemCommandAdapter()
		{
			// Runs once before first use of the class; if the assembly cannot be loaded, that
			// first use fails with a TypeInitializationException.
			resourceAssembly = Assembly.Load("RentaZo.Controls");
		}

		private Image getCommandImage(string parentPageName, bool smallImage = false)
		{
			string imageSizeSuffix = smallImage ? "s" : "l";
			string[] imageExtensions = new string[] { "png", "bmp", "jpg", "gif", "jpeg" };

			foreach (string imageExtension in imageExtensions)
			{
				string imageFileName = String.Format("{0}_{1}.{2}", command.ID, imageSizeSuffix, imageExtension);
				// Resource names follow
				// "RentaZo.Controls.Resources.Commands.<folder>.<ID>_<l|s>.<ext>", e.g.
				// "...Commands.TM.Copy_l.png". Extensions are tried in the listed order and the
				// first match wins.
				Stream imageStream = resourceAssembly.GetManifestResourceStream(String.Format("RentaZo.Controls.Resources.Commands.{0}.{1}", parentPageName, imageFileName));
				// The stream stays open, which Image.FromStream requires for as long as the
				// returned image is used.
				if (imageStream != null)
					return Image.FromStream(imageStream);
			}
			return null;
		}

		private void HandleUIEvent(object sender, ItemClickEventArgs e)
		{
			// Every branch ends in exactly one Execute call; the scan for an enabled link whose
			// item name starts with "R_" only decides whether it happens inside the loop or after
			// it.
			if (barItem is BarButtonItem)
			{
				var buttonItem = barItem as BarButtonItem;
				var dropDownMenu = buttonItem.DropDownControl as DevExpress.XtraBars.PopupMenu;
				if (dropDownMenu == null)
				{
					command.Execute();
					return;
				}
				foreach (BarItemLink item in dropDownMenu.ItemLinks)
				{
					if (item.Item.Name.StartsWith("R_") && item.Enabled)
					{
						command.Execute();
						return;
					}
				}
			}
			command.Execute();
		}

		private void button_Disposed(object sender, EventArgs e)
		{
			barItem.ItemClick -= new ItemClickEventHandler(this.HandleUIEvent);

			this.Unsubscribe();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			// Enabled is set from the command first, then setDropdownButtonEnabled may override it
			// for PopupMenu drop-downs.
			barItem.Enabled = e.IsEnabled;
			setDropdownButtonEnabled();
		}

		private void Items_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only a Refresh notification for one of the captured drop-down items re-evaluates the
			// button's enabled state.
			if (!this.dropDownElements.Contains(e.Element as BarItem))
				return;
			if (e.Action != CollectionChangeAction.Refresh)
				return;
			this.setDropdownButtonEnabled(); 
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			// Shown maps to Always, so any earlier visibility setting is replaced when the command
			// is not hidden.
			barItem.Visibility = e.IsHidden ? BarItemVisibility.Never : BarItemVisibility.Always;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			// Only BarCheckItem and CheckableBarButtonItem carry a checked state; other bar items
			// ignore the change.
			BarCheckItem checkItem = barItem as BarCheckItem;
			if (checkItem!=null)
				checkItem.Checked = e.IsChecked;

		    var customCheckItem = barItem as RentaZo.Controls.CheckableBarButtonItem;
            if (customCheckItem != null)
                customCheckItem.IsChecked = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			string caption = barItem.Caption;
			// Cuts the caption at its first '(' and flattens line breaks; only the tooltip title
			// is built from this, the caption itself stays as it is.
			int tabIndex = caption.IndexOf('(');
			if (tabIndex != -1)
				caption = caption.Substring(0, tabIndex);

			caption = caption.Replace(System.Environment.NewLine, " ");

			string shortcutCaption;
			if (String.IsNullOrEmpty(shortcutKexText))
				shortcutCaption = caption.TrimEnd(' ');
			else
				shortcutCaption = String.Format("{0} ({1})", caption.TrimEnd(' '), shortcutKexText);


			string commandDescription = String.Empty;
			if(barItem.SuperTip == null)
				barItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			barItem.SuperTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
			// Only the last non-title tooltip item survives as the description; the supertip is
			// then rebuilt as title plus that single item, e.g. title "Copy (Ctrl+C)" followed by
			// the earlier tooltip text.
			foreach (DevExpress.Utils.ToolTipItem it in barItem.SuperTip.Items)
				if (!(it is DevExpress.Utils.ToolTipTitleItem))
					commandDescription = it.Text;

			barItem.SuperTip.Items.Clear();
			if (!String.IsNullOrEmpty(shortcutCaption))
				barItem.SuperTip.Items.AddTitle(shortcutCaption);
			if (!String.IsNullOrEmpty(commandDescription))
				barItem.SuperTip.Items.Add(commandDescription);

			// An empty shortcut gives a title of just the caption and an empty display string.
			barItem.ShortcutKeyDisplayString = shortcutKexText;
		}


		protected override void HandleCaptionChangedEvent(object sender, string caption)
		{
			string commandCaption = caption;

			//remove ...
			int count = commandCaption.IndexOf("...");
			if (count != -1 && count == commandCaption.Length - 3)
				commandCaption = commandCaption.Substring(0, commandCaption.Length - 3);
			// The trimmed caption is shown as is; the tooltip title uses a flattened copy with the
			// current ShortcutKeyDisplayString in parentheses when one is set, e.g. "Print
			// (Ctrl+P)".
			this.barItem.Caption = commandCaption;

			commandCaption = commandCaption.Replace(System.Environment.NewLine, " ");

			if (barItem.SuperTip == null)
				barItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			barItem.SuperTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;

			if (!String.IsNullOrEmpty(barItem.ShortcutKeyDisplayString))
				commandCaption = String.Format("{0} ({1})", commandCaption, barItem.ShortcutKeyDisplayString);

			string commandDescription = String.Empty;
			if(barItem.SuperTip == null)
				barItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			barItem.SuperTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;

			// As in the shortcut handler, only the last non-title item is kept as the description
			// when the supertip is rebuilt.
			foreach (DevExpress.Utils.ToolTipItem it in barItem.SuperTip.Items)
			{
				if (!(it is DevExpress.Utils.ToolTipTitleItem))
					commandDescription = it.Text;
			}
			barItem.SuperTip.Items.Clear();
			if (!String.IsNullOrEmpty(commandCaption))
				barItem.SuperTip.Items.AddTitle(commandCaption);
			if (!String.IsNullOrEmpty(commandDescription))
				barItem.SuperTip.Items.Add(commandDescription);
		}

		protected override void HandleTooltipChangedEvent(object sender, string tooltip, string tooltipTitle)
		{
			// A null or empty tooltip leaves the current supertip unchanged; otherwise the
			// supertip is replaced, titled with the given title or else the flattened caption.
			if (String.IsNullOrEmpty(tooltip)) return;

			barItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			barItem.SuperTip.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
			if (!String.IsNullOrEmpty(tooltipTitle))
				barItem.SuperTip.Items.AddTitle(tooltipTitle);
			else
				barItem.SuperTip.Items.AddTitle(barItem.Caption.Replace(System.Environment.NewLine, " "));
			barItem.SuperTip.Items.Add(tooltip);	

		}
		protected override void HandleIconChangedEvent(object sender, Image large, Image small)
		{
			// Both glyphs are assigned as given, so a null image clears that glyph.
			barItem.LargeGlyph = large;
			barItem.Glyph = small;

		}

		/// <summary>
		/// The first group's page decides the image folder and, for common resource commands, the
		/// resource key suffix.
		/// </summary>
		public static void Connect(BarItem button, Command command, List<DevExpress.XtraBars.Ribbon.RibbonPageGroup> parentPageGroups)
		{
			new RibbonBarItemCommandAdapter(button, command, parentPageGroups);
		}
	}

	/// <summary>
	/// Binds a DevExpress ribbon GalleryItem to a command; images come from the ApplicationMenu
	/// resource folder and the caption from the key "Commands.&lt;ID&gt;" without any page suffix.
	/// </summary>
	public class RibbonGalleryItemCommandAdapter : CommandAdapter {
		private DevExpress.XtraBars.Ribbon.GalleryItem galleryItem;
		private static Assembly resourceAssembly;

		protected RibbonGalleryItemCommandAdapter(DevExpress.XtraBars.Ribbon.GalleryItem button, Command command) : base(command)
		{
			this.galleryItem = button;

			button.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.HandleUIEvent);

			try
			{

				Image image = this.getCommandImage();
				Image image2 = this.getCommandImage(true);
				
				// The small image is assigned first and the large one overwrites it, so the large
				// image wins when both exist.
				if (image2 != null)
					button.Image = image2;

				if (image != null)
					button.Image = image;

			}
			catch { }



			string resPrefix = string.Format("Commands.{0}", command.ID);
			string commandCaption = RentaZoResourceManager.Instance.GetTrickyString(resPrefix);
			// Ampersands are removed before the caption is shown.
			commandCaption = commandCaption.Replace("&", "");

			//remove ...
			int count = commandCaption.IndexOf("...");
			if (count != -1 && count == commandCaption.Length - 3)
				commandCaption = commandCaption.Substring(0, commandCaption.Length - 3);
			galleryItem.Caption = commandCaption;

			// Only the tooltip drops the text from the first '(' on; the gallery caption keeps it.
			int tabIndex = commandCaption.IndexOf('(');
			if (tabIndex != -1)
				commandCaption = commandCaption.Substring(0, tabIndex);

			// The tooltip holds one plain item with the caption, not a title item.
			galleryItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			galleryItem.SuperTip.Items.Add(commandCaption.TrimEnd(' '));

		}



		static RibbonGalleryItemCommandAdapter()
		{
			resourceAssembly = Assembly.Load("RentaZo.Controls");
		}

		private Image getCommandImage(bool smallImage = false)
		{
			string imageSizeSuffix = smallImage ? "s" : "l";
			string[] imageExtensions = new string[] { "png", "bmp", "jpg", "gif", "jpeg" };

			foreach (string imageExtension in imageExtensions)
			{
				string imageFileName = String.Format("{0}_{1}.{2}", command.ID, imageSizeSuffix, imageExtension);
				// The image is copied into a new Bitmap so the stream and the decoded image can
				// both be disposed while the copy stays usable.
				using (Stream imageStream = resourceAssembly.GetManifestResourceStream(String.Format("RentaZo.Controls.Resources.Commands.ApplicationMenu.{0}", imageFileName)))
					if (imageStream != null)
						using (Image streamImage = Image.FromStream(imageStream))
							return new Bitmap(streamImage);
			}
			return null;
		}


		private void HandleUIEvent(object sender, DevExpress.XtraBars.Ribbon.GalleryItemClickEventArgs e)
		{
			// When the gallery does not check items, the application button's content is hidden
			// before the command runs.
			if (galleryItem.Gallery.ItemCheckMode == DevExpress.XtraBars.Ribbon.Gallery.ItemCheckMode.None) 
				AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
			command.Execute();
		}

		protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e)
		{
			galleryItem.Enabled = e.IsEnabled;
		}

		protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e)
		{
			galleryItem.Visible = !e.IsHidden;
		}

		protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e)
		{
			galleryItem.Checked = e.IsChecked;
		}

		protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
		{
			// Rebuilds the tooltip as "Caption (shortcut)" with the caption cut at its first '(';
			// any earlier tooltip content is discarded.
			string caption = galleryItem.Caption;
			int tabIndex = caption.IndexOf('(');
			if (tabIndex != -1)
				caption = caption.Substring(0, tabIndex);
			galleryItem.SuperTip = new DevExpress.Utils.SuperToolTip();
			galleryItem.SuperTip.Items.Add(String.Format("{0} ({1})", caption.TrimEnd(' '), shortcutKexText));


		}

		public static void Connect(DevExpress.XtraBars.Ribbon.GalleryItem button, Command command)
		{
			new RibbonGalleryItemCommandAdapter(button, command);
		}
	}
}
