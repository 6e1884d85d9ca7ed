using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Internal;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls._Client_;
using RentaZo.Project.RibbonLayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Utils;

namespace RentaZo.Project
{
    /// <summary>
    /// Handles the persistence relevant steps of a ribbon layout.
    /// If the user can the ribbon layout (rename buttons, menues, changing order of command buttons),
    /// this class can set a predefined layout and is able to persist those layout changes.
    /// </summary>
    public static class RibbonLayoutStoreHandler
    {
        public const string ToolbarGroupPrefix = "RibbonGroup:";

        private static readonly string customRibbonLayoutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName, "UserRibbonLayout.xml");
        private static readonly string quickAccessToolbarName = "_rpQAT_";

        // Builds the ribbon and remembers its layout. Next, the file stored layout gets applied to all opened ribbons.
        public static void InitializeCustomization(RibbonControl mainRibbonControl)
        {
            // A temporary online PM ribbon, built without command bindings, is used only to
            // capture the original layout of the online workflow page. It is disposed right after.
            var onlinePmRibbonControl = new OnlinePMRibbonControl();
            onlinePmRibbonControl.BuildRibbonWithoutCommandBindings(false);

            // The original layout must be captured before the stored file is applied; otherwise
            // the "original" would already contain the user's customizations.
            storeCurrentLayoutAsOriginal(mainRibbonControl, onlinePmRibbonControl);
            onlinePmRibbonControl.CleanUp();
            onlinePmRibbonControl.Dispose();

            if (File.Exists(customRibbonLayoutPath))
            {
                ApplyLayoutFromFileForAllRibbon(customRibbonLayoutPath);
            }
        }

        private static void storeCurrentLayoutAsOriginal(RibbonControl mainRibbonControl, OnlinePMRibbonControl onlinePmRibbonControl)
        {
            originalLayout = GetCurrentLayout(mainRibbonControl, onlinePmRibbonControl);
            fullOriginalLayout = getFullLayout(mainRibbonControl, onlinePmRibbonControl);
        }

        #region getting/setting

        private static RibbonLayoutStore originalLayout;
        private static FullRibbonLayoutStore fullOriginalLayout;
        private static RibbonLayoutStore currentCustomLayout;

        public static RibbonLayoutStore OriginalLayout
        {
            get 
            {
                if (DesignHelper.IsDesigning())
                    return null;          
                // A clone is returned so callers can change the layout without touching the stored
                // original. This needs InitializeCustomization to have run; before that
                // originalLayout is null.
                return originalLayout.Clone();
            }
        }

        public static FullRibbonLayoutStore FullOriginalLayout
        {
            get { return fullOriginalLayout; }
        }

        public static RibbonLayoutStore CurrentCustomLayout
        {
            get
            {
                if (currentCustomLayout == null)
                    return OriginalLayout;
                return currentCustomLayout.Clone();
            }
        }

        public static void SaveCurrentLayoutToFile(string fileName, RibbonControl mainRibbonControl, OnlinePMRibbonControl onlinePmRibbonControl)
        {
            var storedLayout = GetCurrentLayout(mainRibbonControl, onlinePmRibbonControl);
            SaveLayoutToFile(fileName, storedLayout);
        }

        /// <summary>
        /// Save the storedLayout to the file 'fileName'
        /// </summary>
        public static void SaveLayoutToFile(string fileName, RibbonLayoutStore myLayoutStore)
        {
            // Every saved file is marked so that LoadLayoutFromFile does not add the r_HeyRentaZo
            // button again.
            myLayoutStore.HeyRentaZoButtonForceAdded = true;
            SerializationHelper.SerializeXML(myLayoutStore, fileName);
        }
        
        /// <summary>
        /// Read RibbonLayoutStore-File and set UI-layout for all opened ribbons.
        /// </summary>
        public static void ApplyLayoutFromFileForAllRibbon(string fileName)
        {
            // A layout loaded from any file other than the profile file is also copied into the
            // profile, so it is still in effect on the next start.
            var saveToAppData = !fileName.Equals(customRibbonLayoutPath, StringComparison.InvariantCultureIgnoreCase);

            RibbonLayoutStore storedLayout = LoadLayoutFromFile(fileName);
            if (storedLayout != null)
            {
                ApplyCustomizedLayoutForAllRibbon(storedLayout, saveToAppData);
            }
        }
        
        public static void ApplyLayoutFromFile(string fileName, RibbonControl ribbon)
        {
            RibbonLayoutStore storedLayout = LoadLayoutFromFile(fileName);
            if (storedLayout != null)
            {
                ApplyCustomizedLayout(ribbon, storedLayout);
            }
        }

        public static RibbonLayoutStore LoadLayoutFromFile(string fileName)
        {
            RibbonLayoutStore storedLayout = null;
            if (File.Exists(fileName))
            {
                storedLayout = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<RibbonLayoutStore>(fileName, true);

                if (storedLayout != null)
                {
                    // Files without the online workflow page fall back to the original one, so
                    // applying the layout never leaves that page empty.
                    if (storedLayout.OnlineProjectWorkflowPage == null)
                        storedLayout.OnlineProjectWorkflowPage = OriginalLayout.OnlineProjectWorkflowPage;

                    if (storedLayout.QuickAccessToolBar?.Items != null)
                    {
                        // Adds the r_HeyRentaZo button once to older files. The force-added flag
                        // is set on every save, so a user who later removes the button does not
                        // get it back.
                        if (!storedLayout.QuickAccessToolBar.Items.Contains("r_HeyRentaZo") && !storedLayout.HeyRentaZoButtonForceAdded)
                        {
                            storedLayout.QuickAccessToolBar.Items.Add("r_HeyRentaZo");
                            if (fileName.Equals(customRibbonLayoutPath, StringComparison.InvariantCultureIgnoreCase))
                                SaveLayoutToFile(fileName, storedLayout);
                        }
                    }
                }
            }
            return storedLayout;
        }

        public static RibbonLayoutStore GetCurrentLayout(RibbonControl mainRibbonControl, OnlinePMRibbonControl onlinePmRibbonControl)
        {
            var retval = new RibbonLayoutStore();
            retval.WorkFlowPage = getPage(mainRibbonControl.Pages.GetPageByName("rpWorkflow"));
            retval.QuickAccessPage = getPage(mainRibbonControl.Pages.GetPageByName("rpMyRibbon"));
            retval.OnlineProjectWorkflowPage = getPage(onlinePmRibbonControl.Pages.GetPageByName("rpOnlineWorkflow"));
            retval.QuickAccessToolBar = getToolbarItems(mainRibbonControl);
            return retval;
        }


        private static OnlinePMRibbonControl getOnlinePmRibbonForCustomization()
        {
            var ribbons = RibbonRegistry.Instance.GetOpenedRibbonControls();
            var onlinePmRibbonControl = ribbons.FirstOrDefault(r=>r is OnlinePMRibbonControl) as OnlinePMRibbonControl;
            if (onlinePmRibbonControl == null)
            {
                onlinePmRibbonControl = new OnlinePMRibbonControl();
                onlinePmRibbonControl.BuildRibbonWithoutCommandBindings(false);
                // Passing the new ribbon as its own reference type stops applyCustomizedLayout
                // from calling back into this method and recursing. The caller disposes the
                // ribbon once it has finished reading its items.
                applyCustomizedLayout(onlinePmRibbonControl, CurrentCustomLayout, onlinePmRibbonControl);
            }
            return onlinePmRibbonControl;
        }
        #endregion
         
         
        #region Applying Stored Layout

        public static void HandleQuickAccessToolbarChanged(RibbonControlEx ribbon, CollectionChangeEventArgs e)
        {
            // OnQuickAccessToolbarChanged is fired several time while ribbon.ApplyCustomization or if adding new ribbon item -> so wait until changes are done to store layout
            if (ribbon.IsCustomizationInProgress)
                return;

            // Group drop-down links added by the user are set to act as drop-downs, matching what
            // restoreToolbarGroup does for restored ones.
            if (e.Action == CollectionChangeAction.Add)
            {
                var newLink = e.Element as RibbonToolbarPopupItemLink;
                if (newLink != null)
                {
                    newLink.Item.ActAsDropDown = true;
                }
            }

            // CurrentCustomLayout returns a clone, so replacing the toolbar here does not change
            // the stored instance until it is passed on and saved below.
            var currentLayout = CurrentCustomLayout;
            currentLayout.QuickAccessToolBar = getToolbarItems(ribbon);
            // The ribbon that raised the change already shows the new toolbar, so it is skipped
            // and only the other windows are updated.
            ApplyCustomizedLayoutForAllOtherRibbon(currentLayout, ribbon);
            SaveLayoutToFile(customRibbonLayoutPath, currentLayout);
        }

        private static FullRibbonLayoutStore getFullLayout(RibbonControl mainRibbonControl, OnlinePMRibbonControl onlinePmRibbonControl)
        {
            var retval = new FullRibbonLayoutStore();
            retval.Pages = new List<Page>();
            retval.RibbonItems = new Dictionary<string, FullRibbonLayoutStore.RibbonItem>();
            retval.RibbonGroups = new Dictionary<string, Group>();
            retval.QuickAccessToolBar = getToolbarItems(mainRibbonControl);
            collectOriginalPages(mainRibbonControl, retval);
            collectOriginalPages(onlinePmRibbonControl, retval);
            collectAllRibbonItems(mainRibbonControl, retval);
            collectAllRibbonItems(onlinePmRibbonControl, retval);
            return retval;
        }

        private static void collectAllRibbonItems(RibbonControl myRibbonControl, FullRibbonLayoutStore fullLayout)
        {
            foreach (BarItem item in myRibbonControl.Items)
            {
                // Unnamed items cannot be looked up by name, so they are skipped. Only the first
                // ribbon's entry is kept for duplicate names, and the main ribbon is collected
                // first.
                if (item.Name == "")
                    continue;
                if (IsFilteredCommand(item.Name))
                    continue;
                var newStruct = new FullRibbonLayoutStore.RibbonItem();
                newStruct.Name = item.Name;
                newStruct.Text = item.Caption;

                // With two super-tip items, the tooltip text is taken from the second one (the
                // first is assumed to be the title); with a single item, from that one. Other
                // counts leave the tooltip unset.
                if (item.SuperTip != null && item.SuperTip.Items.Count == 2)
                {
                    var toolTip = item.SuperTip.Items[1] as ToolTipItem;
                    newStruct.Tooltip = toolTip.Text;
                }
                else if (item.SuperTip != null && item.SuperTip.Items.Count == 1)
                {
                    var toolTip = item.SuperTip.Items[0] as ToolTipItem;
                    newStruct.Tooltip = toolTip.Text;
                }
                newStruct.Text = checkDisplayName(newStruct);
                newStruct.Image = item.Glyph;

                var button = item as BarButtonItem;
                if (button != null && button.DropDownControl !=null)
                {
                    var menu = button.DropDownControl as PopupMenu;
                    if (menu != null)
                    {
                        newStruct.ChildItemNames = new List<string>();
                        foreach (BarItemLink childItem in menu.ItemLinks)
                        {
                            newStruct.ChildItemNames.Add(childItem.Item.Name);
                        }
                    }
                }

                if (!fullLayout.RibbonItems.ContainsKey(item.Name))
                {
                    fullLayout.RibbonItems.Add(item.Name, newStruct);
                }
            }
        }

        private static void collectOriginalPages(RibbonControl myRibbonControl, FullRibbonLayoutStore fullLayout)
        {
            foreach (var myMenuItem in myRibbonControl.TotalPageCategory.Pages)
            {
                var myPage = getPage(myMenuItem as RibbonPage);
                fullLayout.Pages.Add(myPage);

                foreach (var myGroup in myPage.Groups)
                {
                    if (!fullLayout.RibbonGroups.Keys.Contains(myGroup.Name))
                    {
                        fullLayout.RibbonGroups.Add(myGroup.Name, myGroup);
                    }
                }
            }
        }
       

        /// <summary>
        /// Return true if a command should be filtered from refreshing menu layouts. This is used for example for r_recent, which is a registered handler to handle clicking on recent file links, but has special handling in the main ribbon form for keeping the recent menu updated with last visited documents. We don't want to change that part, even if it's behind the ribbon layout API.
        /// </summary>
        public static bool IsFilteredCommand(string commandName)
        {
            var retval = false;
            var filteredComandPrefixes = new List<string>();
            filteredComandPrefixes.Add("r_Recent");
            filteredComandPrefixes.Add("_test_");
            foreach (var prefixName in filteredComandPrefixes)
            {
                // This is a prefix test that is case-sensitive and culture-sensitive, so
                // "r_RecentFiles" is filtered, while "R_recent" is not.
                if (commandName.StartsWith(prefixName))
                    retval = true;
            }
            return retval;
        }

        private static string checkDisplayName(FullRibbonLayoutStore.RibbonItem ribbonItem)
        {
            // A leading & (mnemonic marker) is removed, for example "&Save" becomes "Save". Some
            // named items get a resource string as their caption instead.
            if (ribbonItem.Text.IndexOf("&") == 0)
            {
                return ribbonItem.Text.Substring(1);
            }
            else if (ribbonItem.Name.Equals("bbgFormatGroup"))
            {
                return Common.RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonCommand.BbgFormatGroup");
            }
            else if (ribbonItem.Name.Equals("bbgFormatGroup2"))
            {
                return Common.RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonCommand.BbgFormatGroup2");
            }
            else if (ribbonItem.Name.Equals("rb_ServerSelector"))
            {
                return Common.RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonCommand.RbServerSelector");
            }
            else if (ribbonItem.Name.Equals("rgPinnedTemplates"))
            {
                return Common.RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonCommand.ribbonGaleryBarItem1");
            }
            return ribbonItem.Text;
        }


        /// <summary>
        /// Apply a new layout for all ribbons and store layout to user appdata if file does not equal user appdata storage
        /// </summary>
        public static void ApplyCustomizedLayoutForAllRibbon(RibbonLayoutStore rLayout, bool saveToAppData)
        {
            ApplyCustomizedLayoutForAllOtherRibbon(rLayout, null);

            if (saveToAppData)
                SaveLayoutToFile(customRibbonLayoutPath, rLayout);
        }

        /// <summary>
        /// Apply a new layout for all open ribbons at one time, except the exceptionRibbon
        /// </summary>
        public static void ApplyCustomizedLayoutForAllOtherRibbon(RibbonLayoutStore rLayout, RibbonControl exceptionRibbon)
        {
            // Records the layout as current before it is applied, so CurrentCustomLayout reflects
            // it even while the async applies are still pending.
            currentCustomLayout = rLayout;
            var openedRibbonControls = RibbonRegistry.Instance.GetOpenedRibbonControls();
            foreach (var ribbonControl in openedRibbonControls)
            {
                if (ribbonControl != exceptionRibbon)
                    ApplyCustomizedLayout(ribbonControl, rLayout);
            }
        }

        /// <summary>
        /// Applies the given layout on the passed ribbon control asynchronously. The caller shoud take care of each ribbon control getting a different instance of RibbonLayoutStore.
        /// </summary>
        public static void ApplyCustomizedLayout(RibbonControl ribbon, RibbonLayoutStore rLayout)
        {
            // The layout is applied on the ribbon's own UI thread through the invoker. Each ribbon
            // should get its own layout instance, because the layout is captured and used later.
            InvokeHelper.AsyncInvoke(ribbon, () =>
            {
                applyCustomizedLayout(ribbon as RibbonControlEx, rLayout);
            });
        }


        /// <summary>
        /// Applies the given layout on the passed ribbon control synchronously for the main ribbon. If it is an online editor, it gets the type of the ribbon 
        /// trough RibbonRegistry for all other online ribbons like the online project workflow ribbons.
        /// The caller shoud take care of each ribbon control getting a different instance of RibbonLayoutStore.
        /// </summary>
        private static void applyCustomizedLayout(RibbonControlEx ribbon, RibbonLayoutStore rLayout, RibbonControl onlinePmRibbonType = null)
        {
            if (DesignHelper.IsDesigning())
                return;

            RibbonControl onlinePmReference = null;
            try
            {
                // Set so that toolbar change events fired while rebuilding are ignored by
                // HandleQuickAccessToolbarChanged; otherwise each rebuild would save again and
                // re-apply to the other ribbons. The finally block resets the flag even if
                // restoring throws.
                ribbon.IsCustomizationInProgress = true;

                currentCustomLayout = rLayout;
                // Reference ribbons searched for commands missing from the target: the main ribbon
                // first, then an open online PM ribbon. If no such ribbon is open, a temporary
                // customized one is built.
                onlinePmReference = onlinePmRibbonType ?? getOnlinePmRibbonForCustomization();
                var types = new List<RibbonControl>() { ((IAppModel)ClientApplication.Instance).RibbonControl, onlinePmReference };
                var ribbonBuilder = new RibbonLayoutBuilder(ribbon);
                if (ribbon.Parent != null)
                    ribbonBuilder.Initialize(ribbon.Parent as RentaZo.ApplicationFramework.RibbonCommandForm);
                restorePage(ribbonBuilder, types, rLayout.WorkFlowPage);
                restorePage(ribbonBuilder, types, rLayout.QuickAccessPage);
                restorePage(ribbonBuilder, types, rLayout.OnlineProjectWorkflowPage);
                restoreToolbarItems(ribbonBuilder, types, rLayout.QuickAccessToolBar);

                if (ribbon.Parent is RibbonCommandForm)
                {
                    (ribbon.Parent as RibbonCommandForm).WindowCommandManager.UpdateCommandUIStates();
                }
            }
            finally
            {
                ribbon.IsCustomizationInProgress = false;
                var temporaryOnlinePmRibbon = onlinePmReference as OnlinePMRibbonControl;
                if (onlinePmRibbonType == null && temporaryOnlinePmRibbon != null && !RibbonRegistry.Instance.GetOpenedRibbonControls().Contains(temporaryOnlinePmRibbon))
                {
                    temporaryOnlinePmRibbon.CleanUp();
                    temporaryOnlinePmRibbon.Dispose();
                }
            }
        }

        private static Group getToolbarItems(RibbonControl myRibbonControl)
        {
            var storeObject = new Group();
            storeObject.Name = "QuickAccessToolbar";
            storeObject.Text = "";
            storeObject.Items = new List<string>();

            foreach (BarItemLink item in myRibbonControl.Toolbar.ItemLinks)
            {
                // Group drop-downs are stored as the prefix plus the group name, for example
                // "RibbonGroup:" + "Format" gives "RibbonGroup:Format". Any other link type
                // throws, so unknown items are never silently lost.
                if (item is RibbonToolbarPopupItemLink)
                    storeObject.Items.Add(ToolbarGroupPrefix + ((RibbonToolbarPopupItemLink)item as RibbonToolbarPopupItemLink).PageGroupName);
                else if (item is BarButtonItemLink || item is BarSubItemLink || item is BarButtonGroupLink || item is BarCheckItemLink || item is BarEditItemLink)
                    storeObject.Items.Add(item.Item.Name);
                else
                    throw new ApplicationException("Unexpected quickAccess menuitem type.");
            }

            return storeObject;
        }

        private static Page getPage(RibbonPage ribbonPage)
        {
            var storeObject = new Page();
            storeObject.Name = ribbonPage.Name;
            storeObject.Text = ribbonPage.Text;
            storeObject.Groups = new List<Group>();

            foreach (RibbonPageGroup group in ribbonPage.Groups)
            {
                // Groups and items whose names start with "_test_" are never stored.
                if (group.Name.StartsWith("_test_"))
                    continue;
                var groupStore = new Group();
                groupStore.Name = group.Name;
                groupStore.Text = group.Text;
                groupStore.Items = new List<string>();
                // Side effect: reading a page also sets a bullet glyph on the live ribbon group.
                group.Glyph = ImageProviderProxy.GetImage(ImageName.Bullet_ms);
                storeObject.Groups.Add(groupStore);

                foreach (BarItemLink item in group.ItemLinks)
                {
                    if (item.Item.Name.StartsWith("_test_"))
                        continue;
                    groupStore.Items.Add(item.Item.Name);
                }
            }

            return storeObject;
        }

        /// <summary>
        /// Restores a page based on the passed RibbonLayoutStore.RibbonPage object. 
        /// The function targets the ribbon contained by the ribbon builder.
        /// </summary>
        private static void restorePage(RibbonLayoutBuilder ribbonBuilder, List<RibbonControl> ribbonTypes, Page storedPage, bool keepOldGroupNamesIfNotModified = true)
        {
            if (storedPage == null)
                return;
            var ribbon = ribbonBuilder.Ribbon;
            foreach (RibbonPage ribbonPage in ribbon.Pages)
            {
                if (ribbonPage.Name == storedPage.Name)
                {
                    // A clone is kept before the groups are cleared, so that original group
                    // captions can still be looked up while the page is rebuilt.
                    var origRibbonPage = (RibbonPage)ribbonPage.Clone();
                    ribbonPage.Groups.Clear();
                    foreach (var storedGroup in storedPage.Groups)
                    {
                        var newGroup = new RibbonPageGroup();
                        newGroup.Name = storedGroup.Name;
                        // Uses the non-short-circuit &, so IsUserModifiedGroup is always
                        // evaluated. Groups the user renamed keep their stored text; other groups
                        // take the current caption from the ribbon, so a language change still
                        // shows up.
                        if (RibbonCustomizationForm.IsUserModifiedGroup(storedGroup.Name) &  keepOldGroupNamesIfNotModified)
                            newGroup.Text = storedGroup.Text;
                        else
                        {
                            if (origRibbonPage.Groups.GetGroupByName(storedGroup.Name) == null)
                                newGroup.Text = storedGroup.Text;
                            else
                                newGroup.Text = origRibbonPage.Groups.GetGroupByName(storedGroup.Name).Text;
                        }
                        if (newGroup.Glyph == null)
                        {
                            newGroup.Glyph = ImageProviderProxy.GetImage(ImageName.Bullet_ms);
                        }
                        ribbonPage.Groups.Add(newGroup);
                        newGroup.ShowCaptionButton = false;
                        newGroup.AllowTextClipping = false;
                        foreach (var itemName in storedGroup.Items)
                        {
                            restoreButton(itemName, ribbonBuilder, ribbonTypes, newGroup.ItemLinks, ribbonPage);
                        }
                    }
                    // Only the first page with a matching name is rebuilt. A stored page with no
                    // match in this ribbon is ignored.
                    return;
                }
            }
        }

        /// <summary>
        /// Restores a button to the toolbar based on the item name.
        /// Called by restoreToolbarItems method.
        /// </summary>
        private static void restoreToolbarButton(string itemName, RibbonLayoutBuilder ribbonBuilder, List<RibbonControl> ribbonTypes)
        {
            restoreButton(itemName, ribbonBuilder, ribbonTypes, ribbonBuilder.Ribbon.Toolbar.ItemLinks, null);
        }

        /// <summary>
        /// Restores a button based on the item name. 
        /// The button is added to the parentCollection. 
        /// If the button is not in the default layout, it tries to find it in the 
        /// original layout (custom commands like RSS query buttons can be present in 
        /// the original ribbon but not in the default layout, we want to restore them).
        /// In that case, a clone is made from the button in the original layout and
        /// added to the parentCollection. The clone is added to the destination ribbon 
        /// below the destination page.
        /// Called by restoreToolbarButton and restoreGroup methods.
        /// </summary>
        private static void restoreButton(string itemName, RibbonLayoutBuilder ribbonBuilder, List<RibbonControl> ribbonTypes,
            BaseRibbonItemLinkCollection parentCollection, RibbonPage parentPage)
        {
            // An item of this ribbon is linked directly. Otherwise the first reference ribbon, in
            // list order, that has the item provides a clone. Names found in no ribbon are skipped
            // without any error.
            var barItem = ribbonBuilder.Ribbon.Items[itemName];
            if (barItem != null)
            {
                parentCollection.Add(barItem);
            }
            else
            {
                //search all ribbons for the item
                foreach (var ribbonType in ribbonTypes)
                {
                    barItem = ribbonType.Items[itemName];
                    if (barItem != null)
                    {
                        barItem = ribbonBuilder.CloneBarItem(barItem, parentPage);
                        parentCollection.Add(barItem);
                        break;
                    }
                }
            }

            if ((barItem != null) && (barItem.Glyph == null))
            {
                barItem.Glyph = ImageProviderProxy.GetImage(ImageName.Bullet14_ms);
            }
        }

        /// <summary>
        /// Restores the current toolbar's items, using the ItemName list in the RibbonLayoutStore.RibbonGroup structure.
        /// The ItemName list is a series of returned BarItemLink.Item.Names or 
        /// RibbonGroup names with a prefix string in front (toolbarGroupPrefix).
        /// </summary>
        private static void restoreToolbarItems(RibbonLayoutBuilder ribbonBuilder, List<RibbonControl> ribbonTypes, Group storedToolbar)
        {
            var ribbon = ribbonBuilder.Ribbon;
            if (storedToolbar?.Items == null)
                return;
            // The toolbar is cleared first, so the stored list fully replaces the current items
            // and their order.
            ribbon.Toolbar.ItemLinks.Clear();
            var prefixLen = ToolbarGroupPrefix.Length;
            foreach (var itemName in storedToolbar.Items)
            {
                // Entries starting with the group prefix are toolbar drop-downs for whole page
                // groups. The length check stops the bare prefix from being treated as a group
                // with an empty name.
                if (itemName.Length > prefixLen && itemName.Substring(0, prefixLen) == ToolbarGroupPrefix)
                {
                    var groupName = itemName.Substring(prefixLen);
                    restoreToolbarGroup(groupName, ribbonTypes, ribbonBuilder);
                }
                else
                {
                    restoreToolbarButton(itemName, ribbonBuilder, ribbonTypes);
                }
            }
        }

        /// <summary>
        /// Builds stored toolbar groups.
        /// </summary>
        private static void restoreToolbarGroup(string groupName, List<RibbonControl> ribbonTypes, RibbonLayoutBuilder ribbonBuilder)
        {
            var ribbon = ribbonBuilder.Ribbon;
            var pageGroup = ribbon.GetGroupByName(groupName);
            if (pageGroup == null)
            {
                foreach (var ribbonType in ribbonTypes)
                {
                    pageGroup = ribbonType.GetGroupByName(groupName);
                    if (pageGroup != null)
                    {
                        //create a new group in the ribbon
                        var newRibbonPage = getRibbonPageForQuickAccessToolbar(ribbon);
                        var newPageGroup = new RibbonPageGroup(pageGroup.Text);
                        newPageGroup.Name = pageGroup.Name;
                        newPageGroup.AllowTextClipping = pageGroup.AllowTextClipping;
                        newPageGroup.ShowCaptionButton = pageGroup.ShowCaptionButton;
                        // Assumes the reference group has a glyph. getPage gives every group it
                        // reads a bullet glyph, so groups that were read before usually have one.
                        newPageGroup.Glyph = pageGroup.Glyph.Clone() as Image;
                        foreach (BarItemLink item in pageGroup.ItemLinks)
                        {
                            restoreButton(item.Item.Name, ribbonBuilder, ribbonTypes, newPageGroup.ItemLinks, newRibbonPage);
                        }
                        newRibbonPage.Groups.Add(newPageGroup);
                        pageGroup = newPageGroup;
                        break;
                    }
                }
            }
            if (pageGroup != null)
            {
                if (pageGroup.Glyph == null)
                {
                    pageGroup.Glyph = ImageProviderProxy.GetImage(ImageName.Bullet_ms);
                }
                foreach (var item in pageGroup.ItemLinks)
                {
                    var link = item as BarButtonItemLink;
                    if (link != null && link.Item.Glyph == null)
                    {
                        link.Item.Glyph = ImageProviderProxy.GetImage(ImageName.Bullet14_ms);
                    }
                }
                // The content button link is added only once, so applying the layout again does
                // not duplicate the toolbar entry. The DownChanged handler is attached only in
                // this branch.
                if (!ribbon.Toolbar.ItemLinks.Contains(pageGroup.ToolbarContentButtonLink))
                {
                    var b = pageGroup.ToolbarContentButtonLink.Item;
                    ribbon.Toolbar.ItemLinks.Add(b);

                    b.ActAsDropDown = true;
                    b.DownChanged += Item_DownChanged;
                }
            }
        }

        private static RibbonPage getRibbonPageForQuickAccessToolbar(RibbonControl ribbon)
        {
            foreach (RibbonPage page in ribbon.TotalPageCategory.Pages)
            {
                if (page.Name == quickAccessToolbarName)
                    return page;
            }

            // The hidden page that holds the toolbar-only groups is created once per ribbon and
            // reused afterwards.
            var retval = new RibbonPage(quickAccessToolbarName);
            retval.Name = quickAccessToolbarName;
            retval.Visible = false;
            ribbon.Pages.Add(retval);
            return retval;
        }

        /// <summary>
        /// Runs each time a toolbar group drop-down is pressed. It keeps the popup from opening
        /// empty by adding a disabled "no visible commands" entry, and removes that entry once real
        /// commands are visible again.
        /// </summary>
        private static void Item_DownChanged(object sender, ItemClickEventArgs e)
        {
            var barItem = new BarButtonItem();
            barItem.Caption = Common.RentaZoResourceManager.Instance.GetString("RibbonCustomization.NoVisibleCommands");
            barItem.Enabled = false;
            barItem.Name = "noVisibleCommands";
            barItem.Visibility = BarItemVisibility.Always;

            var toolbarPopupItem = (RibbonToolbarPopupItem) sender;
            var popupContentEmpty = true;
            var barItemNotFound = false;

            foreach (BarItemLink itemLink in toolbarPopupItem.PageGroup.ItemLinks)
            {
                if (itemLink.Item.Visibility == BarItemVisibility.Always)
                {
                    if (!itemLink.Item.Name.Equals(barItem.Name))
                    {
                        popupContentEmpty = false;
                    }
                    else
                    {
                        barItemNotFound = true;
                    }
                }
            }

            // Adds the disabled placeholder only when no other item is visible and it is not
            // already present. The variable named barItemNotFound is actually true when the
            // placeholder was found, so a second press never adds a duplicate.
            if (popupContentEmpty && !barItemNotFound)
            {
                toolbarPopupItem.PageGroup.ItemLinks.Add(barItem);
            }
            else if (!popupContentEmpty & barItemNotFound)
            {
                // Reached only when real commands are visible and the placeholder is still
                // present, so First always finds it here; the placeholder is removed again so it
                // does not show beside real commands.
                var placeholderLink = toolbarPopupItem.PageGroup.ItemLinks.Cast<BarItemLink>().First(l => l.Item.Name.Equals(barItem.Name));
                toolbarPopupItem.PageGroup.ItemLinks.Remove(placeholderLink.Item);
            }
        }
        #endregion
    }
}
