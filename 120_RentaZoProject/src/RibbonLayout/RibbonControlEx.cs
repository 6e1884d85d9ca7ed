/*
 * Extends the DevExpress ribbon so that it creates its own bar manager and accessibility object,
 * builds its items through a RibbonLayoutBuilder, and then applies the stored custom layout over
 * them. It keeps the user setting for the minimized state in step with the control. It shows
 * delayed supertips for highlighted menu links through its own tooltip controller and timer. It
 * adds Customize and Unpin entries to the customization menu, with Unpin acting on the
 * pinned-template gallery item under the mouse. The constructor attaches most handlers and
 * BuildRibbon adds the toolbar handler, while CleanUp removes them all and clears the items, so
 * CleanUp is meant to run before the control is discarded.
 */
using System;
using System.Text;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using System.Reflection;
using RentaZo.Controls.Application.UserSettings;

using RentaZo.ApplicationFramework;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.ViewInfo;
using RentaZo.Common;
using System.ServiceModel;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.RibbonLayout
{
    [Utils.Gui.NonLocalized]
    public class RibbonControlEx : RibbonControl
    {
        /// <summary>
        /// Holds the last Minimized value seen, so the SizeChanged handler writes the user setting
        /// only when that value actually changes.
        /// </summary>
        private bool lastMinimizedState=false;
        protected RibbonLayoutBuilder ribbonBuilder;

        /// <summary>
        /// Hands the base control a RibbonBarManagerEx in place of the default manager.
        /// </summary>
        protected override RibbonBarManager CreateBarManager()
        {
            return new RibbonBarManagerEx(this);
        }

        /// <summary>
        /// Created lazily on the first highlight change and null until then, which is why Dispose
        /// and CleanUp check it for null.
        /// </summary>
        System.Windows.Forms.Timer tooltipTimer = null;
        DevExpress.Utils.ToolTipController toolTipController;

        /// <summary>
        /// Set on every highlight change and read later by the timer tick to find the supertip to
        /// show.
        /// </summary>
        private BarItemLink lastHighglightedItem;

        public RibbonControlEx()
            : base()
        {
            ribbonBuilder = new RibbonLayoutBuilder(this);
            ShowToolbarCustomizeItem = false;
            ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.True;
            AutoHideEmptyItems = true;

            Manager.HighlightedLinkChanged += new HighlightedLinkChangedEventHandler(Manager_HighlightedLinkChanged);

            GetController().PropertiesRibbon.ScaleIcons = true;
            GetController().PropertiesBar.ScaleIcons = true;

            initializeTooltipController();

            ShowCustomizationMenu += new RibbonCustomizationMenuEventHandler(ribbonControl1_ShowCustomizationMenu);

            // Both the cache and Minimized take the same stored value, so the first SizeChanged
            // does not write back a value that has not changed.
            this.lastMinimizedState = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.IsRibbonMinimized;
            this.Minimized = UserApplicationData.Instance.IsRibbonMinimized;
            this.SizeChanged += new EventHandler(RibbonControlEx_SizeChanged);

            // In the designer the ribbon is built with a null form so that it shows content there.
            if (DesignHelper.IsDesigning())
            {
                BuildRibbon(null);
            } 
        }

        /// <summary>
        /// Hands the base control an AccessibleRibbonEx in place of the default accessibility
        /// object.
        /// </summary>
        protected override DevExpress.XtraBars.Ribbon.Accessible.AccessibleRibbon CreateAccessibleRibbon()
        {
            return new AccessibleRibbonEx(this);
        }

        private void RibbonControlEx_SizeChanged(object sender, EventArgs e)
        {
            // SizeChanged also fires for ordinary resizes, and only a change of Minimized is
            // persisted.
            if (this.lastMinimizedState == this.Minimized)
            {
                return;
            }
            this.lastMinimizedState = this.Minimized;
            UserApplicationData.Instance.IsRibbonMinimized = this.Minimized;
        }

        /// <summary>
        /// The order matters: the builder is initialized with the form, the subclass hook adds
        /// items, and the stored layout is then applied over them. Only after that is LinksChanged
        /// subscribed, so toolbar changes made while applying the layout are not passed to
        /// HandleQuickAccessToolbarChanged.
        /// </summary>
        public void BuildRibbon(RibbonCommandForm form)
        {
            ribbonBuilder.Initialize(form);
            handleBuildRibbon();
            applyCustomizedLayout();
            Toolbar.LinksChanged += new LinksChangedEventHandler(Toolbar_LinksChanged);
        }

        protected virtual void applyCustomizedLayout()
        {
            RibbonLayoutStoreHandler.ApplyCustomizedLayout(this, RibbonLayoutStoreHandler.CurrentCustomLayout);
        }

        public bool IsCustomizationInProgress { get; set; }

        /// <summary>
        /// Unlike BuildRibbon, this does not initialize the builder with a form and does not
        /// subscribe to toolbar link changes. The stored layout is applied only when asked for.
        /// </summary>
        public void BuildRibbonWithoutCommandBindings(Boolean applyCustomization)
        {
            handleBuildRibbon();
            if (applyCustomization)
            {
                RibbonLayoutStoreHandler.ApplyCustomizedLayout(this, RibbonLayoutStoreHandler.CurrentCustomLayout);
            }
        }

        /// <summary>
        /// Empty hook that subclasses override to create the ribbon items.
        /// </summary>
        protected virtual void handleBuildRibbon()
        {
        }

        protected override void Dispose(bool disposing)
        {
            Toolbar.LinksChanged -= new LinksChangedEventHandler(Toolbar_LinksChanged);
            if (disposing)
            {
                if (tooltipTimer != null)
                {
                    tooltipTimer.Dispose();
                }
                if (toolTipController != null)
                {
                    toolTipController.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void Toolbar_LinksChanged(System.ComponentModel.CollectionChangeEventArgs e)
        {
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            RibbonLayoutStoreHandler.HandleQuickAccessToolbarChanged(this, e);
        }

        /// <summary>
        /// A hint shown through this controller appears after 2000 ms, stays for up to 15000 ms,
        /// and closes on a click.
        /// </summary>
        private void initializeTooltipController()
        {
            toolTipController = new DevExpress.Utils.ToolTipController();
            toolTipController.AutoPopDelay = 15000;
            toolTipController.CloseOnClick = DevExpress.Utils.DefaultBoolean.True;
            toolTipController.InitialDelay = 2000; toolTipController.ReshowDelay = 2000;
            toolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.RightCenter;
        }

        /// <summary>
        /// Every highlight change stops the timer, remembers the new link and hides any hint
        /// already shown. The 1500 ms timer is restarted only for a menu link whose supertip has
        /// two or more items and whose popup is not drawn as text or as small images with text.
        /// </summary>
        private void Manager_HighlightedLinkChanged(object sender, HighlightedLinkChangedEventArgs e)
        {
            if (tooltipTimer == null)
            { 
                tooltipTimer = new System.Windows.Forms.Timer();
                tooltipTimer.Interval = 1500;
                tooltipTimer.Tick+=new EventHandler(tooltipTimer_Tick);
            }

            tooltipTimer.Stop();
            lastHighglightedItem = e.Link;
            toolTipController.HideHint();

            // A null link, as when the highlight leaves all items, ends here with the hint already
            // hidden.
            if (e.Link == null || e.Link.Item == null || !e.Link.IsLinkInMenu) return;
            // A supertip with zero or one item is reset and gets no delayed hint.
            if (e.Link.Item.SuperTip!=null &&  e.Link.Item.SuperTip.Items.Count<2) 
            { 
                e.Link.Item.ResetSuperTip(); 
                return; 
            }

            // A link that opens a popup drawn in text-only or small-images-text mode gets no
            // delayed hint.
            PopupMenu link = e.Link.LinkedObject as PopupMenu;
            if (link != null && (link.MenuDrawMode == MenuDrawMode.SmallImagesText || link.MenuDrawMode == MenuDrawMode.Text)) return;
            tooltipTimer.Start();
        }

        private void tooltipTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first means the hint is shown once for each highlight, not repeated on
            // every interval.
            tooltipTimer.Stop();

            DevExpress.Utils.ToolTipControllerShowEventArgs args = new DevExpress.Utils.ToolTipControllerShowEventArgs();
            args.SuperTip = lastHighglightedItem.Item.SuperTip;
            args.ToolTipType = ToolTipType.SuperTip;
            // The hint appears at the mouse position, not beside the link.
            toolTipController.ShowHint(args, Cursor.Position);
        }

        private DevExpress.XtraBars.RibbonGalleryBarItem pinnedTemplatesGallery;
        public DevExpress.XtraBars.RibbonGalleryBarItem PinnedTemplatesGallery
        {
            get { return pinnedTemplatesGallery; }
            // The value must be non-null, since the hover and leave handlers are attached to it
            // directly. Those handlers track which pinned template the mouse is over.
            set
            {
                this.pinnedTemplatesGallery = value;
                this.pinnedTemplatesGallery.GalleryItemHover += new DevExpress.XtraBars.Ribbon.GalleryItemEventHandler(rgPinnedTemplates_GalleryItemHover);
                this.pinnedTemplatesGallery.GalleryItemLeave += new DevExpress.XtraBars.Ribbon.GalleryItemEventHandler(rgPinnedTemplates_GalleryItemLeave);
            }
        }

        /// <summary>
        /// The customization menu keeps its links between openings, so the added entries are
        /// inserted only once.
        /// </summary>
        bool customizationMenuIsInitialized = false;
        DevExpress.XtraBars.BarButtonItem unpinMenuItem;

        private void ribbonControl1_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
        {
            BarItemLinkCollection itemLinks = e.CustomizationMenu.ItemLinks;
            // Both entries are inserted at index 0, so Unpin, added second, ends up above
            // Customize, giving Unpin, Customize, then the built-in entries.
            if (!customizationMenuIsInitialized)
            {
                DevExpress.XtraBars.BarButtonItem customizeMenuItem = new DevExpress.XtraBars.BarButtonItem();
                customizeMenuItem.Caption = RentaZoResourceManager.Instance.GetString("Ribbon.Customize");
                customizeMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(customizeContextMenuItem_ItemClick);
                itemLinks.Insert(0, customizeMenuItem);

                // Unpin is added only if a gallery was assigned before the menu was first shown. A
                // gallery assigned later never gets the entry.
                DevExpress.XtraBars.RibbonGalleryBarItem pt = PinnedTemplatesGallery;
                if (pt != null)
                {
                    unpinMenuItem = new DevExpress.XtraBars.BarButtonItem();
                    unpinMenuItem.Caption = RentaZoResourceManager.Instance.GetString("Ribbon.Unpin");
                    unpinMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(unpinMenuItem_ItemClick);
                    itemLinks.Insert(0, unpinMenuItem);
                }
                customizationMenuIsInitialized = true;

            }

            foreach (BarItemLink barItemLink in itemLinks)
            {
                // Matches only this exact caption text, including the ampersand mnemonic.
                if (barItemLink.Caption == "&Show Quick Access Toolbar Below the Ribbon")
                {// Hide menu item from preset.
                    barItemLink.Visible = false;
                }

                // Visibility is reset for every link on each show, because the menu and its links
                // are reused between openings; only the preset entry and the add-to-toolbar entry
                // of a filtered command stay hidden.
                if ((e.Link is BarButtonItemLink) && (e.Link.Item is BarButtonItem)
                    && (RibbonLayoutStoreHandler.IsFilteredCommand(e.Link.Item.Name))
                    && barItemLink.Caption.Equals(RentaZoResourceManager.Instance.GetString("Ribbon.RibbonToolbarAdd"))
                    )
                {// Hide menu item from filtered commands.
                    barItemLink.Visible = false;
                }
                else if (barItemLink.Caption != "&Show Quick Access Toolbar Below the Ribbon")
                {
                    barItemLink.Visible = true;
                }
            }

            // Unpin shows only while a gallery item is hovered, that is, while selectedTemplate
            // holds a parsed id.
            if (unpinMenuItem != null)
            {
                unpinMenuItem.Visibility = (selectedTemplate == Guid.Empty) 
                    ? DevExpress.XtraBars.BarItemVisibility.Never 
                    : DevExpress.XtraBars.BarItemVisibility.Always;
            }

        }

        private void unpinMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (selectedTemplate == Guid.Empty) return;
            PinnedTemplateManager.Instance.UnPin(selectedTemplate);
        }

        /// <summary>
        /// Set from the tag of the hovered gallery item and cleared on leave. Guid.Empty means no
        /// template is selected.
        /// </summary>
        private Guid selectedTemplate = Guid.Empty;

        void rgPinnedTemplates_GalleryItemHover(object sender, DevExpress.XtraBars.Ribbon.GalleryItemEventArgs e)
        {
            // If the tag text is not a GUID, TryParse leaves Guid.Empty, so the Unpin entry stays
            // hidden.
            Guid.TryParse(e.Item.Tag.ToString(), out selectedTemplate);
        }

        void rgPinnedTemplates_GalleryItemLeave(object sender, DevExpress.XtraBars.Ribbon.GalleryItemEventArgs e)
        {
            selectedTemplate = Guid.Empty;
        }

        void customizeContextMenuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // If no delegate has been registered, clicking Customize does nothing.
            if (UIThreadInvokeService.ShowRibbonCustomizationFormDelegate != null)
            {
                UIThreadInvokeService.ShowRibbonCustomizationFormDelegate();
            }
        }

        public void CleanUp()
        {
            // The subclass hook runs first, while handlers and items are still in place. Items are
            // cleared after the builder's own cleanup.
            cleanUp();
            if (pinnedTemplatesGallery != null)
            {
                this.pinnedTemplatesGallery.GalleryItemHover -= new DevExpress.XtraBars.Ribbon.GalleryItemEventHandler(rgPinnedTemplates_GalleryItemHover);
                this.pinnedTemplatesGallery.GalleryItemLeave -= new DevExpress.XtraBars.Ribbon.GalleryItemEventHandler(rgPinnedTemplates_GalleryItemLeave);
            }
            Manager.HighlightedLinkChanged -= new HighlightedLinkChangedEventHandler(Manager_HighlightedLinkChanged);
            ShowCustomizationMenu -= new RibbonCustomizationMenuEventHandler(ribbonControl1_ShowCustomizationMenu);
            Toolbar.LinksChanged -= new LinksChangedEventHandler(Toolbar_LinksChanged);
            if (tooltipTimer != null)
            {
                tooltipTimer.Tick -= new EventHandler(tooltipTimer_Tick);
            }

            ribbonBuilder.CleanUp();
            Items.Clear();

            // The view info is dropped only after the items are cleared.
            cleanUpViewInfo();
            this.SizeChanged -= new EventHandler(RibbonControlEx_SizeChanged);
        }

        private void cleanUpViewInfo()
        {
            try
            {
                // Finds the private instance field named viewInfo on the base RibbonControl by
                // reflection and sets it to null on this instance. If the field is not found,
                // nothing happens.
                System.Type type = typeof(RibbonControl);
                FieldInfo fi = type.GetField("viewInfo", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi == null)
                {
                    return;
                }
                fi.SetValue(this, null, BindingFlags.NonPublic, null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empty hook that subclasses override; CleanUp calls it before it removes any handler.
        /// </summary>
        protected virtual void cleanUp()
        {
        }
    }
}
