/*
 * A TreeView that draws its own three check images (unchecked, checked, mixed) and keeps the
 * states of parents and children in step. A left click on the image area calls SetState. SetState
 * sets the node, copies its state down to its descendants with SetChildrenState, recomputes every
 * ancestor with SetParentState, and adds or removes each changed node in XMLXsltTreeViewChooser's
 * checked list. Nodes whose text is in XMLXsltTreeViewChooser.list are never changed; only their
 * ancestors are recomputed. While code sets Checked, preventCheckEvent is held true, so the base
 * check events are skipped and AutoCheck is raised instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using RentaZo.Utils.Gui;

namespace RentaZo.DocConverters.XML.UI
{
    [NonLocalized]
    class TriStateTreeView : TreeView
    {
        /// <summary>
        /// Image index 0 is unchecked, 1 is checked and 2 is mixed, and every StateImageIndex value
        /// in this class means the same; -1 marks a node whose state is not yet set.
        /// </summary>
        private readonly ImageList stateImageList;
        private bool useTriState;
        private bool checkBoxesVisible;
        /// <summary>
        /// Set around each change to Checked made by code, so that OnBeforeCheck skips the base
        /// handler and OnAfterCheck raises AutoCheck instead of AfterCheck.
        /// </summary>
        private bool preventCheckEvent;

        /// <summary>
        /// Collects the listed nodes met during one SetState call, so their parents can be
        /// recomputed afterwards; the list is replaced at the start of each call.
        /// </summary>
        private List<TreeNode> affectedListedNodes = new List<TreeNode>();
        private bool listedNodeAffected = false;

        public TriStateTreeView()
        {
            this.stateImageList = new ImageList();

            CheckBoxState cBoxState = CheckBoxState.UncheckedNormal;
            // The loop runs three times, in the order of the state indexes, so image i matches
            // StateImageIndex i.
            for (int i = 0; i <= 2; i++)
            {
                // Create a drawable bitmap
                Bitmap imgCheckBox = new Bitmap(16, 16);
                Graphics grfx = Graphics.FromImage(imgCheckBox);

                switch (i)
                {
                    case 0:
                        cBoxState = CheckBoxState.UncheckedNormal;
                        break;
                    case 1:
                        cBoxState = CheckBoxState.CheckedNormal;
                        break;
                    case 2:
                        // Use the "checked and disabled" as the tri-state image
                        cBoxState = CheckBoxState.CheckedDisabled;
                        break;
                }

                // Draw the check box image onto the bitmap
                CheckBoxRenderer.DrawCheckBox(grfx, new Point(2, 2), cBoxState);
                grfx.Save();
                grfx.Dispose();

                // Add the image to the imgStates ImageList
                this.stateImageList.Images.Add(imgCheckBox);
            }

            // Turn on 3-State check boxes by default
            useTriState = true;
        }

        // Turn on or off check boxes
        [Category("Appearance"), Description("Sets tree view to display checkboxes or not."), DefaultValue(false)]
        public new bool CheckBoxes
        {
            get
            {
                return this.checkBoxesVisible;
            }
            set
            {
                this.checkBoxesVisible = value;
                base.CheckBoxes = this.checkBoxesVisible;
                //setting the stateImageList to null does the job : doesn't show a checkbox after the image of the TV node
                this.StateImageList = this.checkBoxesVisible ? this.stateImageList : null;
            }
        }

        /// <summary>
        /// Hidden from the designer, because the CheckBoxes setter manages this value.
        /// </summary>
        [Browsable(false)]
        public new ImageList StateImageList
        {
            get { return base.StateImageList; }
            set { base.StateImageList = value; }
        }

        [Category("Appearance"),
         Description("Sets tree view to use tri-state checkboxes or not."),
         DefaultValue(true)]
        public bool CheckBoxesTriState
        {
            get
            {
                return this.useTriState;
            }
            set
            {
                this.useTriState = value;
            }
        }

        public delegate void AutoCheckEventHandler(object sender, TreeViewEventArgs e);
        /// <summary>
        /// Raised only for check changes made by code while preventCheckEvent is true.
        /// </summary>
        public event AutoCheckEventHandler AutoCheck;

        /// <summary>
        /// Set new state for check box.
        /// </summary>
        /// <param name="tNode"></param>
        /// <param name="NewState"></param>
        public void SetState(TreeNode tNode, int NewState)
        {
            listedNodeAffected = false;
            affectedListedNodes = new List<TreeNode>();
            // A listed node keeps its state and its subtree is not touched; only its ancestors are
            // recomputed below.
            if (!XMLXsltTreeViewChooser.list.Contains(tNode.Text))
            {
                // Set default state if an invalid state index is sent
                if (NewState < 0 || NewState > 2)
                    NewState = 0;

                // Set image and Checked appropriately
                tNode.Checked = NewState == 1 ? true : false;

                // Set checked appropriately
                if (tNode.Checked == (NewState == 1 ? true : false))
                {
                    if (tNode.Checked)
                    {
                        XMLXsltTreeViewChooser.AddToCheckedList(tNode);
                    }
                    else
                    {
                        XMLXsltTreeViewChooser.RemoveFromCheckedList(tNode);
                    }

                    // An unchecked node that has a listed descendant at any depth shows as mixed.
                    // For example, NewState 0 with a listed grandchild gives index 2.
                    if (CheckIfChildrenAreOnTheList(tNode) && NewState != 1)
                        tNode.StateImageIndex = 2;
                    else
                        tNode.StateImageIndex = NewState;

                    // Call recursive functions to automatically update other nodes
                    preventCheckEvent = true;
                    // Children are updated before parents, so the counts in SetParentState see the
                    // new states of the whole subtree.
                    SetChildrenState(tNode, true);
                    SetParentState(tNode);
                    preventCheckEvent = false;
                }
            }
            else
            {
                listedNodeAffected = true;
                affectedListedNodes.Add(tNode);
            }

            // Holds either the node itself, when it is listed, or the listed descendants that
            // SetChildrenState found; each one is followed by a pass up its ancestor chain.
            if (listedNodeAffected)
            {
                foreach (TreeNode aNode in affectedListedNodes)
                {
                    preventCheckEvent = true;
                    SetParentState(aNode);
                    preventCheckEvent = false;
                }
            }
        }

        /// <summary>
        /// Searches the whole subtree depth-first and returns true if any descendant at any depth
        /// has its text in the list.
        /// </summary>
        private bool CheckIfChildrenAreOnTheList(TreeNode node)
        {
            bool listedChildExists = false;
            foreach (TreeNode childNode in node.Nodes)
            {
                listedChildExists = CheckIfChildrenAreOnTheList(childNode) || listedChildExists;
                if (XMLXsltTreeViewChooser.list.Contains(childNode.Text))
                    return true;
            }
            return listedChildExists;
        }

        #region Static Methods

        /// <summary>
        /// Works upward from tNode to the root. A mixed tNode makes its parent mixed at once.
        /// Otherwise the parent's children are counted: any mixed child, or a mix of checked and
        /// unchecked children, makes the parent mixed; if all are unchecked the parent is
        /// unchecked, and if all are checked it is checked. For example, children with states 1, 1
        /// and 0 give the parent 2 once the third child is counted.
        /// </summary>
        public static void SetParentState(TreeNode tNode)
        {
            // Set The state of each Parent successively
            TreeNode tParent = tNode.Parent;
            if (tParent != null)
            {
                try
                {
                    // If tNode is disabled, make the parent disabled
                    if (tNode.StateImageIndex == 2)
                    {
                        tParent.Checked = false;
                        XMLXsltTreeViewChooser.RemoveFromCheckedList(tParent);
                        tParent.StateImageIndex = 2;
                        return;
                    }

                    // Count the number of checked, unchecked, and disabled nodes
                    int nChecked = 0;
                    int nUnChecked = 0;
                    foreach (TreeNode childNode in tParent.Nodes)
                    {

                        // An index of -1 (not set) counts as unchecked.
                        if (childNode.StateImageIndex <= 0)
                            nUnChecked += 1;
                        else if (childNode.StateImageIndex == 1)
                            nChecked += 1;

                        // If any node is disabled, the parent will be disabled
                        if (childNode.StateImageIndex == 2 || (nChecked > 0
                            && nUnChecked > 0))
                        {
                            tParent.Checked = false;
                            XMLXsltTreeViewChooser.RemoveFromCheckedList(tParent);
                            tParent.StateImageIndex = 2;
                            return;
                        }
                    }

                    if (nUnChecked > 0)
                    {
                        tParent.Checked = false;
                        XMLXsltTreeViewChooser.RemoveFromCheckedList(tParent);
                        tParent.StateImageIndex = 0;
                    }
                    else if (nChecked > 0)
                    {
                        tParent.Checked = true;
                        XMLXsltTreeViewChooser.AddToCheckedList(tParent);
                        tParent.StateImageIndex = 1;
                    }
                }
                finally
                {
                    // Runs after the early returns too, so every ancestor up to the root is
                    // recomputed.
                    SetParentState(tParent);
                }
            }
        }
        #endregion

        /// <summary>
        /// The node SetState was called on keeps its state, and each descendant takes its parent's
        /// state. A child is checked only when its parent's index is 1. A mixed parent gives
        /// unchecked children, unless the child has listed descendants, which makes it mixed.
        /// Listed nodes keep their state but are still recursed into, so their own children follow
        /// the listed node's current state.
        /// </summary>
        protected void SetChildrenState(TreeNode tNode, bool isRootNode)
        {
            // Set the same state to all children of tNode
            if (!isRootNode)
            {
                if (!XMLXsltTreeViewChooser.list.Contains(tNode.Text))
                {
                    tNode.Checked = tNode.Parent.StateImageIndex == 1 ? true : false;
                    
                    if (CheckIfChildrenAreOnTheList(tNode) && !tNode.Checked)
                        tNode.StateImageIndex = 2;
                    else if (tNode.Parent.StateImageIndex == 2)
                        tNode.StateImageIndex = 0;
                    else
                        tNode.StateImageIndex = tNode.Parent.StateImageIndex;
                    

                    if (tNode.Checked)
                    {
                        XMLXsltTreeViewChooser.AddToCheckedList(tNode);
                    }
                    else
                    {
                        XMLXsltTreeViewChooser.RemoveFromCheckedList(tNode);
                    }
                }
                else
                {
                    listedNodeAffected = true;
                    affectedListedNodes.Add(tNode);
                }
            }

            foreach (TreeNode aNode in tNode.Nodes)
            {
                SetChildrenState(aNode, false);
            }
        }

        /// <summary>
        /// Initialize check tree states
        /// </summary>
        /// <param name="tNodes">nodes to check</param>
        public void InitializeStates(TreeNodeCollection tNodes)
        {
            // Loop through all TreeNodes
            foreach (TreeNode aNode in tNodes)
            {
                // If Indef, fix initialize
                if (aNode.StateImageIndex == -1)
                {
                    preventCheckEvent = true;
                    if (aNode.Parent != null)
                    {
                        aNode.Checked = aNode.Parent.Checked;
                        // A child of an unchecked or mixed parent starts unchecked.
                        aNode.StateImageIndex = aNode.Parent.StateImageIndex == 1 ? 1 : 0;
                    }
                    else
                    {
                        // A root node takes its image from its current Checked value.
                        aNode.StateImageIndex = (aNode.Checked == true ? 1 : 0);
                    }
                    preventCheckEvent = false;
                }

                // Do the same for children
                InitializeStates(aNode.Nodes);
            }
        }

        /// <summary>
        /// Called on every refresh and layout; it does nothing while CheckBoxes is off and turns
        /// the native check boxes off so that only the state images show.
        /// </summary>
        public void InitializeCBImages()
        {
            if (!this.CheckBoxes) return;
            base.CheckBoxes = false;
            InitializeStates(base.Nodes);
        }

        public override void Refresh()
        {
            base.Refresh();
            this.InitializeCBImages();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            this.InitializeCBImages();
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            // The children of the expanded node are filled from the chooser first, and any new
            // nodes, still at -1, then get their starting state.
            XMLXsltTreeViewChooser.GetDirsAndFilesList(e.Node.Nodes, e.Node.Text,1);

            if (this.CheckBoxes)
            {
                InitializeStates(e.Node.Nodes);
            }
            base.OnAfterExpand(e);
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
                if (preventCheckEvent)
                    return;
            base.OnBeforeCheck(e);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (preventCheckEvent)
            {
                if (this.AutoCheck != null)
                    this.AutoCheck(this, e);
                return;
            }
            base.OnAfterCheck(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            // Calculate the column from where the mouse clicked the node
            int cIndex = 0;
            // The state image sits to the left of the node's bounds and is shifted a further 20
            // pixels when an ImageList is set.
            if (ImageList != null)
                cIndex += 20; // The width of an image

            // Did the mouse clicked on the state images?
            if (e.X > e.Node.Bounds.Left - cIndex ||   // Click between Node.Left-(Image width) and Node.Left-(Image width)-16
                e.X < e.Node.Bounds.Left - (cIndex + 14) ||
                e.Button != MouseButtons.Left)
            {
                return;
            }

            // Mouse clicked on the check box
            SetState(e.Node, !e.Node.Checked ? 1 : 0);

        }
    }
}
