/*
 * Connects one ToolStripMenuItem to one Command: clicks run the command, and the overridden change
 * handlers update the item's enabled, visible, checked, caption, shortcut text and image. On
 * creation it looks up a localized caption and an image for the command ID, preferring a
 * resource-type-specific entry. Clicks on some editor menu items also send telemetry before the
 * command runs. When the item is disposed, the adapter detaches its handlers, unsubscribes and
 * drops the item.
 */
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.CommonControls;
using DevExpress.XtraBars.Ribbon;
using RentaZo.ApplicationFramework.Images;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System;

#nullable enable
namespace RentaZo.ApplicationFramework
{
    public class ToolStripMenuItemCommandAdapter : CommandAdapter
    {
        private ToolStripMenuItem menuItem;
        /// <summary>
        /// Resolved once per adapter; it is null when no logger is registered, hence the ?. calls
        /// below.
        /// </summary>
        private readonly IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
        protected ToolStripMenuItemCommandAdapter(ToolStripMenuItem menuItem, Command command, HeavyResourceTypes? resourceType = null)
          : base(command)
        {
            this.menuItem = menuItem;
            menuItem.Click += new EventHandler(HandleUIEvent);
            menuItem.Disposed += new EventHandler(menuItem_Disposed);
            string str1 = string.Empty;
            if (resourceType.HasValue)
            {
                switch (resourceType.Value)
                {
                    case HeavyResourceTypes.TranslationMemory:
                        str1 = "TM";
                        break;
                    case HeavyResourceTypes.Termbase:
                        str1 = "TB";
                        break;
                    case HeavyResourceTypes.RegExpDictionary:
                        str1 = "RD";
                        break;
                    case HeavyResourceTypes.Muse:
                        str1 = "Muse";
                        break;
                }
            }
            // Example: ID "Delete" with a termbase type gives the key "Commands.Delete.TB", and
            // with no type gives "Commands.Delete".
            string str2 = string.IsNullOrEmpty(str1) ? string.Format("Commands.{0}", new object[1]
            {
                (object)command.ID
            }) : string.Format("Commands.{0}.{1}", new object[2]
            {
                (object)command.ID,
                (object)str1
            });
            string trickyString = RentaZoResourceManager.Instance.GetTrickyString(str2);
            string str3 = trickyString.Replace(Environment.NewLine, " ");
            // A lookup that returns the key itself counts as no entry, and line breaks in a found
            // caption become spaces. When the specific key finds nothing, an item with a resource
            // type retries the plain key, such as "Commands.Delete", and otherwise keeps its
            // current text.
            if (str3 != str2)
                menuItem.Text = str3;
            else if (resourceType.HasValue && (str2 = string.Format("Commands.{0}", new object[1]
            {
                (object)command.ID
            })) != (str3 = RentaZoResourceManager.Instance.GetTrickyString(str2)))
                menuItem.Text = str3;
            // A null image leaves the item's current image in place.
            Image image = ImageProvider.GetImage(command.ID, true, str1);
            if (image == null)
                return;
            menuItem.Image = image;
        }

        private void menuItem_Disposed(object sender, EventArgs e)
        {
            // Unhooking both handlers removes the item's references to this adapter, and clearing
            // the field drops the adapter's reference to the item.
            this.menuItem.Click -= new EventHandler(HandleUIEvent);
            this.menuItem.Disposed -= new EventHandler(this.menuItem_Disposed);
            this.Unsubscribe();
            this.menuItem = (ToolStripMenuItem)null;
        }

        protected override void HandleEnableChangedEvent(object sender, Command.EnableChangedEventArgs e) => this.menuItem.Enabled = e.IsEnabled;

        protected override void HandleHiddenChangedEvent(object sender, Command.HiddenChangedEventArgs e) => this.menuItem.Visible = !e.IsHidden;

        protected override void HandleCheckedChangedEvent(object sender, Command.CheckedChangedEventArgs e) => this.menuItem.Checked = e.IsChecked;

        /// <summary>
        /// Example: text "Copy\tCtrl+C" becomes "Copy" and the new key text is shown through
        /// ShortcutKeyDisplayString; a non-empty key text also clears ShortcutKeys, while an empty
        /// one keeps them.
        /// </summary>
        protected override void HandleShortcutKeyTextChangedEvent(object sender, string shortcutKexText)
        {
            string text = this.menuItem.Text;
            int num = text.IndexOf('\t');
            if (num != -1)
                text = text.Substring(0, num);
            if (!string.IsNullOrEmpty(shortcutKexText))
                this.menuItem.ShortcutKeys = Keys.None;
            this.menuItem.Text = text;
            this.menuItem.ShortcutKeyDisplayString = shortcutKexText;
        }

        protected override void HandleCaptionChangedEvent(object sender, string caption) => this.menuItem.Text = caption;

        protected override void HandleIconChangedEvent(object sender, Image large, Image small) => this.menuItem.Image = small;

        /// <summary>
        /// Menu item names whose clicks are logged as TM editor context menu clicks.
        /// </summary>
        private static readonly string[] cTMEditorContextMenuEntries = new string[10]
        {
          "m_TMFlag",
          "m_TMJumpToNextFlag",
          "m_TMClearFlags",
          "m_TMRemoveTags",
          "m_TMRemoveAllTags",
          "m_TMRemoveInlineTags",
          "m_TMRemoveFormatTags",
          "m_TMRemoveSelectedTags",
          "m_TMDelete",
          "m_TMCommit"
        };

        private void HandleUIEvent(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem senderMenuItem)
            {
                if (cTMEditorContextMenuEntries.Contains(senderMenuItem.Name))
                {
                    // The name is reported with "m_" and every "TM" removed, so "m_TMRemoveTags"
                    // is sent as "RemoveTags".
                    TMEditorContextMenuClickedEvent telemetryEvent = new()
                    {
                        MenuItemName = senderMenuItem.Name.Replace("m_", "").Replace("TM", "")
                    };
                    telemetryLogger?.TrackEvent(telemetryEvent);
                }
                else if (senderMenuItem.Name == "m_Concordance")
                {
                    ConcordanceOpenEvent telemetryEvent = new()
                    {
                        Source = "TranslationEditorWindowContextMenu"
                    };
                    telemetryLogger?.TrackEvent(telemetryEvent);
                }
            }
            // The command runs on every click, whether or not telemetry was sent, and gets no
            // parameter.
            this.command.Execute((object)null);
        }

        /// <summary>
        /// The protected constructor is reached only here; the adapter is not returned and stays
        /// alive through the item's Click and Disposed subscriptions to it.
        /// </summary>
        public static void Connect(
          ToolStripMenuItem menuItem,
          Command command,
          HeavyResourceTypes? resourceType = null)
        {
            new ToolStripMenuItemCommandAdapter(menuItem, command, resourceType);
        }

        protected override void asyncInvokeOnUIElement(Action action) => this.asyncInvokeOnToolbarItem((ToolStripItem)this.menuItem, action);
    }
}
