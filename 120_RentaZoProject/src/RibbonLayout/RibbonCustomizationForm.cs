/*
 * Provides a dialog for editing three customizable ribbon pages and the quick access toolbar, by
 * copying commands and groups from a read-only tree of all ribbon pages into an editable tree. The
 * left tree is always built from the full original layout. The right tree mirrors the editable
 * layout store: add, remove, move and rename change the tree nodes and the matching store lists
 * together, so a node's index under its parent must stay equal to its entry's index in the store
 * list. Groups whose names carry the user-modified marker can appear both under a page and as
 * linked copies under the toolbar, and edits to them are repeated on each node found by name.
 * After each selection or structural change, button and context-menu states are recomputed from
 * where the selections sit in both trees. OK hands the store to the layout handler; import, export
 * and reset replace or save the whole store.
 */
namespace RentaZo.Project.RibbonLayout
{
    using DevExpress.XtraBars.Ribbon;
    using RentaZo.Common;
    using RentaZo.Controls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// A WinForms dialog with two trees: tvLeftTree is the source of commands and groups,
    /// tvRightTree is the editable target. The right tree has two modes chosen through
    /// cbRibbonPages. In the full view the top level is a toolbar node followed by the three pages;
    /// in the toolbar-only view the top level is the toolbar entries themselves.
    /// rightTreeOnlyShowsToolbar records which mode is showing, and most operations branch on it.
    /// </summary>
    public class RibbonCustomizationForm : Form
    {
        /// <summary>
        /// Tests for the marker anywhere in the name, not only as a prefix, so any name containing
        /// it counts. Every name made by getUserModifiedName contains it.
        /// </summary>
        public static bool IsUserModifiedGroup(string name)
        {
            return name.Contains("userModifiedGroup");
        }

        /// <summary>
        /// The layout read from the main ribbon becomes the store this dialog edits, so the main
        /// ribbon must already be built.
        /// </summary>
        public RibbonCustomizationForm(RibbonControl mainRibbonControl)
        {
            // Controls must exist before the localizer can set their texts.
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // The full original layout is the lookup source for item texts, images, tooltips and
            // child items throughout the dialog; this class only reads it.
            this.initialFullRibbonLayoutStore = RibbonLayoutStoreHandler.FullOriginalLayout;
            // A temporary second ribbon is built without command bindings only so the current
            // layout can be read from both ribbons together. It is cleaned up and disposed before
            // any tree is built.
            using (OnlinePMRibbonControl control = new OnlinePMRibbonControl())
            {
                control.BuildRibbonWithoutCommandBindings(true);
                this.layoutStore = RibbonLayoutStoreHandler.GetCurrentLayout(mainRibbonControl, control);
                control.CleanUp();
            }
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
            // initial contents of both trees are built explicitly below to match the first entry
            // of each combo box.
            this.initializeComboBox();
            // The shared image list is assigned before any nodes are created; both trees resolve
            // node images through it by key.
            this.buildRibbonImagesFromFullLayoutStore();
            this.buildRightTreeContentFromRibbonLayoutStore();
            this.buildLeftTreeAllRibbonTabs();
            // Keeps the selected node highlighted while focus is on the other tree or a button,
            // since the buttons act on both selections.
            this.tvLeftTree.HideSelection = false;
            this.tvRightTree.HideSelection = false;
        }

        /// <summary>
        /// Fills both combo boxes with localized entries. The selection handlers compare the
        /// selected text against the same resource strings, so the keys here and in the handlers
        /// must stay in step. Entry 0 of each combo box is the default view the constructor builds.
        /// </summary>
        private void initializeComboBox()
        {
            this.cbCommands.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.AllRibbonTabs"));
            this.cbCommands.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.MainRibbonTabs"));
            this.cbCommands.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.OnlinePmRibbonTabs"));
            this.cbCommands.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.AllCommands"));
            this.cbCommands.SelectedIndex = 0;
            this.cbRibbonPages.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.AllCustomizableAreas"));
            this.cbRibbonPages.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.QuickAccessToolbar"));
            this.cbRibbonPages.Items.Add(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.CustomizableRibbonTabs"));
            this.cbRibbonPages.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the right tree for the chosen view. The branch that runs sets
        /// rightTreeOnlyShowsToolbar, which addNode, removeNode, the move methods and the
        /// availability check depend on. An entry that matches none of the strings leaves the tree
        /// empty.
        /// </summary>
        private void cbRibbonPages_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.tvRightTree.Nodes.Clear();
            if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.AllCustomizableAreas")))
            {
                this.buildRightTreeContentFromRibbonLayoutStore();
            }
            else if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.QuickAccessToolbar")))
            {
                this.buildRightTreeQuickAccessToolbar();
            }
            else if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonPagesComboBox.CustomizableRibbonTabs")))
            {
                this.buildRightTreeCustomPages();
            }
        }

        /// <summary>
        /// Rebuilds the left tree for the chosen source. Only the all-commands branch sets
        /// leftTreeOnlyShowsCommands to true, which makes every node of that flat list count as a
        /// command in checkButtonAndMenuAvailability.
        /// </summary>
        private void cbCommands_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.tvLeftTree.Nodes.Clear();
            if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.AllRibbonTabs")))
            {
                this.buildLeftTreeAllRibbonTabs();
            }
            else if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.MainRibbonTabs")))
            {
                this.buildLeftTreeCoreRibbonTabs();
            }
            else if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.OnlinePmRibbonTabs")))
            {
                this.buildLeftTreeOnlineProjectRibbonTabs();
            }
            else if (((ComboBox)sender).SelectedItem.Equals(RentaZoResourceManager.Instance.GetString("RibbonCustomization.CommandsComboBox.AllCommands")))
            {
                this.buildLeftTreeAllCommands();
            }
        }

        /// <summary>
        /// Builds one image list keyed by item name and shares it between both trees, so a command
        /// node only needs its ImageKey set to its item name.
        /// </summary>
        private void buildRibbonImagesFromFullLayoutStore()
        {
            ImageList imageList = new ImageList();
            using (Graphics graphics = CreateGraphics())
            {
                // An ImageList starts at 16 by 16 pixels. Above 96 DPI it is scaled by the DPI
                // ratio: at 144 DPI, 16 × 144 / 96 = 24, giving 24 by 24. At 96 DPI or below the
                // default size is kept.
                if (graphics.DpiX > 96f)
                {
                    imageList.ImageSize = new Size((int)(((float)imageList.ImageSize.Width) * graphics.DpiX / 96f), (int)(((float)imageList.ImageSize.Height) * graphics.DpiY / 96f));
                }
            }
            // The blank image under the empty key is added first, so it takes index 0.
            imageList.Images.Add("", ImageProviderProxy.GetImage(ImageName.Empty));
            // Items without an image get no entry, so no image is stored under their key.
            foreach (var keyValuePair in this.initialFullRibbonLayoutStore.RibbonItems)
            {
                if (keyValuePair.Value.Image != null)
                {
                    imageList.Images.Add(keyValuePair.Key, keyValuePair.Value.Image);
                }
            }
            // All page and group nodes of both trees use this folder image key.
            imageList.Images.Add("customFolder", ImageProviderProxy.GetImage(ImageName.CustomizeRibbonGroup));
            this.tvRightTree.ImageList = imageList;
            this.tvLeftTree.ImageList = imageList;
        }

        /// <summary>
        /// A new Font is created on each call; it marks linked group copies under the toolbar.
        /// </summary>
        private Font getLinkedGroupFont()
        {
            return new Font(this.tvRightTree.Font, FontStyle.Italic);
        }

        /// <summary>
        /// Appended to the text of linked group nodes, both when they are built and when
        /// renameNodeInLayoutStore renames them.
        /// </summary>
        private string getLinkedGroupPostfix()
        {
            return RentaZoResourceManager.Instance.GetString("RibbonCustomization.RibbonCommand.LinkedGroupPostfix");
        }

        /// <summary>
        /// In the full view the toolbar node is added first, so it is Nodes[0] and becomes the
        /// initial selection; the three pages follow. Building the toolbar before the pages lets
        /// renames made while the pages load find the linked toolbar copies by name.
        /// </summary>
        private void buildRightTreeContentFromRibbonLayoutStore()
        {
            this.rightTreeOnlyShowsToolbar = false;
            this.buildRightTreeQuickAccessToolbarAsPage();
            this.buildRightTreeCustomPages();
        }

        /// <summary>
        /// In the toolbar-only view each toolbar entry is a top-level node. A top-level node's
        /// index therefore equals its entry's index in QuickAccessToolBar.Items, which addNode,
        /// removeNode and the move methods rely on in this view.
        /// </summary>
        private void buildRightTreeQuickAccessToolbar()
        {
            this.rightTreeOnlyShowsToolbar = true;
            List<string> invalidCommandNames = new List<string>();
            foreach (string ribbonCommand in this.layoutStore.QuickAccessToolBar.Items)
            {
                this.addRightToolbarNode(ribbonCommand, invalidCommandNames, true);
            }
            // Entries that resolve to no item or group are dropped from the store. The group
            // number is ignored for the toolbar.
            this.deleteInvalidCommands(invalidCommandNames, this.layoutStore.QuickAccessToolBar.Name, 0);
            // With no nodes nothing gets selected and AfterSelect never fires, so the buttons are
            // refreshed here directly for the empty-toolbar state.
            if (this.tvRightTree.Nodes.Count == 0)
            {
                this.checkButtonAndMenuAvailability();
                return;
            }
            this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[0];
        }

        /// <summary>
        /// Wraps the toolbar entries under one top-level node named after the toolbar, so it can
        /// sit beside the pages in the full view.
        /// </summary>
        private void buildRightTreeQuickAccessToolbarAsPage()
        {
            this.rightTreeOnlyShowsToolbar = false;
            this.addRightPageNode(RentaZoResourceManager.Instance.GetString("RibbonCustomization.QuickAccessToolbarName"), this.layoutStore.QuickAccessToolBar.Name);
        }

        /// <summary>
        /// Adds the three customizable pages in a fixed order; callers clear the tree first.
        /// Selecting Nodes[0] raises AfterSelect, which refreshes the buttons.
        /// </summary>
        private void buildRightTreeCustomPages()
        {
            this.rightTreeOnlyShowsToolbar = false;
            this.addRightPageNode(this.layoutStore.WorkFlowPage.Text, this.layoutStore.WorkFlowPage.Name);
            this.addRightPageNode(this.layoutStore.QuickAccessPage.Text, this.layoutStore.QuickAccessPage.Name);
            this.addRightPageNode(this.layoutStore.OnlineProjectWorkflowPage.Text, this.layoutStore.OnlineProjectWorkflowPage.Name);
            if (this.tvRightTree.Nodes.Count != 0)
            {
                this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[0];
            }
        }

        /// <summary>
        /// Adds a top-level node named pageName, then its contents: the toolbar entries when
        /// pageName is the toolbar name, otherwise the groups of the stored page. Children are
        /// always appended to the last top-level node, so this node must be added first.
        /// </summary>
        private void addRightPageNode(string readableText, string pageName)
        {
            TreeNode value = this.createCustomGroupNode(readableText, pageName, false);
            this.tvRightTree.Nodes.Add(value);
            if (pageName.Equals(this.layoutStore.QuickAccessToolBar.Name))
            {
                List<string> invalidCommandNames = new List<string>();
                foreach (string ribbonCommand in this.layoutStore.QuickAccessToolBar.Items)
                {
                    this.addRightToolbarNode(ribbonCommand, invalidCommandNames, false);
                }
                this.deleteInvalidCommands(invalidCommandNames, this.layoutStore.QuickAccessToolBar.Name, 0);
                return;
            }
            Page storedPageByName = this.getStoredPageByName(pageName);
            foreach (Group group in storedPageByName.Groups)
            {
                this.addRightGroupNode(group, pageName);
            }
        }

        /// <summary>
        /// Adds one group node, with its commands, under the last page node. When the group name is
        /// known in the full original layout, the display text comes from there and the stored text
        /// is not shown; otherwise the stored text is used.
        /// </summary>
        private void addRightGroupNode(Group group, string pageName)
        {
            bool rename = false;
            TreeNode node;
            Group groupWithName = this.initialFullRibbonLayoutStore.GetGroupWithName(group.Name);
            if (groupWithName != null)
            {
                node = this.createCustomGroupNode(groupWithName.Text, group.Name, false);
            }
            else
            {
                node = this.createCustomGroupNode(group.Text, group.Name, false);
                // A group unknown to the original layout and lacking the marker is converted into
                // a user-modified group, so later edits follow the user-modified rules.
                if (!group.Name.Contains("userModifiedGroup"))
                {
                    rename = true;
                }
            }
            // The node must be attached before the rename, because renameNodeInLayoutStore finds
            // the store group through the node's parent and index.
            this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].Nodes.Add(node);
            if (rename)
            {
                // Passing the stored text forces the rename. This gives the store group and the
                // node a fresh marker name and updates any linked copies already built under the
                // toolbar node.
                this.setNodeForRename(node, group.Text);
            }
            List<string> invalidCommandNames = new List<string>();
            // Only items known to the full original layout get a node. The rest are collected and
            // removed from the stored group afterwards, because changing a List while enumerating
            // it throws.
            foreach (string text in group.Items)
            {
                FullRibbonLayoutStore.RibbonItem itemWithName = this.initialFullRibbonLayoutStore.GetItemWithName(text);
                if (itemWithName != null)
                {
                    this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].LastNode.Nodes.Add(this.createRightCommandNode(text, itemWithName));
                }
                else
                {
                    invalidCommandNames.Add(text);
                }
            }
            // A group node's index under its page equals the group's index in the page's Groups
            // list, because groups are added in the same order.
            this.deleteInvalidCommands(invalidCommandNames, pageName, this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].LastNode.Index);
        }

        /// <summary>
        /// Resolves one toolbar entry. A known item becomes a command node; an entry with the group
        /// prefix becomes an italic linked group node with its commands; anything else is recorded
        /// as invalid. With asToolbar true the node goes at the top level (toolbar-only view); with
        /// false it goes under the last top-level node, which is the toolbar node of the full view.
        /// </summary>
        private void addRightToolbarNode(string ribbonCommand, List<string> invalidCommandNames, bool asToolbar)
        {
            FullRibbonLayoutStore.RibbonItem itemWithName = this.initialFullRibbonLayoutStore.GetItemWithName(ribbonCommand);
            if (itemWithName != null)
            {
                if (asToolbar)
                {
                    this.tvRightTree.Nodes.Add(this.createRightCommandNode(ribbonCommand, itemWithName));
                    return;
                }
                this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].Nodes.Add(this.createRightCommandNode(ribbonCommand, itemWithName));
                return;
            }
            else
            {
                if (ribbonCommand.Contains("RibbonGroup:"))
                {
                    // Example: "RibbonGroup:abc" gives groupName "abc". The substring starts right
                    // after the prefix length, so the prefix is expected at the start of the
                    // entry.
                    int startIndex = "RibbonGroup:".Length;
                    string groupName = ribbonCommand.Substring(startIndex);
                    // The group is looked up in the original layout first and then in the three
                    // stored pages, so links to user-modified groups resolve too.
                    Group originalOrCustomizedGroupByName = this.getOriginalOrCustomizedGroupByName(groupName);
                    if (originalOrCustomizedGroupByName != null)
                    {
                        if (asToolbar)
                        {
                            this.tvRightTree.Nodes.Add(this.createCustomGroupNode(originalOrCustomizedGroupByName.Text, originalOrCustomizedGroupByName.Name, true));
                        }
                        else
                        {
                            this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].Nodes.Add(this.createCustomGroupNode(originalOrCustomizedGroupByName.Text, originalOrCustomizedGroupByName.Name, true));
                        }
                        // Items of a linked group that are unknown to the full layout are skipped
                        // without being recorded as invalid, since the toolbar stores only the
                        // group link, not its items.
                        using (List<string>.Enumerator enumerator = originalOrCustomizedGroupByName.Items.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                string text = enumerator.Current;
                                itemWithName = this.initialFullRibbonLayoutStore.GetItemWithName(text);
                                if (itemWithName != null)
                                {
                                    // In the toolbar-only view the group node is the last
                                    // top-level node; in the full view it is the last child of the
                                    // toolbar node.
                                    if (asToolbar)
                                    {
                                        this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].Nodes.Add(this.createRightCommandNode(text, itemWithName));
                                    }
                                    else
                                    {
                                        this.tvRightTree.Nodes[this.tvRightTree.Nodes.Count - 1].LastNode.Nodes.Add(this.createRightCommandNode(text, itemWithName));
                                    }
                                }
                            }
                            return;
                        }
                    }
                    // A prefixed entry naming a group that is found nowhere is invalid as well.
                    invalidCommandNames.Add(ribbonCommand);
                    return;
                }
                invalidCommandNames.Add(ribbonCommand);
                return;
            }
        }

        /// <summary>
        /// Searches the original layout, then WorkFlowPage, QuickAccessPage and
        /// OnlineProjectWorkflowPage in that order, and returns null when no group has the name.
        /// string.Equals makes the match exact and case-sensitive.
        /// </summary>
        private Group getOriginalOrCustomizedGroupByName(string groupName)
        {
            Group group = this.initialFullRibbonLayoutStore.GetGroupWithName(groupName);
            if (group == null)
            {
                group = this.layoutStore.WorkFlowPage.Groups.Find((Group x) => x.Name.Equals(groupName));
            }
            if (group == null)
            {
                group = this.layoutStore.QuickAccessPage.Groups.Find((Group x) => x.Name.Equals(groupName));
            }
            if (group == null)
            {
                group = this.layoutStore.OnlineProjectWorkflowPage.Groups.Find((Group x) => x.Name.Equals(groupName));
            }
            return group;
        }

        /// <summary>
        /// The node's Name and image key are the raw item name, so Find and the image list both
        /// work by it; only the displayed text is cleaned by getCommandName.
        /// </summary>
        private TreeNode createRightCommandNode(string commandName, FullRibbonLayoutStore.RibbonItem ribbonItem)
        {
            TreeNode treeNode = new TreeNode(this.getCommandName(commandName))
            {
                Name = commandName,
                ImageKey = commandName,
                SelectedImageKey = commandName
            };
            // Child nodes are created with a null item, so at most one level of child commands is
            // built below a command.
            if (ribbonItem != null)
            {
                this.addRightChildCommandNodes(ribbonItem, treeNode);
            }
            return treeNode;
        }

        /// <summary>
        /// ChildItemNames is null for items without sub-commands.
        /// </summary>
        private void addRightChildCommandNodes(FullRibbonLayoutStore.RibbonItem ribbonItem, TreeNode currentNode)
        {
            if (ribbonItem.ChildItemNames != null)
            {
                foreach (string commandName in ribbonItem.ChildItemNames)
                {
                    currentNode.Nodes.Add(this.createRightCommandNode(commandName, null));
                }
            }
        }

        /// <summary>
        /// The node's Name is the group or page name, which Find uses to locate linked copies of
        /// the same group. A linked copy differs only by the postfix and the italic font.
        /// </summary>
        private TreeNode createCustomGroupNode(string readableText, string groupName, bool isLinkedGroup)
        {
            TreeNode treeNode;
            if (!isLinkedGroup)
            {
                treeNode = new TreeNode(readableText);
            }
            else
            {
                treeNode = new TreeNode(readableText + this.getLinkedGroupPostfix());
                treeNode.NodeFont = this.getLinkedGroupFont();
            }
            treeNode.Name = groupName;
            treeNode.ImageKey = "customFolder";
            treeNode.SelectedImageKey = "customFolder";
            return treeNode;
        }

        /// <summary>
        /// List.Remove drops only the first matching entry per call, so a name listed twice removes
        /// two entries. The target list is looked up again on each pass.
        /// </summary>
        private void deleteInvalidCommands(List<string> invalidCommandNames, string pageName, int groupNumber)
        {
            foreach (string value in invalidCommandNames)
            {
                this.getGroupOrQuickAccessToolbar(pageName, groupNumber).Items.Remove(value);
            }
        }

        /// <summary>
        /// Maps a name to one of the three stored pages by exact match. Any other name, such as the
        /// toolbar name or a group name, gives null, which callers use to tell page nodes from
        /// other nodes.
        /// </summary>
        private Page getStoredPageByName(string pageName)
        {
            if (pageName.Equals(this.layoutStore.WorkFlowPage.Name))
            {
                return this.layoutStore.WorkFlowPage;
            }
            if (pageName.Equals(this.layoutStore.QuickAccessPage.Name))
            {
                return this.layoutStore.QuickAccessPage;
            }
            if (pageName.Equals(this.layoutStore.OnlineProjectWorkflowPage.Name))
            {
                return this.layoutStore.OnlineProjectWorkflowPage;
            }
            return null;
        }

        /// <summary>
        /// The toolbar is stored as a Group, so it can serve wherever an item list is needed.
        /// groupNumber is used only for pages and must then be a valid index into that page's
        /// Groups.
        /// </summary>
        private Group getGroupOrQuickAccessToolbar(string pageName, int groupNumber)
        {
            if (pageName.Equals(this.layoutStore.QuickAccessToolBar.Name))
            {
                return this.layoutStore.QuickAccessToolBar;
            }
            Page storedPageByName = this.getStoredPageByName(pageName);
            return storedPageByName.Groups[groupNumber];
        }

        /// <summary>
        /// Source view of all ribbon pages in a fixed order: one page, then the core pages, then
        /// eight more pages, then the online project pages. Each page name must exist in the full
        /// original layout.
        /// </summary>
        private void buildLeftTreeAllRibbonTabs()
        {
            this.leftTreeOnlyShowsCommands = false;
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpRentaZo");
            this.buildLeftTreeCoreRibbonTabs();
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTM");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTMEditor");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTB");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTBEditor");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpLiveDocs");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpAlignment");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpMuses");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTermExtraction");
            this.buildLeftTreeOnlineProjectRibbonTabs();
            if (this.tvLeftTree.Nodes.Count != 0)
            {
                this.tvLeftTree.SelectedNode = this.tvLeftTree.Nodes[0];
            }
        }

        /// <summary>
        /// Selects Nodes[0]. That node is this method's first page only when the tree was empty
        /// before the call.
        /// </summary>
        private void buildLeftTreeCoreRibbonTabs()
        {
            this.leftTreeOnlyShowsCommands = false;
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpProject");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpDocuments");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpPreparation");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpTranslation");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpReview");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpEdit");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpView");
            if (this.tvLeftTree.Nodes.Count != 0)
            {
                this.tvLeftTree.SelectedNode = this.tvLeftTree.Nodes[0];
            }
        }

        /// <summary>
        /// Adds the online project pages and sets no selection of its own.
        /// </summary>
        private void buildLeftTreeOnlineProjectRibbonTabs()
        {
            this.leftTreeOnlyShowsCommands = false;
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpOnlineProject");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpOnlinePreparation");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpOnlineView");
            this.buildLeftTreePageFromFullRibbonLayoutStore("rpOnlineFiles");
        }

        /// <summary>
        /// Builds the page, group, command and sub-command levels for one page of the full layout.
        /// New nodes are always appended to the last page node and its last group, so each level
        /// must be added before its children.
        /// </summary>
        private void buildLeftTreePageFromFullRibbonLayoutStore(string pageName)
        {
            Page page = this.initialFullRibbonLayoutStore.Pages.Find((Page x) => x.Name.Equals(pageName));
            this.tvLeftTree.Nodes.Add(this.createLeftNode(page.Text, page.Name, true, null));
            foreach (Group group in page.Groups)
            {
                this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].Nodes.Add(this.createLeftNode(group.Text, group.Name, true, null));
                // Items missing from the full layout get no node.
                foreach (string text in group.Items)
                {
                    FullRibbonLayoutStore.RibbonItem itemWithName = this.initialFullRibbonLayoutStore.GetItemWithName(text);
                    if (itemWithName != null)
                    {
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.Nodes.Add(this.createLeftNode(this.getCommandName(text), text, false, null));
                        if (itemWithName.ChildItemNames != null)
                        {
                            foreach (string text2 in itemWithName.ChildItemNames)
                            {
                                this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName(text2), text2, false, null));
                            }
                        }
                    }
                    // After each item, the check looks at the current group's last command node.
                    // Commands with these two names receive a fixed set of extra child commands,
                    // and those names must exist in the full layout for getCommandName to resolve
                    // them.
                    if (this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Name.Equals("bbgFormatGroup"))
                    {
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_Bold"), "r_Bold", false, null));
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_Italic"), "r_Italic", false, null));
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_Underline"), "r_Underline", false, null));
                    }
                    if (this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Name.Equals("bbgFormatGroup2"))
                    {
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_Superscript"), "r_Superscript", false, null));
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_Subscript"), "r_Subscript", false, null));
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].LastNode.LastNode.Nodes.Add(this.createLeftNode(this.getCommandName("r_ToggleCase"), "r_ToggleCase", false, null));
                    }
                }
            }
        }

        /// <summary>
        /// Pages and groups share the folder image, while commands use their own name as image key.
        /// A null tooltip leaves the node's tooltip unset.
        /// </summary>
        private TreeNode createLeftNode(string readableText, string name, bool isGroupOrPage, string tooltip)
        {
            TreeNode treeNode = new TreeNode(readableText)
            {
                Name = name
            };
            if (isGroupOrPage)
            {
                treeNode.ImageKey = "customFolder";
                treeNode.SelectedImageKey = "customFolder";
            }
            else
            {
                treeNode.ImageKey = name;
                treeNode.SelectedImageKey = name;
            }
            if (tooltip != null)
            {
                treeNode.ToolTipText = tooltip;
            }
            return treeNode;
        }

        /// <summary>
        /// Flat source view of every item in the full layout, ordered by raw Text with the default
        /// string comparer rather than by the cleaned display text. Sub-commands appear under their
        /// parent, and also at the top level when they are items in their own right.
        /// </summary>
        private void buildLeftTreeAllCommands()
        {
            this.leftTreeOnlyShowsCommands = true;
            var enumerable = from x in this.initialFullRibbonLayoutStore.RibbonItems
                             orderby x.Value.Text
                             select x;
            foreach (var keyValuePair in enumerable)
            {
                this.tvLeftTree.Nodes.Add(this.createLeftNode(this.getCommandName(keyValuePair.Value.Name), keyValuePair.Value.Name, false, keyValuePair.Value.Tooltip));
                if (keyValuePair.Value.ChildItemNames != null)
                {
                    foreach (string text in keyValuePair.Value.ChildItemNames)
                    {
                        // Each child name must be an item of the full layout, since its tooltip is
                        // read from that lookup.
                        FullRibbonLayoutStore.RibbonItem itemWithName = this.initialFullRibbonLayoutStore.GetItemWithName(text);
                        this.tvLeftTree.Nodes[this.tvLeftTree.Nodes.Count - 1].Nodes.Add(this.createLeftNode(this.getCommandName(text), text, false, itemWithName.Tooltip));
                    }
                }
            }
            if (this.tvLeftTree.Nodes.Count != 0)
            {
                this.tvLeftTree.SelectedNode = this.tvLeftTree.Nodes[0];
            }
        }

        /// <summary>
        /// Turns an item's raw text into display text; the item must exist in the full layout.
        /// Empty text falls back to the item name in angle brackets, so "bSave" gives
        /// "&lt;bSave&gt;". A trailing ellipsis is cut only when the first "..." is at the end:
        /// "Open..." gives "Open", but "A...B..." is kept whole. Ampersands are dropped, so "Save
        /// &amp;As" gives "Save As", and Environment.NewLine becomes a space.
        /// </summary>
        private string getCommandName(string rawName)
        {
            string text = this.initialFullRibbonLayoutStore.GetItemWithName(rawName).Text;
            if (text == "")
            {
                text = string.Format("<{0}>", this.initialFullRibbonLayoutStore.GetItemWithName(rawName).Name);
            }
            int num = text.IndexOf("...");
            if (num != -1 && num == text.Length - 3)
            {
                text = text.Substring(0, text.Length - 3);
            }
            text = text.Replace("&", "");
            text = text.Replace(Environment.NewLine, " ");
            return text;
        }

        /// <summary>
        /// Copies the selected source node, with its children, into the right tree and mirrors the
        /// change in the store. Commands go at the end of a selected toolbar node or group, or
        /// right after a selected toolbar entry or command; the new node becomes the selection. It
        /// needs a left selection, and in the full view a right selection; the add actions are
        /// enabled only in those states.
        /// </summary>
        private void addNode()
        {
            TreeNode treeNode = (TreeNode)this.tvLeftTree.SelectedNode.Clone();
            if (!this.rightTreeOnlyShowsToolbar)
            {
                if (this.tvRightTree.SelectedNode.Parent == null && this.tvRightTree.SelectedNode.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                {
                    this.layoutStore.QuickAccessToolBar.Items.Add(treeNode.Name);
                    this.tvRightTree.SelectedNode.Nodes.Add(treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Nodes[this.tvRightTree.SelectedNode.Nodes.Count - 1];
                    return;
                }
                if (this.tvRightTree.SelectedNode.Parent != null && this.tvRightTree.SelectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                {
                    // The new entry is inserted after the selected one: if index 2 is selected,
                    // the entry goes to index 3 in both the store list and the node list, keeping
                    // them aligned.
                    this.layoutStore.QuickAccessToolBar.Items.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode.Name);
                    this.tvRightTree.SelectedNode.Parent.Nodes.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Parent.Nodes[this.tvRightTree.SelectedNode.Index + 1];
                    return;
                }
                // Here the selected node is a group under a page, since toolbar entries were
                // handled above.
                if (this.tvRightTree.SelectedNode.Parent != null && this.tvRightTree.SelectedNode.Parent.Parent == null)
                {
                    TreeNode selectedNode = this.tvRightTree.SelectedNode;
                    this.getGroupOrQuickAccessToolbar(selectedNode.Parent.Name, selectedNode.Index).Items.Add(treeNode.Name);
                    this.tvRightTree.SelectedNode.Nodes.Add(treeNode);
                    // Adding to an unmarked group first converts it into a user-modified group:
                    // the store group and the node both receive a new marker name.
                    if (!this.tvRightTree.SelectedNode.Name.Contains("userModifiedGroup"))
                    {
                        this.renameNodeInLayoutStore(this.tvRightTree.SelectedNode.Text, false);
                    }
                    // Every other node with the same name is a linked copy of the group, for
                    // example under the toolbar. Each copy gets its own clone, so all copies list
                    // the same commands.
                    TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Name, true);
                    foreach (TreeNode treeNode2 in array)
                    {
                        if (treeNode2 != this.tvRightTree.SelectedNode)
                        {
                            treeNode2.Nodes.Add((TreeNode)treeNode.Clone());
                        }
                    }
                    this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Nodes[this.tvRightTree.SelectedNode.Nodes.Count - 1];
                    return;
                }
                // Remaining case, a command inside a group: the new command goes right after it,
                // both in the group node and in the stored group at the group's index.
                TreeNode selectedNode2 = this.tvRightTree.SelectedNode;
                if (selectedNode2.Parent != null)
                {
                    Page storedPageByName = this.getStoredPageByName(selectedNode2.Parent.Parent.Name);
                    storedPageByName.Groups[selectedNode2.Parent.Index].Items.Insert(selectedNode2.Index + 1, treeNode.Name);
                    selectedNode2.Parent.Nodes.Insert(selectedNode2.Index + 1, treeNode);
                    if (!selectedNode2.Parent.Name.Contains("userModifiedGroup"))
                    {
                        // Converts the parent group to user-modified, keeping its text, before its
                        // copies are looked up by the group name.
                        this.setNodeForRename(selectedNode2.Parent, null);
                    }
                    TreeNode[] array = this.tvRightTree.Nodes.Find(selectedNode2.Parent.Name, true);
                    foreach (TreeNode treeNode2 in array)
                    {
                        if (treeNode2 != selectedNode2.Parent)
                        {
                            treeNode2.Nodes.Insert(selectedNode2.Index + 1, (TreeNode)treeNode.Clone());
                        }
                    }
                    this.tvRightTree.SelectedNode = selectedNode2.Parent.Nodes[selectedNode2.Index + 1];
                    return;
                }
            }
            else
            {
                // Toolbar-only view with no selection: the command is appended and the first node
                // is selected.
                if (this.tvRightTree.SelectedNode == null)
                {
                    this.layoutStore.QuickAccessToolBar.Items.Add(treeNode.Name);
                    this.tvRightTree.Nodes.Add(treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[0];
                    return;
                }
                // Top-level node indices equal store indices in this view, so the same index + 1
                // is used for both lists.
                this.layoutStore.QuickAccessToolBar.Items.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode.Name);
                this.tvRightTree.Nodes.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode);
                this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[this.tvRightTree.SelectedNode.Index + 1];
            }
        }

        /// <summary>
        /// Removes the selected right node and its store entry. In the full view the top-level
        /// nodes (the toolbar node and the pages) are never removed; in the toolbar-only view any
        /// entry can be. The buttons are refreshed at the end even when nothing was removed.
        /// </summary>
        private void removeNode()
        {
            if (this.tvRightTree.Nodes.Count != 0)
            {
                if (!this.rightTreeOnlyShowsToolbar && this.tvRightTree.SelectedNode.Parent != null || this.rightTreeOnlyShowsToolbar)
                {
                    if (this.rightTreeOnlyShowsToolbar)
                    {
                        // Store index equals node index in this view.
                        this.layoutStore.QuickAccessToolBar.Items.RemoveAt(this.tvRightTree.SelectedNode.Index);
                    }
                    else if (this.tvRightTree.SelectedNode.Parent != null && this.tvRightTree.SelectedNode.Parent.Parent == null)
                    {
                        // Removing a user-modified group node also removes its other copies under
                        // the toolbar, both their prefixed store entries and their nodes. The
                        // selected node itself is removed at the end.
                        if (this.tvRightTree.SelectedNode.Name.Contains("userModifiedGroup"))
                        {
                            TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Name, true);
                            foreach (TreeNode treeNode in array)
                            {
                                if (treeNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name) && this.tvRightTree.SelectedNode != treeNode)
                                {
                                    this.layoutStore.QuickAccessToolBar.Items.Remove("RibbonGroup:" + treeNode.Name);
                                    treeNode.Remove();
                                }
                            }
                        }
                        TreeNode selectedNode = this.tvRightTree.SelectedNode;
                        // A group-level node under the toolbar node is a toolbar entry and is
                        // removed by index from the toolbar list; otherwise the group is dropped
                        // from its page by index.
                        if (selectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                        {
                            this.layoutStore.QuickAccessToolBar.Items.RemoveAt(selectedNode.Index);
                        }
                        else
                        {
                            this.getStoredPageByName(selectedNode.Parent.Name).Groups.RemoveAt(selectedNode.Index);
                        }
                    }
                    else
                    {
                        // Removing a command from a user-modified group repeats the removal, by
                        // the same index, on each linked copy. A copy under the toolbar whose only
                        // command this is gets dropped together with its prefixed entry, instead
                        // of being left empty.
                        if (this.tvRightTree.SelectedNode.Parent != null && this.tvRightTree.SelectedNode.Parent.Name.Contains("userModifiedGroup"))
                        {
                            TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Parent.Name, true);
                            foreach (TreeNode treeNode in array)
                            {
                                if (treeNode != this.tvRightTree.SelectedNode.Parent)
                                {
                                    int index = this.tvRightTree.SelectedNode.Index;
                                    if (treeNode.Nodes.Count == 1)
                                    {
                                        if (treeNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                                        {
                                            this.layoutStore.QuickAccessToolBar.Items.Remove("RibbonGroup:" + treeNode.Name);
                                            treeNode.Remove();
                                        }
                                        else
                                        {
                                            treeNode.Nodes.RemoveAt(index);
                                        }
                                    }
                                    else
                                    {
                                        treeNode.Nodes.RemoveAt(index);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Removing a command from an unmarked group converts the group to
                            // user-modified, keeping its text.
                            this.setNodeForRename(this.tvRightTree.SelectedNode.Parent, null);
                        }
                        TreeNode selectedNode = this.tvRightTree.SelectedNode;
                        // Commands of linked groups under the toolbar have no store entry of their
                        // own, so the stored group is changed only for page groups.
                        if (selectedNode.Parent != null && !selectedNode.Parent.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                        {
                            this.getGroupOrQuickAccessToolbar(selectedNode.Parent.Parent.Name, selectedNode.Parent.Index).Items.RemoveAt(selectedNode.Index);
                        }
                    }
                    this.tvRightTree.SelectedNode.Remove();
                }
            }
            this.checkButtonAndMenuAvailability();
        }

        /// <summary>
        /// Swaps the selected right node with its previous sibling and makes the same swap in the
        /// store list it belongs to. Nothing happens for a first sibling or, in the full view, for
        /// a top-level node.
        /// </summary>
        private void moveNodeUp()
        {
            if (this.tvRightTree.Nodes.Count == 0)
            {
                return;
            }
            TreeNode selectedNode = this.tvRightTree.SelectedNode;
            if (this.rightTreeOnlyShowsToolbar)
            {
                // Example: the entry at index 2 moves to index 1 in both the node list and the
                // toolbar list.
                int num = this.tvRightTree.Nodes.IndexOf(selectedNode);
                if (num > 0)
                {
                    this.tvRightTree.Nodes.RemoveAt(num);
                    this.tvRightTree.Nodes.Insert(num - 1, selectedNode);
                    // The entry at the selected node's old index moves with it (the selection has moved off the node).
                    string value = this.layoutStore.QuickAccessToolBar.Items[num];
                    this.layoutStore.QuickAccessToolBar.Items.RemoveAt(num);
                    this.layoutStore.QuickAccessToolBar.Items.Insert(num - 1, value);
                    this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[num - 1];
                    return;
                }
            }
            else if (this.tvRightTree.SelectedNode.Parent != null)
            {
                TreeNode parent = selectedNode.Parent;
                int num2 = parent.Nodes.IndexOf(selectedNode);
                if (num2 > 0)
                {
                    parent.Nodes.RemoveAt(num2);
                    parent.Nodes.Insert(num2 - 1, selectedNode);
                    // Taking the node out moves the selection (to its group under Mono); the moved node stays selected.
                    this.tvRightTree.SelectedNode = selectedNode;
                    // The node was a toolbar entry in the full view, so the toolbar list is
                    // swapped.
                    if (this.tvRightTree.SelectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                    {
                        string value2 = this.layoutStore.QuickAccessToolBar.Items[num2];
                        this.layoutStore.QuickAccessToolBar.Items.RemoveAt(num2);
                        this.layoutStore.QuickAccessToolBar.Items.Insert(num2 - 1, value2);
                    }
                    // When the parent is a page, its stored groups are swapped.
                    // getStoredPageByName returns null for the toolbar and for group names, which
                    // keeps the other cases out of this branch.
                    Page storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Parent.Name);
                    if (this.tvRightTree.SelectedNode.Parent.Parent == null && storedPageByName != null)
                    {
                        Group value3 = storedPageByName.Groups[num2];
                        storedPageByName.Groups.RemoveAt(num2);
                        storedPageByName.Groups.Insert(num2 - 1, value3);
                    }
                    // When the parent is a group, the swap is mirrored in each linked copy if the
                    // group is user-modified; otherwise the group is converted first. The item is
                    // then swapped in the stored group.
                    if (this.tvRightTree.SelectedNode.Parent.Parent != null)
                    {
                        if (this.tvRightTree.SelectedNode.Parent.Name.Contains("userModifiedGroup"))
                        {
                            TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Parent.Name, true);
                            foreach (TreeNode treeNode in array)
                            {
                                if (treeNode != this.tvRightTree.SelectedNode.Parent)
                                {
                                    TreeNode value4 = treeNode.Nodes[num2];
                                    TreeNode treeNode2 = treeNode;
                                    treeNode2.Nodes.RemoveAt(num2);
                                    treeNode2.Nodes.Insert(num2 - 1, value4);
                                }
                            }
                        }
                        else
                        {
                            this.setNodeForRename(this.tvRightTree.SelectedNode.Parent, null);
                        }
                        storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Parent.Parent.Name);
                        if (storedPageByName != null)
                        {
                            Group value5 = storedPageByName.Groups[this.tvRightTree.SelectedNode.Parent.Index];
                            string value6 = value5.Items[num2];
                            value5.Items.RemoveAt(num2);
                            value5.Items.Insert(num2 - 1, value6);
                        }
                    }
                    // Reselecting by the new index picks the moved node.
                    this.tvRightTree.SelectedNode = parent.Nodes[num2 - 1];
                }
            }
        }

        /// <summary>
        /// Same as moveNodeUp, but toward the next sibling. Nothing happens for a last sibling or,
        /// in the full view, for a top-level node.
        /// </summary>
        private void moveNodeDown()
        {
            if (this.tvRightTree.Nodes.Count == 0)
            {
                return;
            }
            TreeNode selectedNode = this.tvRightTree.SelectedNode;
            if (this.rightTreeOnlyShowsToolbar)
            {
                int num = this.tvRightTree.Nodes.IndexOf(selectedNode);
                // Example: with four entries, index 1 moves to 2, while index 3 stays where it is.
                if (num < this.tvRightTree.Nodes.Count - 1)
                {
                    this.tvRightTree.Nodes.RemoveAt(num);
                    this.tvRightTree.Nodes.Insert(num + 1, selectedNode);
                    // The entry at the selected node's old index moves with it (the selection has moved off the node).
                    string value = this.layoutStore.QuickAccessToolBar.Items[num];
                    this.layoutStore.QuickAccessToolBar.Items.RemoveAt(num);
                    this.layoutStore.QuickAccessToolBar.Items.Insert(num + 1, value);
                    this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[num + 1];
                    return;
                }
            }
            else if (this.tvRightTree.SelectedNode.Parent != null)
            {
                TreeNode parent = selectedNode.Parent;
                int num2 = parent.Nodes.IndexOf(selectedNode);
                if (num2 < parent.Nodes.Count - 1)
                {
                    parent.Nodes.RemoveAt(num2);
                    parent.Nodes.Insert(num2 + 1, selectedNode);
                    // Taking the node out moves the selection (to its group under Mono); the moved node stays selected.
                    this.tvRightTree.SelectedNode = selectedNode;
                    // The store updates match moveNodeUp, with num2 + 1 as the target index.
                    if (this.tvRightTree.SelectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                    {
                        string value2 = this.layoutStore.QuickAccessToolBar.Items[num2];
                        this.layoutStore.QuickAccessToolBar.Items.RemoveAt(num2);
                        this.layoutStore.QuickAccessToolBar.Items.Insert(num2 + 1, value2);
                    }
                    // Only a page parent has its Groups reordered; the page lookup gives null for
                    // the toolbar node.
                    if (this.tvRightTree.SelectedNode.Parent.Parent == null)
                    {
                        Page storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Parent.Name);
                        if (storedPageByName != null)
                        {
                            Group value3 = storedPageByName.Groups[num2];
                            storedPageByName.Groups.RemoveAt(num2);
                            storedPageByName.Groups.Insert(num2 + 1, value3);
                        }
                    }
                    if (this.tvRightTree.SelectedNode.Parent.Parent != null)
                    {
                        if (this.tvRightTree.SelectedNode.Parent.Name.Contains("userModifiedGroup"))
                        {
                            TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Parent.Name, true);
                            foreach (TreeNode treeNode in array)
                            {
                                if (treeNode != this.tvRightTree.SelectedNode.Parent)
                                {
                                    TreeNode value4 = treeNode.Nodes[num2];
                                    TreeNode treeNode2 = treeNode;
                                    treeNode2.Nodes.RemoveAt(num2);
                                    treeNode2.Nodes.Insert(num2 + 1, value4);
                                }
                            }
                        }
                        else
                        {
                            this.setNodeForRename(this.tvRightTree.SelectedNode.Parent, null);
                        }
                        Page storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Parent.Parent.Name);
                        if (storedPageByName != null)
                        {
                            string value5 = storedPageByName.Groups[this.tvRightTree.SelectedNode.Parent.Index].Items[num2];
                            storedPageByName.Groups[this.tvRightTree.SelectedNode.Parent.Index].Items.RemoveAt(num2);
                            storedPageByName.Groups[this.tvRightTree.SelectedNode.Parent.Index].Items.Insert(num2 + 1, value5);
                        }
                    }
                    this.tvRightTree.SelectedNode = parent.Nodes[num2 + 1];
                }
            }
        }

        /// <summary>
        /// In the full view, creates an empty user-modified group with the default localized name
        /// and, when needRename is true, opens its label for editing; in the toolbar-only view it
        /// does nothing. The node and the store group share one Guid-based name, so later Find
        /// calls and renames match them.
        /// </summary>
        private void addNewGroup(bool needRename)
        {
            if (!this.rightTreeOnlyShowsToolbar)
            {
                Guid id = Guid.NewGuid();
                TreeNode node = this.createCustomGroupNode(RentaZoResourceManager.Instance.GetString("RibbonCustomization.Groups.NewReadableName"), this.getUserModifiedName(id), false);
                Group group = this.createRightGroup(RentaZoResourceManager.Instance.GetString("RibbonCustomization.Groups.NewReadableName"), this.getUserModifiedName(id));
                this.addGroup(node, group);
                if (needRename)
                {
                    // addGroup has just selected the new node, so the edit opens on it.
                    this.renameNode();
                }
            }
        }

        /// <summary>
        /// Puts a group node and its store group at the same position: at the end of a selected
        /// page, right after a selected group, or right after the group of a selected command.
        /// Example: with group index 1 selected, both go to index 2. The page is looked up through
        /// its top-level node, which must be one of the stored pages and not the toolbar node.
        /// </summary>
        private void addGroup(TreeNode node, Group group)
        {
            if (this.tvRightTree.SelectedNode.Parent == null)
            {
                this.tvRightTree.SelectedNode.Nodes.Add(node);
                Page storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Name);
                storedPageByName.Groups.Add(group);
                this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Nodes[this.tvRightTree.SelectedNode.Nodes.Count - 1];
                return;
            }
            if (this.tvRightTree.SelectedNode.Parent.Parent == null)
            {
                this.tvRightTree.SelectedNode.Parent.Nodes.Insert(this.tvRightTree.SelectedNode.Index + 1, node);
                Page storedPageByName2 = this.getStoredPageByName(this.tvRightTree.Nodes[this.tvRightTree.SelectedNode.Parent.Index].Name);
                storedPageByName2.Groups.Insert(this.tvRightTree.SelectedNode.Index + 1, group);
                this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Parent.Nodes[this.tvRightTree.SelectedNode.Index + 1];
                return;
            }
            this.tvRightTree.SelectedNode.Parent.Parent.Nodes.Insert(this.tvRightTree.SelectedNode.Parent.Index + 1, node);
            Page storedPageByName3 = this.getStoredPageByName(this.tvRightTree.Nodes[this.tvRightTree.SelectedNode.Parent.Parent.Index].Name);
            storedPageByName3.Groups.Insert(this.tvRightTree.SelectedNode.Parent.Index + 1, group);
            this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Parent.Parent.Nodes[this.tvRightTree.SelectedNode.Parent.Index + 1];
        }

        /// <summary>
        /// Items starts empty so callers can append to it.
        /// </summary>
        private Group createRightGroup(string readableText, string name)
        {
            return new Group
            {
                Items = new List<string>(),
                Name = name,
                Text = readableText
            };
        }

        /// <summary>
        /// Starts in-place editing of the selected node. tvRightTree_BeforeLabelEdit may cancel the
        /// edit, and tvRightTree_AfterLabelEdit stores the result.
        /// </summary>
        private void renameNode()
        {
            this.tvRightTree.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Lets renameNodeInLayoutStore, which works on the selection, act on any node:
        /// nodeToRename is selected for the call and the previous selection is restored afterwards.
        /// If nothing was selected before, nodeToRename stays selected. A non-null customText
        /// forces the toolbar copies to take the new name too; null keeps the node's current text
        /// and only converts the group.
        /// </summary>
        private void setNodeForRename(TreeNode nodeToRename, string customText)
        {
            TreeNode selectedNode = this.tvRightTree.SelectedNode;
            this.tvRightTree.SelectedNode = nodeToRename;
            if (customText != null)
            {
                this.renameNodeInLayoutStore(customText, true);
            }
            else
            {
                this.renameNodeInLayoutStore(this.tvRightTree.SelectedNode.Text, false);
            }
            if (selectedNode != null)
            {
                this.tvRightTree.SelectedNode = selectedNode;
            }
        }

        /// <summary>
        /// Renames the selected group node and its store entry with one new Guid per call, so the
        /// store group, the node and any linked copies all receive the same marker name. The
        /// selected node must have a parent. For a page group, the stored group at the node's index
        /// takes the new text, and an unmarked group also gets a marker name.
        /// </summary>
        private void renameNodeInLayoutStore(string newName, bool forceRenameInToolbar)
        {
            Guid id = Guid.NewGuid();
            Page storedPageByName = this.getStoredPageByName(this.tvRightTree.SelectedNode.Parent.Name);
            if (storedPageByName != null)
            {
                if (!this.tvRightTree.SelectedNode.Name.Contains("userModifiedGroup"))
                {
                    storedPageByName.Groups[this.tvRightTree.SelectedNode.Index].Name = this.getUserModifiedName(id);
                }
                storedPageByName.Groups[this.tvRightTree.SelectedNode.Index].Text = newName;
            }
            // For a user-modified group, or when forced, each node with the group's name is
            // visited. Copies under the toolbar get the new text plus the postfix; when forced,
            // their store entry, their name and the selected node's name also switch to the new
            // marker name.
            if (this.tvRightTree.SelectedNode.Name.Contains("userModifiedGroup") || forceRenameInToolbar)
            {
                TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvRightTree.SelectedNode.Name, true);
                foreach (TreeNode treeNode in array)
                {
                    if (treeNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                    {
                        treeNode.Text = string.Format("{0}{1}", newName, this.getLinkedGroupPostfix());
                        if (forceRenameInToolbar)
                        {
                            this.layoutStore.QuickAccessToolBar.Items[treeNode.Index] = string.Format("{0}{1}", "RibbonGroup:", this.getUserModifiedName(id));
                            treeNode.Name = this.getUserModifiedName(id);
                            this.tvRightTree.SelectedNode.Name = this.getUserModifiedName(id);
                        }
                    }
                    else
                    {
                        if (forceRenameInToolbar)
                        {
                            this.tvRightTree.SelectedNode.Name = this.getUserModifiedName(id);
                        }
                    }
                }
                return;
            }
            // Unmarked and not forced: only the node's name changes, to the same marker name just
            // given to the store group.
            this.tvRightTree.SelectedNode.Name = this.getUserModifiedName(id);
        }

        /// <summary>
        /// The Guid is written in its default hyphenated form after the marker and a dot.
        /// </summary>
        private string getUserModifiedName(Guid uniqueId)
        {
            return string.Format("{0}.{1}", "userModifiedGroup", uniqueId.ToString());
        }

        /// <summary>
        /// Copies the selected source group, with its commands, into the right tree. Under the
        /// toolbar it is stored only as a "RibbonGroup:" link to the group's name and shown in
        /// italics with the postfix. Elsewhere addGroup inserts it into a page, keeping the source
        /// group's original name.
        /// </summary>
        private void addGroupFromLeftTree()
        {
            TreeNode treeNode = (TreeNode)this.tvLeftTree.SelectedNode.Clone();
            Group group = this.createRightGroup(treeNode.Text, treeNode.Name);
            // Only the group's direct children become items. Sub-command nodes stay in the cloned
            // node but are not listed in the group.
            foreach (object obj in treeNode.Nodes)
            {
                TreeNode treeNode2 = (TreeNode)obj;
                group.Items.Add(treeNode2.Name);
            }
            if (!this.rightTreeOnlyShowsToolbar)
            {
                if (this.tvRightTree.SelectedNode.Parent == null && this.tvRightTree.SelectedNode.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                {
                    treeNode.NodeFont = this.getLinkedGroupFont();
                    this.layoutStore.QuickAccessToolBar.Items.Add("RibbonGroup:" + treeNode.Name);
                    treeNode.Text += this.getLinkedGroupPostfix();
                    this.tvRightTree.SelectedNode.Nodes.Add(treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Nodes[this.tvRightTree.SelectedNode.Nodes.Count - 1];
                    return;
                }
                if (this.tvRightTree.SelectedNode.Parent != null && this.tvRightTree.SelectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                {
                    treeNode.NodeFont = this.getLinkedGroupFont();
                    this.layoutStore.QuickAccessToolBar.Items.Insert(this.tvRightTree.SelectedNode.Index + 1, "RibbonGroup:" + treeNode.Name);
                    treeNode.Text += this.getLinkedGroupPostfix();
                    this.tvRightTree.SelectedNode.Parent.Nodes.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.SelectedNode.Parent.Nodes[this.tvRightTree.SelectedNode.Index + 1];
                    return;
                }
                this.addGroup(treeNode, group);
                return;
            }
            else
            {
                // Toolbar-only view with no selection: the link is appended and the first node is
                // selected.
                if (this.tvRightTree.SelectedNode == null)
                {
                    treeNode.NodeFont = this.getLinkedGroupFont();
                    this.layoutStore.QuickAccessToolBar.Items.Add("RibbonGroup:" + treeNode.Name);
                    treeNode.Text += this.getLinkedGroupPostfix();
                    this.tvRightTree.Nodes.Add(treeNode);
                    this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[0];
                    return;
                }
                // The link is inserted after the selected entry, at the same index in the store
                // list and the node list.
                treeNode.NodeFont = this.getLinkedGroupFont();
                this.layoutStore.QuickAccessToolBar.Items.Insert(this.tvRightTree.SelectedNode.Index + 1, "RibbonGroup:" + treeNode.Name);
                treeNode.Text += this.getLinkedGroupPostfix();
                this.tvRightTree.Nodes.Insert(this.tvRightTree.SelectedNode.Index + 1, treeNode);
                this.tvRightTree.SelectedNode = this.tvRightTree.Nodes[this.tvRightTree.SelectedNode.Index + 1];
                return;
            }
        }

        /// <summary>
        /// Works out which buttons and menu items are enabled from where the selections sit in both
        /// trees, then applies the result. The add button serves both commands and groups, and
        /// addGroupEnabled decides which one a press adds.
        /// </summary>
        private void checkButtonAndMenuAvailability()
        {
            // Result flags, in order: add, new group, move up, move down, remove, rename.
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
            bool flag5 = false;
            bool flag6 = false;
            // Left selection kind: flag7 is a command, flag8 a group, flag9 a page.
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            // Right selection kind: flag10 is a command in a page group, flag11 a group in a page,
            // flag12 a page, flag13 a toolbar entry, flag14 the toolbar node, and flag15 the
            // toolbar-only view with nothing selected.
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            bool flag13 = false;
            bool flag14 = false;
            bool flag15 = false;
            this.addGroupEnabled = false;
            if (this.tvLeftTree.SelectedNode != null)
            {
                // In the flat all-commands view every node counts as a command, children included.
                if (this.leftTreeOnlyShowsCommands)
                {
                    flag7 = true;
                }
                else if (this.tvLeftTree.SelectedNode.Parent == null)
                {
                    flag9 = true;
                }
                else if (this.tvLeftTree.SelectedNode.Parent.Parent == null)
                {
                    flag8 = true;
                }
                else
                {
                    flag7 = true;
                }
            }
            if (this.rightTreeOnlyShowsToolbar)
            {
                // In the toolbar-only view only an empty selection or a top-level entry counts.
                // Commands under a linked group match no kind, so every action stays off for them.
                if (this.tvRightTree.SelectedNode == null)
                {
                    flag15 = true;
                }
                else if (this.tvRightTree.SelectedNode.Parent == null)
                {
                    flag13 = true;
                }
            }
            else if (this.tvRightTree.SelectedNode != null)
            {
                // In the full view the kinds follow depth: a page or the toolbar node at the top,
                // a group or toolbar entry below, then a page-group command. Deeper sub-commands
                // and commands of linked toolbar groups match no kind.
                if (this.tvRightTree.SelectedNode.Parent == null)
                {
                    if (this.tvRightTree.SelectedNode.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                    {
                        flag14 = true;
                    }
                    else
                    {
                        flag12 = true;
                    }
                }
                else if (this.tvRightTree.SelectedNode.Parent.Parent == null)
                {
                    if (this.tvRightTree.SelectedNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                    {
                        flag13 = true;
                    }
                    else
                    {
                        flag11 = true;
                    }
                }
                else if (this.tvRightTree.SelectedNode.Parent.Parent.Parent == null && !this.tvRightTree.SelectedNode.Parent.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name))
                {
                    flag10 = true;
                }
            }
            // A selected source page is never added; with it, only the actions on the right
            // selection are enabled.
            if (flag9)
            {
                if (flag12)
                {
                    flag2 = true;
                }
                else if (flag11)
                {
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                    flag6 = true;
                }
                else if (flag10)
                {
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                }
                else if (flag13)
                {
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                }
            }
            else if (flag8)
            {
                // With a source group selected, every right kind puts the add action into group
                // mode.
                if (flag12)
                {
                    this.addGroupEnabled = true;
                    flag2 = true;
                }
                else if (flag14)
                {
                    this.addGroupEnabled = true;
                }
                else if (flag11)
                {
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                    flag6 = true;
                    this.addGroupEnabled = true;
                }
                else if (flag10)
                {
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                    this.addGroupEnabled = true;
                }
                else if (flag15)
                {
                    this.addGroupEnabled = true;
                }
                else if (flag13)
                {
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                    this.addGroupEnabled = true;
                }
            }
            else if (flag7)
            {
                // A source command can be added anywhere except onto a page node itself, since
                // commands must sit in a group.
                if (flag12)
                {
                    flag2 = true;
                }
                else if (flag14)
                {
                    flag = true;
                }
                else if (flag11)
                {
                    flag = true;
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                    flag6 = true;
                }
                else if (flag10)
                {
                    flag = true;
                    flag2 = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                }
                else if (flag15)
                {
                    flag = true;
                }
                else if (flag13)
                {
                    flag = true;
                    flag3 = true;
                    flag4 = true;
                    flag5 = true;
                }
            }
            // Group mode is dropped again when the group is already linked under the toolbar and
            // the right selection is in the toolbar, which keeps the same group from being linked
            // there twice. Otherwise the add button is enabled for the group.
            if (this.addGroupEnabled)
            {
                bool flag16 = false;
                if (this.tvLeftTree.SelectedNode != null)
                {
                    TreeNode[] array = this.tvRightTree.Nodes.Find(this.tvLeftTree.SelectedNode.Name, true);
                    foreach (TreeNode treeNode in array)
                    {
                        if (this.rightTreeOnlyShowsToolbar)
                        {
                            if (treeNode.Parent == null)
                            {
                                flag16 = true;
                            }
                        }
                        else if (treeNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name) && flag13 || treeNode.Parent.Name.Equals(this.layoutStore.QuickAccessToolBar.Name) && flag14)
                        {
                            flag16 = true;
                        }
                    }
                }
                if (flag16)
                {
                    this.addGroupEnabled = false;
                }
                else
                {
                    flag = true;
                }
            }
            this.bAddCommand.Enabled = flag;
            this.bNewGroup.Enabled = flag2;
            this.bGroupMoveUp.Enabled = flag3;
            this.bGroupMoveDown.Enabled = flag4;
            this.bRemoveCommand.Enabled = flag5;
            this.bRename.Enabled = flag6;
            // The context menu shows one add item: the group item in group mode, the command item
            // otherwise.
            this.cmsItemAdd.Visible = (!this.addGroupEnabled && flag);
            this.cmsItemAddGroup.Visible = this.addGroupEnabled;
            this.cmsItemNewGroup.Visible = flag2;
            this.cmsItemRemove.Visible = flag5;
            this.cmsItemRename.Visible = flag6;
            this.cmsItemMoveUp.Visible = flag3;
            this.cmsItemMoveDown.Visible = flag4;
            // The first separator shows only when something is visible both above and below it;
            // the second shows only when rename or remove is visible.
            if ((!flag && !this.addGroupEnabled && !flag2) || (!flag5 && !flag6 && !flag3 && !flag4))
            {
                this.cmsSeparator1.Visible = false;
            }
            else
            {
                this.cmsSeparator1.Visible = true;
            }
            if (!flag5 && !flag6)
            {
                this.cmsSeparator2.Visible = false;
                return;
            }
            this.cmsSeparator2.Visible = true;
        }

        /// <summary>
        /// Shared by the add button and the Enter key: in group mode a group is copied, otherwise a
        /// command.
        /// </summary>
        private void addGroupOrNode()
        {
            if (this.addGroupEnabled)
            {
                this.addGroupFromLeftTree();
                return;
            }
            this.addNode();
        }

        /// <summary>
        /// Replaces the store with the file's layout and rebuilds the right tree in the full view;
        /// a cancelled dialog changes nothing. Resetting the combo box in code raises no
        /// SelectionChangeCommitted, so the tree is cleared and rebuilt explicitly. The left tree
        /// and the images come from the full original layout and are left as they are.
        /// </summary>
        private void llImportRibbonFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string fileName;
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = false;
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.ShowHelp = false;
                openFileDialog.DereferenceLinks = true;
                openFileDialog.Filter = "*.xml|*.xml";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                fileName = openFileDialog.FileName;
            }
            this.layoutStore = RibbonLayoutStoreHandler.LoadLayoutFromFile(fileName);
            this.cbRibbonPages.SelectedIndex = 0;
            this.tvRightTree.Nodes.Clear();
            this.buildRightTreeContentFromRibbonLayoutStore();
            MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("RibbonCustomization.GUIUpdated"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Saves the current store, with its edits, to a file. Example:
        /// GetExtension("RibbonLayout.xml") is ".xml", which gives the filter "*.xml|*.xml" and the
        /// default extension ".xml".
        /// </summary>
        private void llExportRibbonFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string text = "RibbonLayout.xml";
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                saveFileDialog.FileName = text;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.ShowHelp = false;
                saveFileDialog.DereferenceLinks = true;
                saveFileDialog.Filter = string.Format("*{0}|*{0}", System.IO.Path.GetExtension(text));
                saveFileDialog.DefaultExt = System.IO.Path.GetExtension(text);
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    RibbonLayoutStoreHandler.SaveLayoutToFile(saveFileDialog.FileName, this.layoutStore);
                }
            }
        }

        /// <summary>
        /// Swaps in the original layout and rebuilds the right tree the same way an import does.
        /// </summary>
        private void llResetRibbon_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.layoutStore = RibbonLayoutStoreHandler.OriginalLayout;
            this.cbRibbonPages.SelectedIndex = 0;
            this.tvRightTree.Nodes.Clear();
            this.buildRightTreeContentFromRibbonLayoutStore();
            MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("RibbonCustomization.GUIUpdated"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Applies the edited store to the ribbon before closing. Cancel and closing the window do
        /// not make this call.
        /// </summary>
        private void bOk_Click(object sender, EventArgs e)
        {
            RibbonLayoutStoreHandler.ApplyCustomizedLayoutForAllRibbon(this.layoutStore, true);
            base.Close();
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void cmsItemAdd_Click(object sender, EventArgs e)
        {
            this.addNode();
        }

        private void cmsItemAddGroup_Click(object sender, EventArgs e)
        {
            this.addGroupFromLeftTree();
        }

        private void cmsItemRemove_Click(object sender, EventArgs e)
        {
            this.removeNode();
        }

        private void cmsItemMoveUp_Click(object sender, EventArgs e)
        {
            this.moveNodeUp();
        }

        private void cmsItemMoveDown_Click(object sender, EventArgs e)
        {
            this.moveNodeDown();
        }

        private void cmsItemNewGroup_Click(object sender, EventArgs e)
        {
            this.addNewGroup(true);
        }

        private void cmsItemRename_Click(object sender, EventArgs e)
        {
            this.renameNode();
        }

        /// <summary>
        /// A double-click adds only when the add button is enabled, so it follows the button's
        /// rules.
        /// </summary>
        private void tvLeftTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (this.bAddCommand.Enabled)
            {
                if (this.addGroupEnabled)
                {
                    this.addGroupFromLeftTree();
                    return;
                }
                this.addNode();
            }
        }

        /// <summary>
        /// While a tree has focus the form has no accept button, so Enter reaches
        /// tvLeftTree_KeyDown instead of pressing OK. Leaving the tree restores OK as the accept
        /// button.
        /// </summary>
        private void tvLeftTree_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void tvLeftTree_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = this.bOk;
        }

        private void tvLeftTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            if (this.bAddCommand.Enabled)
            {
                this.addGroupOrNode();
            }
        }

        /// <summary>
        /// A change of left selection can switch the add action between command mode and group
        /// mode.
        /// </summary>
        private void tvLeftTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.checkButtonAndMenuAvailability();
        }

        /// <summary>
        /// Selects the clicked node explicitly, because a right click does not change the selection
        /// by itself; this way the context menu acts on the clicked node. Clicks beside any node
        /// are ignored.
        /// </summary>
        private void tvRightTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            TreeNode nodeAt = this.tvRightTree.GetNodeAt(point);
            if (nodeAt == null)
            {
                return;
            }
            this.tvRightTree.SelectedNode = nodeAt;
            this.checkButtonAndMenuAvailability();
            if (e.Button == MouseButtons.Right)
            {
                this.cmsRightTreeContextMenu.Show(this.tvRightTree, point);
            }
        }

        /// <summary>
        /// A null label means the edit was cancelled. Otherwise the new text goes to the store and
        /// to the linked copies of the selected node, and the tree sets the edited node's own text
        /// after this handler returns.
        /// </summary>
        private void tvRightTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                e.Node.EndEdit(false);
                this.renameNodeInLayoutStore(e.Label, false);
            }
        }

        private void tvRightTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.checkButtonAndMenuAvailability();
        }

        /// <summary>
        /// Recomputes the buttons first, so only a group inside a page, the one case with rename
        /// enabled, can be edited; pages, commands and toolbar entries keep their labels.
        /// </summary>
        private void tvRightTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            this.checkButtonAndMenuAvailability();
            if (!this.bRename.Enabled)
            {
                e.CancelEdit = true;
            }
        }

        private void tvRightTree_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void tvRightTree_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = this.bOk;
        }

        private void bAddCommand_Click(object sender, EventArgs e)
        {
            this.addGroupOrNode();
        }

        private void bRemoveCommand_Click(object sender, EventArgs e)
        {
            this.removeNode();
        }

        private void bNewGroup_Click(object sender, EventArgs e)
        {
            this.addNewGroup(true);
        }

        private void bRename_Click(object sender, EventArgs e)
        {
            this.renameNode();
        }

        private void bGroupMoveUp_Click(object sender, EventArgs e)
        {
            this.moveNodeUp();
        }

        private void bGroupMoveDown_Click(object sender, EventArgs e)
        {
            this.moveNodeDown();
        }

        /// <summary>
        /// F1 shows the same help page as the Help button.
        /// </summary>
        private void RibbonCustomizationForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.btnHelp_Click(null, null);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Customize-the-rentaZo-ribbon.html");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, sets their layout and wires their events; it runs before the
        /// constructor's localizer call. LabelEdit on tvRightTree enables the in-place renames that
        /// tvRightTree_BeforeLabelEdit gates. ShowNodeToolTips on tvLeftTree shows the tooltips set
        /// in the all-commands view. bOk becomes the accept button and bCancel the cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lSummary = new System.Windows.Forms.Label();
            this.lChooseCommand = new System.Windows.Forms.Label();
            this.cbCommands = new System.Windows.Forms.ComboBox();
            this.tvLeftTree = new System.Windows.Forms.TreeView();
            this.tvRightTree = new System.Windows.Forms.TreeView();
            this.bNewGroup = new System.Windows.Forms.Button();
            this.bRename = new System.Windows.Forms.Button();
            this.bAddCommand = new System.Windows.Forms.Button();
            this.bRemoveCommand = new System.Windows.Forms.Button();
            this.bGroupMoveUp = new System.Windows.Forms.Button();
            this.bGroupMoveDown = new System.Windows.Forms.Button();
            this.llImportRibbonFile = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.llExportRibbonFile = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.llResetRibbon = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.cbRibbonPages = new System.Windows.Forms.ComboBox();
            this.cmsRightTreeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItemAddGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItemNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmsItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmsItemMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsItemMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.btnHelp = new System.Windows.Forms.Button();
            this.cmsRightTreeContextMenu.SuspendLayout();
            base.SuspendLayout();
            this.lSummary.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.lSummary.Location = new System.Drawing.Point(22, 8);
            this.lSummary.Name = "lSummary";
            this.lSummary.Size = new System.Drawing.Size(653, 54);
            this.lSummary.TabIndex = 0;
            this.lSummary.Text = "Customize the Quick Access and Workflow ribbon tabs, and the Quick Access toolbar in the window header.";
            this.lChooseCommand.Location = new System.Drawing.Point(22, 62);
            this.lChooseCommand.Name = "lChooseCommand";
            this.lChooseCommand.Size = new System.Drawing.Size(262, 13);
            this.lChooseCommand.TabIndex = 1;
            this.lChooseCommand.Text = "Choose commands from...";
            this.cbCommands.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCommands.FormattingEnabled = true;
            this.cbCommands.Location = new System.Drawing.Point(24, 80);
            this.cbCommands.Name = "cbCommands";
            this.cbCommands.Size = new System.Drawing.Size(260, 21);
            this.cbCommands.TabIndex = 2;
            this.cbCommands.SelectionChangeCommitted += new System.EventHandler(this.cbCommands_SelectionChangeCommitted);
            this.tvLeftTree.Location = new System.Drawing.Point(24, 116);
            this.tvLeftTree.Name = "tvLeftTree";
            this.tvLeftTree.ShowNodeToolTips = true;
            this.tvLeftTree.Size = new System.Drawing.Size(260, 400);
            this.tvLeftTree.TabIndex = 3;
            this.tvLeftTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvLeftTree_AfterSelect);
            this.tvLeftTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvLeftTree_NodeMouseDoubleClick);
            this.tvLeftTree.Enter += new System.EventHandler(this.tvLeftTree_Enter);
            this.tvLeftTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvLeftTree_KeyDown);
            this.tvLeftTree.Leave += new System.EventHandler(this.tvLeftTree_Leave);
            this.tvRightTree.LabelEdit = true;
            this.tvRightTree.Location = new System.Drawing.Point(380, 116);
            this.tvRightTree.Name = "tvRightTree";
            this.tvRightTree.Size = new System.Drawing.Size(260, 400);
            this.tvRightTree.TabIndex = 5;
            this.tvRightTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvRightTree_BeforeLabelEdit);
            this.tvRightTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvRightTree_AfterLabelEdit);
            this.tvRightTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRightTree_AfterSelect);
            this.tvRightTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvRightTree_NodeMouseClick);
            this.tvRightTree.Enter += new System.EventHandler(this.tvRightTree_Enter);
            this.tvRightTree.Leave += new System.EventHandler(this.tvRightTree_Leave);
            this.bNewGroup.Location = new System.Drawing.Point(458, 522);
            this.bNewGroup.Name = "bNewGroup";
            this.bNewGroup.Size = new System.Drawing.Size(88, 24);
            this.bNewGroup.TabIndex = 10;
            this.bNewGroup.Text = "New &group";
            this.bNewGroup.UseVisualStyleBackColor = true;
            this.bNewGroup.Click += new System.EventHandler(this.bNewGroup_Click);
            this.bRename.Location = new System.Drawing.Point(552, 522);
            this.bRename.Name = "bRename";
            this.bRename.Size = new System.Drawing.Size(88, 24);
            this.bRename.TabIndex = 11;
            this.bRename.Text = "&Rename";
            this.bRename.UseVisualStyleBackColor = true;
            this.bRename.Click += new System.EventHandler(this.bRename_Click);
            this.bAddCommand.Location = new System.Drawing.Point(288, 276);
            this.bAddCommand.Name = "bAddCommand";
            this.bAddCommand.Size = new System.Drawing.Size(88, 24);
            this.bAddCommand.TabIndex = 6;
            this.bAddCommand.Text = "&Add >>";
            this.bAddCommand.UseVisualStyleBackColor = true;
            this.bAddCommand.Click += new System.EventHandler(this.bAddCommand_Click);
            this.bRemoveCommand.Location = new System.Drawing.Point(288, 306);
            this.bRemoveCommand.Name = "bRemoveCommand";
            this.bRemoveCommand.Size = new System.Drawing.Size(88, 24);
            this.bRemoveCommand.TabIndex = 7;
            this.bRemoveCommand.Text = "<< Re&move";
            this.bRemoveCommand.UseVisualStyleBackColor = true;
            this.bRemoveCommand.Click += new System.EventHandler(this.bRemoveCommand_Click);
            this.bGroupMoveUp.Location = new System.Drawing.Point(646, 276);
            this.bGroupMoveUp.Name = "bGroupMoveUp";
            this.bGroupMoveUp.Size = new System.Drawing.Size(24, 24);
            this.bGroupMoveUp.TabIndex = 8;
            this.bGroupMoveUp.Text = "△";
            this.bGroupMoveUp.UseVisualStyleBackColor = true;
            this.bGroupMoveUp.Click += new System.EventHandler(this.bGroupMoveUp_Click);
            this.bGroupMoveDown.Location = new System.Drawing.Point(646, 306);
            this.bGroupMoveDown.Name = "bGroupMoveDown";
            this.bGroupMoveDown.Size = new System.Drawing.Size(24, 24);
            this.bGroupMoveDown.TabIndex = 9;
            this.bGroupMoveDown.Text = "▽";
            this.bGroupMoveDown.UseVisualStyleBackColor = true;
            this.bGroupMoveDown.Click += new System.EventHandler(this.bGroupMoveDown_Click);
            this.llImportRibbonFile.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llImportRibbonFile.Font = new System.Drawing.Font("Verdana", 8.25f);
            this.llImportRibbonFile.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llImportRibbonFile.LinkArea = new System.Windows.Forms.LinkArea(0, 25);
            this.llImportRibbonFile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llImportRibbonFile.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llImportRibbonFile.Location = new System.Drawing.Point(22, 540);
            this.llImportRibbonFile.Name = "llImportRibbonFile";
            this.llImportRibbonFile.Size = new System.Drawing.Size(262, 13);
            this.llImportRibbonFile.TabIndex = 12;
            this.llImportRibbonFile.TabStop = true;
            this.llImportRibbonFile.Text = "Import customized ribbon";
            this.llImportRibbonFile.UseCompatibleTextRendering = true;
            this.llImportRibbonFile.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llImportRibbonFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llImportRibbonFile_LinkClicked);
            this.llExportRibbonFile.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llExportRibbonFile.Font = new System.Drawing.Font("Verdana", 8.25f);
            this.llExportRibbonFile.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llExportRibbonFile.LinkArea = new System.Windows.Forms.LinkArea(0, 25);
            this.llExportRibbonFile.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llExportRibbonFile.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llExportRibbonFile.Location = new System.Drawing.Point(22, 568);
            this.llExportRibbonFile.Name = "llExportRibbonFile";
            this.llExportRibbonFile.Size = new System.Drawing.Size(262, 13);
            this.llExportRibbonFile.TabIndex = 13;
            this.llExportRibbonFile.TabStop = true;
            this.llExportRibbonFile.Text = "Export customized ribbon";
            this.llExportRibbonFile.UseCompatibleTextRendering = true;
            this.llExportRibbonFile.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llExportRibbonFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llExportRibbonFile_LinkClicked);
            this.llResetRibbon.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llResetRibbon.Font = new System.Drawing.Font("Verdana", 8.25f);
            this.llResetRibbon.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llResetRibbon.LinkArea = new System.Windows.Forms.LinkArea(0, 17);
            this.llResetRibbon.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.llResetRibbon.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llResetRibbon.Location = new System.Drawing.Point(22, 596);
            this.llResetRibbon.Name = "llResetRibbon";
            this.llResetRibbon.Size = new System.Drawing.Size(262, 13);
            this.llResetRibbon.TabIndex = 14;
            this.llResetRibbon.TabStop = true;
            this.llResetRibbon.Text = "Restore defaults";
            this.llResetRibbon.UseCompatibleTextRendering = true;
            this.llResetRibbon.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.llResetRibbon.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llResetRibbon_LinkClicked);
            this.bOk.Location = new System.Drawing.Point(364, 590);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(88, 24);
            this.bOk.TabIndex = 15;
            this.bOk.Text = "&OK";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new System.EventHandler(this.bOk_Click);
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(458, 590);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(88, 24);
            this.bCancel.TabIndex = 16;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            this.cbRibbonPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRibbonPages.FormattingEnabled = true;
            this.cbRibbonPages.Location = new System.Drawing.Point(380, 80);
            this.cbRibbonPages.Name = "cbRibbonPages";
            this.cbRibbonPages.Size = new System.Drawing.Size(260, 21);
            this.cbRibbonPages.TabIndex = 4;
            this.cbRibbonPages.SelectionChangeCommitted += new System.EventHandler(this.cbRibbonPages_SelectionChangeCommitted);
            this.cmsRightTreeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
            {
                this.cmsItemAdd,
                this.cmsItemAddGroup,
                this.cmsItemNewGroup,
                this.cmsSeparator1,
                this.cmsItemRename,
                this.cmsItemRemove,
                this.cmsSeparator2,
                this.cmsItemMoveUp,
                this.cmsItemMoveDown
            });
            this.cmsRightTreeContextMenu.Name = "cmsRightTreeContextMenu";
            this.cmsRightTreeContextMenu.Size = new System.Drawing.Size(160, 170);
            this.cmsItemAdd.Name = "cmsItemAdd";
            this.cmsItemAdd.Size = new System.Drawing.Size(159, 22);
            this.cmsItemAdd.Text = "Add Command";
            this.cmsItemAdd.Click += new System.EventHandler(this.cmsItemAdd_Click);
            this.cmsItemAddGroup.Name = "cmsItemAddGroup";
            this.cmsItemAddGroup.Size = new System.Drawing.Size(159, 22);
            this.cmsItemAddGroup.Text = "Add Group";
            this.cmsItemAddGroup.Click += new System.EventHandler(this.cmsItemAddGroup_Click);
            this.cmsItemNewGroup.Name = "cmsItemNewGroup";
            this.cmsItemNewGroup.Size = new System.Drawing.Size(159, 22);
            this.cmsItemNewGroup.Text = "Add New Group";
            this.cmsItemNewGroup.Click += new System.EventHandler(this.cmsItemNewGroup_Click);
            this.cmsSeparator1.Name = "cmsSeparator1";
            this.cmsSeparator1.Size = new System.Drawing.Size(156, 6);
            this.cmsItemRename.Name = "cmsItemRename";
            this.cmsItemRename.Size = new System.Drawing.Size(159, 22);
            this.cmsItemRename.Text = "Rename";
            this.cmsItemRename.Click += new System.EventHandler(this.cmsItemRename_Click);
            this.cmsItemRemove.Name = "cmsItemRemove";
            this.cmsItemRemove.Size = new System.Drawing.Size(159, 22);
            this.cmsItemRemove.Text = "Remove";
            this.cmsItemRemove.Click += new System.EventHandler(this.cmsItemRemove_Click);
            this.cmsSeparator2.Name = "cmsSeparator2";
            this.cmsSeparator2.Size = new System.Drawing.Size(156, 6);
            this.cmsItemMoveUp.Name = "cmsItemMoveUp";
            this.cmsItemMoveUp.Size = new System.Drawing.Size(159, 22);
            this.cmsItemMoveUp.Text = "Move Up";
            this.cmsItemMoveUp.Click += new System.EventHandler(this.cmsItemMoveUp_Click);
            this.cmsItemMoveDown.Name = "cmsItemMoveDown";
            this.cmsItemMoveDown.Size = new System.Drawing.Size(159, 22);
            this.cmsItemMoveDown.Text = "Move Down";
            this.cmsItemMoveDown.Click += new System.EventHandler(this.cmsItemMoveDown_Click);
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(552, 590);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(88, 24);
            this.btnHelp.TabIndex = 17;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.AcceptButton = this.bOk;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            base.ClientSize = new System.Drawing.Size(687, 629);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.cbRibbonPages);
            base.Controls.Add(this.bCancel);
            base.Controls.Add(this.bOk);
            base.Controls.Add(this.llResetRibbon);
            base.Controls.Add(this.llExportRibbonFile);
            base.Controls.Add(this.llImportRibbonFile);
            base.Controls.Add(this.bGroupMoveDown);
            base.Controls.Add(this.bGroupMoveUp);
            base.Controls.Add(this.bRemoveCommand);
            base.Controls.Add(this.bAddCommand);
            base.Controls.Add(this.bRename);
            base.Controls.Add(this.bNewGroup);
            base.Controls.Add(this.tvRightTree);
            base.Controls.Add(this.tvLeftTree);
            base.Controls.Add(this.cbCommands);
            base.Controls.Add(this.lChooseCommand);
            base.Controls.Add(this.lSummary);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "RibbonCustomizationForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            this.Text = "Customize the rentaZo ribbon";
            base.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.RibbonCustomizationForm_HelpRequested);
            this.cmsRightTreeContextMenu.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Reference layout of all ribbon pages, groups and items. It is the source of the left
        /// tree, of the images and of every display text.
        /// </summary>
        private FullRibbonLayoutStore initialFullRibbonLayoutStore;

        /// <summary>
        /// The layout being edited. Import and reset replace it, and OK passes it to the handler.
        /// The order of its lists follows the node positions in tvRightTree.
        /// </summary>
        private RibbonLayoutStore layoutStore;

        /// <summary>
        /// True while the right tree shows only the toolbar entries at the top level; it decides
        /// how node indices map to store lists.
        /// </summary>
        private bool rightTreeOnlyShowsToolbar;

        /// <summary>
        /// True while the left tree is the flat all-commands list.
        /// </summary>
        private bool leftTreeOnlyShowsCommands;

        /// <summary>
        /// Set by checkButtonAndMenuAvailability; true when the add action should copy the selected
        /// source group rather than a command.
        /// </summary>
        private bool addGroupEnabled;

        /// <summary>
        /// Marker text that user-modified group names contain.
        /// </summary>
        private const string CONST_UserModifiedGroupName = "userModifiedGroup";

        /// <summary>
        /// Image list key used by page and group nodes.
        /// </summary>
        private const string CONST_PageAndGroupImageListKey = "customFolder";

        private IContainer components;

        private Label lSummary;

        private Label lChooseCommand;

        private ComboBox cbCommands;

        /// <summary>
        /// Source tree; its nodes reach the right tree only as clones.
        /// </summary>
        private TreeView tvLeftTree;

        /// <summary>
        /// Editable tree; each node's Name is an item, group or page name from the store.
        /// </summary>
        private TreeView tvRightTree;

        private Button bNewGroup;

        private Button bRename;

        /// <summary>
        /// Serves both command adds and group adds, as chosen by addGroupEnabled.
        /// </summary>
        private Button bAddCommand;

        private Button bRemoveCommand;

        private Button bGroupMoveUp;

        private Button bGroupMoveDown;

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llImportRibbonFile;

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llExportRibbonFile;

        private RentaZo.Utils.Gui.CommonControls.LinkLabelEx llResetRibbon;

        private Button bOk;

        private Button bCancel;

        private ComboBox cbRibbonPages;

        /// <summary>
        /// Shown by tvRightTree_NodeMouseClick on a right click; checkButtonAndMenuAvailability
        /// sets which items are visible.
        /// </summary>
        private ContextMenuStrip cmsRightTreeContextMenu;

        private ToolStripMenuItem cmsItemAdd;

        private ToolStripMenuItem cmsItemRemove;

        private ToolStripMenuItem cmsItemMoveUp;

        private ToolStripMenuItem cmsItemMoveDown;

        private ToolStripMenuItem cmsItemNewGroup;

        private ToolStripMenuItem cmsItemRename;

        private ToolStripSeparator cmsSeparator1;

        private ToolStripSeparator cmsSeparator2;

        private ToolStripMenuItem cmsItemAddGroup;

        private Button btnHelp;
    }
}
