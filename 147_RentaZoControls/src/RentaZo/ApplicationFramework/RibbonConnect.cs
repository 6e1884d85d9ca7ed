/*
 * Binds Command objects to UI elements so that clicking an element runs its command and command
 * state changes show up on the element. There are adapters for DevExpress ribbon bar items and
 * gallery items and for WinForms ToolBarButton, ToolStripButton and ToolStripDropDownButton. Each
 * adapter is created through its static Connect method. Its constructor hooks the element's click
 * event to command.Execute and sets the first image, caption and tooltip. The overridden
 * CommandAdapter handlers then copy enabled, hidden, checked, shortcut, caption, tooltip and icon
 * changes onto the element, and asyncInvokeOnUIElement picks the control whose invoke helper runs
 * those updates. The ribbon adapter adds resource-key lookup with a page-dependent postfix,
 * drop-down enable rules and suppression of updates while its resource parent page is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using RentaZo.Common;
using RentaZo.ApplicationFramework.Images;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.Utils;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Controls.Telemetry;

namespace RentaZo.ApplicationFramework {
    /// <summary>
    /// Ribbon adapter for a BarItem; it keeps the parent page and its original name so it can tell
    /// whether the item currently sits on the resource page it was built for.
    /// </summary>
    public class RibbonBarItemCommandAdapter : CommandAdapter {
        // control
        private BarItem barItem;
        /// <summary>
        /// Items of the drop-down PopupMenu, collected once in the constructor;
        /// Items_CollectionChanged uses it to react only to changes of these items.
        /// </summary>
        private List<BarItem> dropDownElements;
        /// <summary>
        /// Taken from barItem.Manager.Form; the page lookups in anyVisibleResourcePage and
        /// isResourcePageVisible read its Pages, so the item's manager form must be a RibbonControl
        /// for those checks to work.
        /// </summary>
        private RibbonControl ribbonControl;
        private RibbonPage parentPage;
        /// <summary>
        /// Name used for resource postfixes and resource-page checks; it stays fixed even if
        /// parentPage later points to a page with another name.
        /// </summary>
        private string originalParentPageName;
        /// <summary>
        /// Set only when the constructor subscribed to the manager's item collection, so
        /// HandleReleasingEvent removes that handler only in that case.
        /// </summary>
        private bool subscribedOnRibbonChanges = false;

        /// <summary>
        /// Resolved from the service provider; GetService returns null when no logger is
        /// registered, so every use goes through the null-conditional operator.
        /// </summary>
        IRentazoTelemetryLogger telemetryLogger = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<IRentazoTelemetryLogger>(MSDependencyContainer.Instance.ServiceProvider);

        /// <summary>
        /// Uses the page of the first group, so the list must contain at least one group. The
        /// chained constructor runs first, so the button's glyphs are already loaded when they are
        /// copied here.
        /// </summary>
        protected RibbonBarItemCommandAdapter(BarItem button, Command command, List<RibbonPageGroup> parentPageGroups)
            : this( button, command, parentPageGroups[0].Page ) {
            foreach ( RibbonPageGroup pg in parentPageGroups ) {
                // A group gets the button's image only when this button is the group's first item
                // and the group has no glyph yet; the large glyph is preferred over the small one.
                if ( pg.ItemLinks.Count > 0 && pg.ItemLinks[ 0 ].Item == this.barItem && pg.Glyph == null ) {
                        pg.Glyph = button.LargeGlyph ?? button.Glyph;
                }                    
            }
        }

        /// <summary>
        /// An explicit originalPageName wins over the parent page's own name; with neither given,
        /// originalParentPageName stays null.
        /// </summary>
        protected RibbonBarItemCommandAdapter(BarItem button, Command command, RibbonPage parentPage, string originalPageName = "")
            : base( command ) {
            this.parentPage = parentPage;
            if ( !String.IsNullOrEmpty( originalPageName ) ) {
                this.originalParentPageName = originalPageName;
            } else if ( parentPage != null ) {
                    this.originalParentPageName = parentPage.Name;
            }

            barItem = button;
            // The cast gives null when the manager's form is not a RibbonControl.
            this.ribbonControl = barItem.Manager.Form as RibbonControl;

            // The click handler is attached before the test-name check, so test items still
            // execute their command when clicked.
            button.ItemClick += HandleUIEvent;

            dropDownElements = new List<BarItem>();
            // The early return skips the collection subscription, images, drop-down collection,
            // caption and tooltips for items whose name starts with "_test_".
            if ( button.Name.StartsWith( "_test_" ) ) {
                // this is a test command, no tooltip or dropdown is collected for it
                return;
            }

            // Only buttons with a drop-down control listen to the manager's item collection,
            // because only their enabled state depends on other items.
            if ( barItem is BarButtonItem && ( (BarButtonItem)barItem ).DropDownControl != null ) {
                // we subscribe to the possible collection changed event only in this case
                barItem.Manager.Items.CollectionChanged += Items_CollectionChanged;
                subscribedOnRibbonChanges = true;
            }

            // The postfix is worked out once here for the images; getResourceString computes it
            // again for the strings.
            string responsePostfix = getResPostfix( command );
            setCommandImage( button, command, responsePostfix );

            // collecting the dropdown items if we have a drop down button
            if ( barItem is BarButtonItem ) {
                BarButtonItem baritem = barItem as BarButtonItem;
                PopupMenu pum = baritem.DropDownControl as PopupMenu;

                if ( pum != null ) {
                    // Keeps the items behind the links, not the links, because collection change
                    // events report BarItems.
                    foreach ( BarItemLink blink in pum.ItemLinks ) {
                        dropDownElements.Add( blink.Item );
                    }
                }
            }

            string resourceString = getResourceString();

            // A lookup whose result equals its own key is treated below as "no such resource".
            // That is why each lookup is compared with the key string it was built from.
            string tooltip = RentaZoResourceManager.Instance.GetTrickyString( String.Format( "{0}.Tooltip", resourceString ) );
            string dropdownCaption = RentaZoResourceManager.Instance.GetTrickyString( String.Format( "{0}.DropDown", resourceString ) );
            string dropdownUpperTooltip = RentaZoResourceManager.Instance.GetTrickyString( String.Format( "{0}.DropDown.UpperTooltip", resourceString ) );
            string dropdownLowerTooltip = RentaZoResourceManager.Instance.GetTrickyString( String.Format( "{0}.DropDown.LowerTooltip", resourceString ) );
            string caption = RentaZoResourceManager.Instance.GetTrickyString(resourceString);

            /// removing the trailing dots, if any
            int ind = caption.IndexOf( "..." );

            // The dots are removed only when the first "..." ends the caption: "Save..." (length
            // 7, index 4 = 7-3) becomes "Save", but "A...B..." keeps its text because the first
            // match is at index 1.
            if ( ind != -1 && ind == caption.Length - 3 ) {
                caption = caption.Substring( 0, caption.Length - 3 );
            }

            // The drop-down caption replaces the normal one only when the button has drop-down
            // items and a ".DropDown" resource exists.
            if ( dropDownElements.Any() && dropdownCaption != String.Format( "{0}.DropDown", resourceString ) ) {
                barItem.Caption = dropdownCaption;
            } else {
                barItem.Caption = caption;
            }

            SuperToolTip stt = new SuperToolTip();
            stt.AllowHtmlText = DefaultBoolean.False;
            barItem.SuperTip = stt;

            // Tooltip text uses a single line, so line breaks in the caption become spaces.
            caption = barItem.Caption.Replace( Environment.NewLine, " " );

            // A title is added only when a caption resource was found, so a bare key such as
            // "Commands.X" never shows as a title.
            if ( caption != resourceString ) {
                stt.Items.AddTitle( caption.TrimEnd( ' ' ) );
            }

            // The drop-down part gets its own tooltip, the caption as title plus the lower text,
            // only when drop-down items exist and the ".DropDown.LowerTooltip" resource exists.
            if ( dropDownElements.Any() && dropdownLowerTooltip != String.Format( "{0}.DropDown.LowerTooltip", resourceString ) ) {
                barItem.DropDownSuperTip = new SuperToolTip();
                barItem.DropDownSuperTip.AllowHtmlText = DefaultBoolean.False;
                barItem.DropDownSuperTip.Items.AddTitle( caption );

                barItem.DropDownSuperTip.Items.Add( dropdownLowerTooltip );
            }

            // The upper drop-down text, when present for a drop-down button, takes the body's
            // place; otherwise the plain ".Tooltip" resource is used if it exists. At most one
            // body line is added.
            if ( dropDownElements.Any() && dropdownUpperTooltip != String.Format( "{0}.DropDown.UpperTooltip", resourceString ) ) {
                barItem.SuperTip.Items.Add( dropdownUpperTooltip );
            } else if ( tooltip != String.Format( "{0}.Tooltip", resourceString ) ) {
                barItem.SuperTip.Items.Add( tooltip );
            }
        }

        // upper-level commands in a custom resource, such as MF_EditDB and MultiFile do have resources ids differing from ids, using a postfix
        private string getResPostfix(Command command) {
            // Only command IDs in the common resource list get a postfix, and only for the four
            // page names below; any other page gives "". For example, a listed command whose
            // original page is "rpTM" gets "TM".
            if ( HeavyResourceCommands.CommonResourceCommands.Contains( command.ID ) ) {
                switch ( originalParentPageName ) {
                    case "rpLiveDocs":
                        return "RD";
                    case "rpTM":
                        return "TM";
                    case "rpTB":
                        return "TB";
                    case "rpMuses":
                        return "Muse";
                }
            }

            return "";
        }

        // returns the proper resource id for a string literal in the ribbon by taking a possible exceptional prefix depending on the parent page name for special dummyresource commands
        private string getResourceString() {
            // With postfix "TM" and command ID "X" the key is "Commands.X.TM"; without a postfix
            // it is "Commands.X".
            string postfix = getResPostfix( command );

            if ( !String.IsNullOrEmpty( postfix ) ) {
                return "Commands." + command.ID + "." + postfix;
            } else {
                return "Commands." + command.ID;
            }
        }

        /// <summary>
        /// The new adapter is not stored: the delegates attached to the button's events keep it
        /// reachable for as long as those events hold them.
        /// </summary>
        public static void Connect(BarItem button, Command command, List<RibbonPageGroup> parentPageGroups) {
            RibbonBarItemCommandAdapter cmdAdapter = new RibbonBarItemCommandAdapter( button, command, parentPageGroups );
        }

        public static void Connect( BarItem button, Command command, RibbonPage parentPage, string originalPageName ) {
            RibbonBarItemCommandAdapter cmdAdapter = new RibbonBarItemCommandAdapter( button, command, parentPage, originalPageName );
        }

        // sets the proper images according to the label for the given ribbon button
        private static void setCommandImage(BarItem button, Command command, string resPostfix) {
            // Any exception from the image lookup is swallowed, so a command without images keeps
            // the glyphs set in the designer; each glyph is replaced only when a non-null image
            // comes back.
            try {
                Image imageLargeIcon = ImageProvider.GetImage(command.ID, false, resPostfix);
                Image imageSmallIcon = ImageProvider.GetImage(command.ID, true, resPostfix);

                if(imageLargeIcon != null) {
                    button.LargeGlyph = imageLargeIcon;
                }

                if(imageSmallIcon != null) {
                    button.Glyph = imageSmallIcon;
                }
            } catch { // no matching picture => ignored
            }
        }

        /// <summary>
        /// For a drop-down button this replaces any enabled state set just before: the button is
        /// enabled only if at least one menu link is enabled and its item is not set to Never
        /// visible. An empty menu disables it; buttons without a PopupMenu are left as they are.
        /// </summary>
        private void setDropdownButtonEnabled() {
            // enabling the whole dropdown button if any child item of a drop down is enabled
            if ( barItem is BarButtonItem ) {
                BarButtonItem baritem = barItem as BarButtonItem;
                PopupMenu pum = baritem.DropDownControl as PopupMenu;

                if ( pum == null ) {
                    return;
                }

                bool anyEnabled = false;
                foreach ( BarItemLink blink in pum.ItemLinks ) {
                    if ( blink.Enabled && blink.Item.Visibility != BarItemVisibility.Never ) {
                        // at least one enabled element
                        anyEnabled = true;
                    }
                }

                barItem.Enabled = anyEnabled;
            }
        }

        /// <summary>
        /// Item names whose clicks are reported as TM editor ribbon telemetry events.
        /// </summary>
        private static readonly string[] cTMEditorRibbonControls =
            { "r_TMImport",
            "r_TMExport",
            "r_TMProperties",
            "r_TMCommit",
                "r_TMNew",
                "r_TMDelete",
                "r_TMReplaceMeta",
                "r_TMFlag",
                "r_TMFlagAll",
                "r_TMClearFlags",
                "r_TMJumpToNextFlag",
                "r_TMRemoveAllTags",
                "r_TMRemoveSelectedTags",
                "r_TMRemoveDuplicates",
                "r_TMFilter",
                "r_HelpPressed",
            };

        /// <summary>
        /// Telemetry runs first and does not affect what follows. "r_TMImport" is reported as
        /// "Import" after removing "r_" and then "TM"; "r_HelpPressed" becomes "HelpPressed".
        /// </summary>
        private void HandleUIEvent(object sender, ItemClickEventArgs e) {
            if (cTMEditorRibbonControls.Contains(e.Item.Name)) {
                telemetryLogger?.TrackEvent(new TMEditorRibbonClickedEvent() {
                    RibbonItemName = e.Item.Name.Replace("r_", "").Replace("TM", "")
                });
            } else if (e.Item.Name == "r_ConcordanceChoices") {
                telemetryLogger?.TrackEvent(new ConcordanceOpenEvent() { Source = "TranslationRibbon" });
            }
            
            if ( barItem is BarButtonItem ) {
                
                BarButtonItem baritem = barItem as BarButtonItem;
                PopupMenu pum = baritem.DropDownControl as PopupMenu;
                // A plain button without a PopupMenu always executes its command directly.
                if ( pum == null ) {
                    command.Execute( null );
                    return;
                }

                // having any available split buttons dictates the behavior of the controls here
                // checking the state of the subitems of the dropdown parents
                foreach ( BarItemLink blink in pum.ItemLinks ) {
                    // Only the first link whose item name starts with "R_" is checked. If it is
                    // enabled the command runs at once; if it is disabled a warning may show and
                    // the loop ends, and the checks below still decide what happens next.
                    if ( blink.Item.Name.StartsWith( "R_" ) ) {
                        if ( blink.Enabled ) {
                            command.Execute( null );
                            return;
                        } else {
                            // disabled split item: show a warning, if a message exists for it
                            this.showSplitDisabledWarning();

                            break;
                        }
                    }
                } // this is a "bug" in the ribbon control, on the go the event is handled for the disabled button as well                    

                // When the command itself is disabled or hidden and the menu can open, a click
                // opens the drop-down instead of executing. This only happens when the clicked
                // link is a BarButtonItemLink; otherwise nothing runs.
                if ( !command.IsEnabled || command.IsHidden ) {
                    // show the dropdown instead if there is any to be opened
                    if ( pum.CanShowPopup ) {
                        BarButtonItemLink link = e.Link as BarButtonItemLink;

                        if ( link != null ) {
                            link.ShowPopup();
                        }
                        return;
                    }
                }
            }

            // Reached by non-button items, by buttons whose first "R_" link was disabled, and by
            // buttons whose command is enabled and visible. In each of these cases the command is
            // executed.
            command.Execute( null );
        }

        private void showSplitDisabledWarning()
        {
            // The warning text is looked up under the same resource key as the caption, so
            // page-specific postfixes apply here too.
            string resourceString = getResourceString();

            string resourceCommand = resourceString + ".SplitDisabled";
            string message = RentaZoResourceManager.Instance.GetTrickyString(resourceCommand);

            // A result equal to the key means no ".SplitDisabled" message exists, so no dialog is
            // shown.
            if ( message == resourceCommand ) {
                // if we didnt find a warning message, just skip the warning dialog
                return;
            }

            MessageBoxEx.ShowFromUIThread( message, "rentaZo", MessageBoxButtons.OK, MessageBoxIcon.Warning );
        }

        /// <summary>
        /// The event handlers are detached before the list is set to null; a collection event
        /// arriving after the list is nulled would fail on the Contains call.
        /// </summary>
        protected override void HandleReleasingEvent() {
            barItem.ItemClick -= HandleUIEvent;
            if ( subscribedOnRibbonChanges ) {
                barItem.Manager.Items.CollectionChanged -= Items_CollectionChanged;
            }
            Unsubscribe();
            this.dropDownElements.Clear();
            dropDownElements = null;
            parentPage = null;
        }

        /// <summary>
        /// While the resource parent is hidden the item is forced off whatever the command says.
        /// Otherwise the command's state is applied first, and then setDropdownButtonEnabled may
        /// override it for drop-down buttons.
        /// </summary>
        protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e ) {
            if ( isResourceParentHidden() ) {
                barItem.Enabled = false;
                return;
            }

            barItem.Enabled = e.IsEnabled;
            setDropdownButtonEnabled();
        }

        protected override void handleSizeChangedEvent( object sender, RibbonItemStyles size ) {
            barItem.RibbonStyle = size;
        }

        // checks whether any resource page is visible
        private bool anyVisibleResourcePage() {
            bool ret = false;

            foreach ( RibbonPage page in ribbonControl.Pages ) {
                if ( RibbonPageNames.IsResourcePage( page.Name ) && page.Visible ) {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Non-resource page names give false without scanning, so only a visible resource page
        /// with exactly this name gives true.
        /// </summary>
        private bool isResourcePageVisible( string pageName ) {
            if ( !RibbonPageNames.IsResourcePage( pageName ) ) {
                return false;
            }

            foreach ( RibbonPage page in ribbonControl.Pages ) {
                if ( page.Name == pageName && page.Visible ) {
                    return true;
                }
            }

            return false;
        }

        // used to hide a the single ribbtonbar item whose parent is hidden if the parent page of that ribbon page or the ribbon page possibly
        // changed to be a resource page and the resource page is visible, then the commands to be hidden are the revised repsource resource buttons
        private bool isResourceParentHidden() {
            // By default the item counts as misplaced when it has no parent page or its page is
            // invisible.
            bool wrongResource = ( parentPage == null || !parentPage.Visible );

            // If the item now sits on a page whose name differs from the original, the visibility
            // of the original page decides instead. For example, an item moved away from a
            // resource page counts as misplaced whenever that original page is not visible.
            if ( parentPage != null && parentPage.Name != this.originalParentPageName ) {                
                // recalculating if this item would be the resourcepage extension
                wrongResource = !isResourcePageVisible( originalParentPageName );
            }

            // All three must hold: the original page is a resource page, some resource page is
            // visible, and the item is misplaced. An item that never belonged to a resource page
            // is never hidden by this check.
            return RibbonPageNames.IsResourcePage( originalParentPageName ) &&
                    anyVisibleResourcePage()
                    && wrongResource;
        }

        private void Items_CollectionChanged( object sender, System.ComponentModel.CollectionChangeEventArgs e ) {
            // Changes to items outside the collected drop-down list are ignored; a non-BarItem
            // element becomes null after the cast and is not found in the list.
            if ( !this.dropDownElements.Contains( e.Element as BarItem ) ) {
                return;
            }

            // Of the collection change actions, only Refresh triggers a new check of the
            // drop-down's enabled state.
            switch ( e.Action ) {
                case System.ComponentModel.CollectionChangeAction.Refresh:
                    break;
                default:
                    return;
            }

            setDropdownButtonEnabled();
        }

        protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e ) {
            // Hidden maps to Never and visible to Always; no other visibility value is ever set
            // here.
            barItem.Visibility = e.IsHidden ? BarItemVisibility.Never : BarItemVisibility.Always;
        }

        /// <summary>
        /// Both checkable item types are handled; items of any other type ignore the checked state.
        /// </summary>
        protected override void HandleCheckedChangedEvent( object sender, Command.CheckedChangedEventArgs e ) {
            BarCheckItem checkItem = barItem as BarCheckItem;
            if ( checkItem != null ) {
                checkItem.Checked = e.IsChecked;
            }
            CheckableBarButtonItem checkableItem = barItem as CheckableBarButtonItem;
            if ( checkableItem != null ) {
                checkableItem.IsChecked = e.IsChecked;
            }
        }

        protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText ) {
            setShortcutKeyText( shortcutKexText );
        }

        /// <summary>
        /// Builds the title from the caption without anything from the first '(' onward, so an
        /// older shortcut suffix is dropped. For example, caption "Save (Ctrl+S)" with new text
        /// "Ctrl+Shift+S" gives title "Save (Ctrl+Shift+S)", and empty text gives "Save". The
        /// caption itself is not changed.
        /// </summary>
        private void setShortcutKeyText( string shortcutKeyText ) {
            string caption = barItem.Caption;
            int index = caption.IndexOf( '(' );
            if ( index != -1 ) {
                caption = caption.Substring( 0, index );
            }

            caption = caption.Replace( Environment.NewLine, " " );

            string title = String.IsNullOrEmpty( shortcutKeyText ) ? caption.TrimEnd( ' ' ) : String.Format( "{0} ({1})", caption.TrimEnd( ' ' ), shortcutKeyText );
            string tooltip = string.Empty;

            if ( barItem.SuperTip == null ) {
                barItem.SuperTip = new SuperToolTip();
            }

            barItem.SuperTip.AllowHtmlText = DefaultBoolean.False;

            // Keeps the text of the last non-title item; any other body items are lost when the
            // list is cleared below.
            foreach ( ToolTipItem ttItem in barItem.SuperTip.Items ) {
                if ( ttItem as ToolTipTitleItem != null ) {
                    // title already constructed above
                    continue;
                }

                // pick tooltip from #1 (and only) other element
                tooltip = ttItem.Text;
            }

            barItem.SuperTip.Items.Clear();
            if ( !string.IsNullOrEmpty( title ) ) {
                barItem.SuperTip.Items.AddTitle( title );
            }

            if ( !String.IsNullOrEmpty( tooltip ) ) {
                barItem.SuperTip.Items.Add( tooltip );
            }

            // Stored on the item so HandleCaptionChangedEvent can add the same shortcut to a new
            // title.
            barItem.ShortcutKeyDisplayString = shortcutKeyText;
        }

        protected override void HandleCaptionChangedEvent( object sender, string caption ) {
            // Common resource commands ignore caption changes while their resource parent is
            // hidden, so a shared command does not overwrite the text of a misplaced item.
            if ( HeavyResourceCommands.CommonResourceCommands.Contains( command.ID ) && isResourceParentHidden() ) {
                return;
            }

            // remove dots from the end
            int ind = caption.IndexOf( "..." );
            if ( ind != -1 && ind == caption.Length - 3 ) {
                caption = caption.Substring( 0, caption.Length - 3 );
            }

            barItem.Caption = caption;

            // From here caption is only the tooltip title; the item's caption was already set with
            // its line breaks kept.
            caption = caption.Replace( Environment.NewLine, " " );

            if ( barItem.SuperTip == null ) {
                barItem.SuperTip = new SuperToolTip();
            }
            barItem.SuperTip.AllowHtmlText = DefaultBoolean.False;
            
            // The shortcut saved by setShortcutKeyText is added again, so a new caption keeps
            // showing it, for example "Open (Ctrl+O)".
            if ( !String.IsNullOrEmpty( barItem.ShortcutKeyDisplayString ) ) {
                caption = String.Format( "{0} ({1})", caption, barItem.ShortcutKeyDisplayString );
            }

            string tooltip = String.Empty;

            if ( barItem.SuperTip == null ) {
                barItem.SuperTip = new SuperToolTip();
            }
            barItem.SuperTip.AllowHtmlText = DefaultBoolean.False;

            // The old body text is kept, and the title is rebuilt from the new caption.
            foreach ( ToolTipItem ttItem in barItem.SuperTip.Items ) {
                if ( ttItem as ToolTipTitleItem != null ) {
                    // title already constructed above
                    continue;
                }

                // pick tooltip from #1 (and only) other element
                tooltip = ttItem.Text;
            }

            barItem.SuperTip.Items.Clear();
            if ( !string.IsNullOrEmpty( caption ) ) {
                barItem.SuperTip.Items.AddTitle( caption );
            }

            if ( !String.IsNullOrEmpty( tooltip ) ) {
                barItem.SuperTip.Items.Add( tooltip );
            }

        }

        protected override void HandleTooltipChangedEvent( object sender, string tooltip, string tooltipTitle ) {
            // A null tooltip removes the whole SuperTip, title included, and skips the resource
            // check below.
            if ( tooltip == null ) {
                barItem.SuperTip = null;
                return;
            }

            if ( HeavyResourceCommands.CommonResourceCommands.Contains( command.ID ) && isResourceParentHidden() ) {
                return;
            }

            barItem.SuperTip = new SuperToolTip();
            barItem.SuperTip.AllowHtmlText = DefaultBoolean.False;

            // Without a title from the command the item's caption is used, with line breaks turned
            // into spaces.
            if ( !String.IsNullOrEmpty( tooltipTitle ) ) {
                barItem.SuperTip.Items.AddTitle( tooltipTitle );
            } else {
                barItem.SuperTip.Items.AddTitle( barItem.Caption.Replace( Environment.NewLine, " " ) );
            }

            barItem.SuperTip.Items.Add( tooltip );
        }

        protected override void HandleIconChangedEvent( object sender, Image large, Image small ) {
            // Icon changes are ignored while the resource parent is hidden, for every command and
            // not only common resource commands.
            if ( isResourceParentHidden() ) {
                return;
            }

            barItem.LargeGlyph = large;
            barItem.Glyph = small;
        }

        /// <summary>
        /// Updates are passed to InvokeHelper.AsyncInvoke with the ribbon control taken from the
        /// manager form as the target.
        /// </summary>
        protected override void asyncInvokeOnUIElement( Action action ) {
            Bridarix.Utils.InvokeHelper.AsyncInvoke( this.ribbonControl, action );
        }
    }

    /// <summary>
    /// Gallery adapter: it keeps the gallery item and, when the gallery belongs to a
    /// GalleryControl, that control as the target for asyncInvokeOnUIElement.
    /// </summary>
    public class RibbonGalleryItemCommandAdapter : CommandAdapter {
        // control
        GalleryItem galleryItem;
        GalleryControl parentGalleryControl;

        protected RibbonGalleryItemCommandAdapter( GalleryItem button, Command command )
            : base( command ) {
            this.galleryItem = button;

            button.ItemClick += HandleUIEvent;
            // Items in galleries of other kinds leave parentGalleryControl null.
            GalleryControlGallery gcGall = galleryItem.Gallery as GalleryControlGallery;

            if ( gcGall != null ) {
                this.parentGalleryControl = gcGall.GalleryControl;
            }

            Image displayIcon = null;
            Image smallIcon = null;
            // Both lookups run before either image is set, so an exception in either one leaves
            // the item's image unchanged. When both images exist the large one is set last and is
            // the one kept.
            try {
                displayIcon = ImageProvider.GetImage( command.ID, false, "" ); // large icon
                smallIcon = ImageProvider.GetImage( command.ID, true, "" ); // small icon

                if ( smallIcon != null ) {
                    button.Image = smallIcon;
                }
                if ( displayIcon != null ) {
                    button.Image = displayIcon;
                }
            } catch { // no matching picture => ignored
            }

            // accesing tooltip later on
            string resourceString = string.Format( "Commands.{0}", command.ID );
            // Galleries use only the plain "Commands.<ID>" key: there is no page postfix and no
            // separate tooltip resource.
            string tooltip = RentaZoResourceManager.Instance.GetTrickyString( resourceString );

            // Removing "&" drops accelerator markers: "&Open..." becomes "Open...", and the
            // trailing-dot step then gives "Open".
            tooltip = tooltip.Replace( "&", "" ); // nevermind the accels

            int ind = tooltip.IndexOf( "..." );
            if ( ind != -1 && ind == tooltip.Length - 3 ) {
                tooltip = tooltip.Substring( 0, tooltip.Length - 3 );
            }
            galleryItem.Caption = tooltip;

            // The caption keeps any "(...)" part, but the tooltip text is cut at the first '(' and
            // trimmed of trailing spaces.
            ind = tooltip.IndexOf( '(' );
            if ( ind != -1 ) {
                tooltip = tooltip.Substring( 0, ind );
            }

            galleryItem.SuperTip = new SuperToolTip();
            // no title
            galleryItem.SuperTip.Items.Add( tooltip.TrimEnd( ' ' ) );
        }

        private void HandleUIEvent( object sender, GalleryItemClickEventArgs e ) {
            // close the galleryContent if necessary
            if ( galleryItem.Gallery.ItemCheckMode == ItemCheckMode.None ) {
                AppModel.Instance.RibbonControl.HideApplicationButtonContentControl();
            }
            command.Execute( null );
        }

        protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e ) {
            galleryItem.Enabled = e.IsEnabled;
        }

        protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e ) {
            galleryItem.Visible = !e.IsHidden;
        }

        protected override void HandleCheckedChangedEvent( object sender, Command.CheckedChangedEventArgs e ) {
            galleryItem.Checked = e.IsChecked;
        }

        protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText ) {
            // Rebuilds the tooltip as one line "Caption (shortcut)", with the caption cut at its
            // first '(' so an older shortcut suffix is not repeated.
            string caption = galleryItem.Caption;
            int index = caption.IndexOf( '(' );
            if ( index != -1 ) {
                caption = caption.Substring( 0, index );
            }

            galleryItem.SuperTip = new SuperToolTip();

            // no title
            galleryItem.SuperTip.Items.Add( String.Format( "{0} ({1})", caption.TrimEnd( ' ' ), shortcutKexText ) );
        }

        /// <summary>
        /// As with the ribbon adapter, the instance stays reachable through the delegate attached
        /// to the item's click event.
        /// </summary>
        public static void Connect( GalleryItem button, Command command ) {
            RibbonGalleryItemCommandAdapter lAdapter = new RibbonGalleryItemCommandAdapter( button, command );
        }
        protected override void asyncInvokeOnUIElement( Action action ) {
            // Without a GalleryControl the action runs at once on the calling thread instead of
            // being queued.
            if ( this.parentGalleryControl == null ) {
                action();
                return;
            }
            Bridarix.Utils.InvokeHelper.AsyncInvoke( this.parentGalleryControl, action );
        }
    }
    #region OLD_control_types
    public class ToolBarButtonCommandAdapter : CommandAdapter {
        // control
        System.Windows.Forms.ToolBarButton button;

        /// <summary>
        /// The button must already have a parent toolbar, because the handler is attached to the
        /// toolbar's ButtonClick event.
        /// </summary>
        protected ToolBarButtonCommandAdapter( System.Windows.Forms.ToolBarButton button, Command command )
            : base( command ) {
            this.button = button;

            button.Parent.ButtonClick += HandleUIEvent;

            button.Disposed += new EventHandler( button_Disposed );
        }

        /// <summary>
        /// Detaches from the toolbar only if the button still has a parent, then stops listening to
        /// the command.
        /// </summary>
        void button_Disposed( object sender, EventArgs e ) {
            if ( this.button.Parent != null ) {
                this.button.Parent.ButtonClick -= HandleUIEvent;
            }
            this.Unsubscribe();
        }

        protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e ) {
            button.Enabled = e.IsEnabled;
        }

        protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e ) {
            button.Visible = !e.IsHidden;
        }

        protected override void HandleCheckedChangedEvent( object sender, Command.CheckedChangedEventArgs e ) {
            button.Pushed = e.IsChecked;
        }

        /// <summary>
        /// Cuts the old tooltip at the first '(' and appends the new shortcut in parentheses, for
        /// example "Cut (Ctrl+X)".
        /// </summary>
        protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText ) {
            string toolTipText = button.ToolTipText;
            int index = toolTipText.IndexOf( '(' );
            if ( index != -1 ) {
                toolTipText = toolTipText.Substring( 0, index );
            }
            button.ToolTipText = String.Format( "{0} ({1})", toolTipText.TrimEnd( ' ' ), shortcutKexText );
        }

        void HandleUIEvent( object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e ) {
            // The toolbar raises ButtonClick for all of its buttons, so only clicks on this
            // adapter's button execute the command.
            if ( button == e.Button ) {
                command.Execute( null );
            }
        }

        public static void Connect( System.Windows.Forms.ToolBarButton button, Command command ) {
            ToolBarButtonCommandAdapter lAdapter = new ToolBarButtonCommandAdapter( button, command );
        }

        /// <summary>
        /// With no parent toolbar the action runs at once; otherwise it is passed to InvokeHelper
        /// with the toolbar as the target.
        /// </summary>
        protected override void asyncInvokeOnUIElement( Action action ) {
            if ( this.button.Parent == null ) {
                action();
                return;
            }
            Bridarix.Utils.InvokeHelper.AsyncInvoke( this.button.Parent, action );
        }
    }

    public class ToolStripButtonCommandAdapter : CommandAdapter {
        // control
        System.Windows.Forms.ToolStripButton button;

        /// <summary>
        /// Unlike the ToolBarButton adapter, the handler goes on the button's own Click event, so
        /// no filtering by sender is needed.
        /// </summary>
        protected ToolStripButtonCommandAdapter( System.Windows.Forms.ToolStripButton button, Command command )
            : base( command ) {
            this.button = button;

            button.Click += HandleUIEvent;

            button.Disposed += new EventHandler( button_Disposed );
        }

        /// <summary>
        /// Disposing the button detaches the click handler and the command subscriptions, which
        /// ends the adapter's link to both.
        /// </summary>
        void button_Disposed( object sender, EventArgs e ) {
            this.button.Click -= HandleUIEvent;
            this.Unsubscribe();
        }

        protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e ) {
            button.Enabled = e.IsEnabled;
        }

        protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e ) {
            button.Visible = !e.IsHidden;
        }

        protected override void HandleCheckedChangedEvent( object sender, Command.CheckedChangedEventArgs e ) {
            button.Checked = e.IsChecked;
        }

        /// <summary>
        /// Same tooltip rebuild as the ToolBarButton adapter: the text is cut at the first '(' and
        /// the shortcut is appended in parentheses.
        /// </summary>
        protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText ) {
            string toolTipText = button.ToolTipText;
            int index = toolTipText.IndexOf( '(' );
            if ( index != -1 ) {
                toolTipText = toolTipText.Substring( 0, index );
            }
            button.ToolTipText = String.Format( "{0} ({1})", toolTipText.TrimEnd( ' ' ), shortcutKexText );
        }

        void HandleUIEvent( object sender, EventArgs e ) {
            command.Execute( null );
        }

        public static void Connect( System.Windows.Forms.ToolStripButton button, Command command ) {
            ToolStripButtonCommandAdapter lAdapter = new ToolStripButtonCommandAdapter( button, command );
        }

        /// <summary>
        /// Marshalling is left to the shared toolbar helper of the base class, with the button as
        /// the target.
        /// </summary>
        protected override void asyncInvokeOnUIElement( Action action ) {
            asyncInvokeOnToolbarItem( this.button, action );
        }
    }

    public class ToolStripDropDownButtonCommandAdapter : CommandAdapter {
        // control
        System.Windows.Forms.ToolStripItem button;

        /// <summary>
        /// The button is accepted as a ToolStripDropDownButton but stored as a ToolStripItem; the
        /// handlers below use only ToolStripItem members.
        /// </summary>
        protected ToolStripDropDownButtonCommandAdapter( System.Windows.Forms.ToolStripDropDownButton button, Command command )
            : base( command ) {
            this.button = button;

            button.Click += HandleUIEvent;

            button.Disposed += new EventHandler( button_Disposed );
        }

        void button_Disposed( object sender, EventArgs e ) {
            this.button.Click -= HandleUIEvent;
            this.Unsubscribe();
        }

        protected override void HandleEnableChangedEvent( object sender, Command.EnableChangedEventArgs e ) {
            button.Enabled = e.IsEnabled;
        }

        protected override void HandleHiddenChangedEvent( object sender, Command.HiddenChangedEventArgs e ) {
            button.Visible = !e.IsHidden;
        }

        protected override void HandleShortcutKeyTextChangedEvent( object sender, string shortcutKexText ) {
            string toolTipText = button.ToolTipText;
            int index = toolTipText.IndexOf( '(' );
            if ( index != -1 ) {
                toolTipText = toolTipText.Substring( 0, index );
            }

            button.ToolTipText = String.Format( "{0} ({1})", toolTipText.TrimEnd( ' ' ), shortcutKexText );
        }

        /// <summary>
        /// Clicking the button itself runs the command; the items in its drop-down keep their own
        /// handlers.
        /// </summary>
        void HandleUIEvent( object sender, EventArgs e ) {
            command.Execute( null );
        }

        public static void Connect( System.Windows.Forms.ToolStripDropDownButton button, Command command ) {
            ToolStripDropDownButtonCommandAdapter lAdapter = new ToolStripDropDownButtonCommandAdapter( button, command );
        }

        protected override void asyncInvokeOnUIElement( Action action ) {
            asyncInvokeOnToolbarItem( this.button, action );
        }
    }
    #endregion
}
