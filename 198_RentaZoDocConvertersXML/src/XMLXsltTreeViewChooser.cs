/*
 * Lets the user check files for an XSLT transformation in a tri-state tree of paths, starting from
 * the directory of a given file. Two static collections hold the state: a dictionary of checked
 * full paths (true for a file, false for a directory) and the initial list. The constructor fills
 * that dictionary before building the tree, because setNodeState reads it for every node it
 * creates. Going up one directory rebuilds the tree from the parent and grafts the old nodes back
 * in. Pressing OK expands any checked directories into files and computes their common parent
 * directory.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Utils.Gui;
using TriStateTreeView = RentaZo.DocConverters.XML.UI.TriStateTreeView;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Summary description for XMLXsltTreeViewChooser.
    /// </summary>
    public class XMLXsltTreeViewChooser : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private TriStateTreeView tritvDirsAndFilesXSLT;
        private System.Windows.Forms.Button btnUpOneDirectory;
        private System.Windows.Forms.Button btnCloseTree;
        private System.Windows.Forms.Button btnCancelTree;
        /// <summary>
        /// Result after OK: the selected full file paths. It stays null if the dialog is cancelled.
        /// </summary>
        public string[] NewList { get; set; }
        /// <summary>
        /// Result after OK: the deepest directory shared by all entries of NewList, always ending
        /// with a directory separator. It is only set when NewList is not empty.
        /// </summary>
        public string parentDir { get; set; }

        private string dirName = String.Empty;
        /// <summary>
        /// Kept as a field so that the same delegate instance can be attached and then detached
        /// around ExpandAll.
        /// </summary>
        private TreeViewCancelEventHandler checkForCheckedChildren;
        /// <summary>
        /// Both collections are static, so every instance shares them, and each constructor
        /// replaces them.
        /// </summary>
        public static System.Collections.Generic.List<string> list;
        public static System.Collections.Generic.Dictionary<string, bool> oldCheckedNodesList;

        public XMLXsltTreeViewChooser(string fileName, string[] oldList)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //Localize
            ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            checkForCheckedChildren = new TreeViewCancelEventHandler(CheckForCheckedChildrenHandler);
            list = new System.Collections.Generic.List<string>();
            oldCheckedNodesList = new System.Collections.Generic.Dictionary<string, bool>();

            // Without an earlier selection, only the starting file is pre-checked. Every seeded
            // entry is stored as true, so it counts as a file in getSelectedFileNames.
            if (oldList == null)
            {
                list.Add(fileName);
            }
            else
            {
                list = System.Linq.Enumerable.ToList(oldList);
            }

            dirName = Path.GetDirectoryName(fileName);
            for (int i = 0; i < list.Count; i++)
            {
                oldCheckedNodesList.Add(list[i], true);
            }

            // Depth 1 lists the subdirectories of dirName, their own subdirectories and files, and
            // the files of dirName.
            GetDirsAndFilesList(tritvDirsAndFilesXSLT.Nodes, dirName, 1);
        }

        /// <summary>
        /// Cancels expansion of any node with no checked descendant. This is used so ExpandAll only
        /// opens branches that lead to checked items.
        /// </summary>
        private void CheckForCheckedChildrenHandler(object sender, TreeViewCancelEventArgs e)
        {
            if (!HasCheckedChildNodes(e.Node))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Depth-first search through every descendant. A node with no children returns false.
        /// </summary>
        private bool HasCheckedChildNodes(TreeNode node)
        {
            if (node.Nodes.Count == 0)
            {
                return false;
            }

            foreach (TreeNode child in node.Nodes)
            {
                if (child.Checked)
                {
                    return true;
                }
                if (HasCheckedChildNodes(child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each level adds directories before files, and recursion stops at depth 0. Example: depth
        /// 1 recurses once with depth 0, which adds that directory's subdirectories and files but
        /// goes no deeper. Any IO exception ends the listing for that directory and keeps the nodes
        /// already added.
        /// </summary>
        public static void GetDirsAndFilesList(TreeNodeCollection nodeParent, string dirName, int depth = 1)
        {
            try
            {
                string[] dirs1 = Directory.GetDirectories(dirName);
                foreach (string d in dirs1)
                {
                    TreeNode d1 = getNodeChild(nodeParent, d);
                    setNodeState(d1);
                    if (depth > 0)
                    {
                        GetDirsAndFilesList(d1.Nodes, d, depth - 1);
                    }
                }
                string[] files = Directory.GetFiles(dirName);
                foreach (string f in files)
                {
                    TreeNode f1 = getNodeChild(nodeParent, f);
                    setNodeState(f1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nodes use the full path as both key and text, so an existing node is reused instead of
        /// duplicated.
        /// </summary>
        private static TreeNode getNodeChild(TreeNodeCollection nodeParent, string fileOrDirName)
        {
            if (nodeParent.ContainsKey(fileOrDirName))
            {
                return nodeParent[fileOrDirName];
            }
            else
            {
                return nodeParent.Add(fileOrDirName, fileOrDirName);
            }
        }

        /// <summary>
        /// A node is checked if its path is in the dictionary or its parent is checked, and only
        /// checked nodes are added to the dictionary. Unchecking a node here does not remove its
        /// path. StateImageIndex 1 and 0 drive the green or default painting in ColorNodesEvent.
        /// </summary>
        private static void setNodeState(TreeNode node)
        {
            if ((oldCheckedNodesList.ContainsKey(node.Text)) ||
                ((node.Parent != null) && (node.Parent.Checked)))
            {
                node.Checked = true;
                node.StateImageIndex = 1;
                TriStateTreeView.SetParentState(node);
                AddToCheckedList(node);
            }
            else
            {
                node.Checked = false;
                node.StateImageIndex = 0;
                TriStateTreeView.SetParentState(node);
            }
        }

        /// <summary>
        /// Does nothing at a root directory, where GetParent returns null. BeginUpdate and
        /// EndUpdate suppress repainting during the rebuild.
        /// </summary>
        private void goUpOneDirectory(object sender, System.EventArgs e)
        {
            if (Directory.GetParent(dirName) != null)
            {
                tritvDirsAndFilesXSLT.BeginUpdate();

                string oldDirName = dirName;
                // The current top-level nodes are copied before Clear, because Clear empties the
                // collection and they are re-added under the old directory afterwards.
                TreeNode[] oldNodes = new TreeNode[tritvDirsAndFilesXSLT.Nodes.Count];
                tritvDirsAndFilesXSLT.Nodes.CopyTo(oldNodes, 0);

                dirName = Directory.GetParent(dirName).ToString();

                tritvDirsAndFilesXSLT.Nodes.Clear();
                GetDirsAndFilesList(tritvDirsAndFilesXSLT.Nodes, dirName);
                // Finds the old directory's node in the new listing, or creates it. Its freshly
                // listed children are replaced by the old subtree, whose states setNodeState then
                // recomputes from the dictionary and the new parent.
                TreeNode oldRoot = getNodeChild(tritvDirsAndFilesXSLT.Nodes, oldDirName);
                oldRoot.Nodes.Clear();
                foreach (TreeNode node in oldNodes)
                {
                    oldRoot.Nodes.Add(node);
                    setNodeState(node);
                }
                tritvDirsAndFilesXSLT.CollapseAll();
                // The handler is attached only for this ExpandAll, so that later manual expansion
                // by the user is not limited to checked branches.
                tritvDirsAndFilesXSLT.BeforeExpand += checkForCheckedChildren;
                tritvDirsAndFilesXSLT.ExpandAll();
                tritvDirsAndFilesXSLT.BeforeExpand -= checkForCheckedChildren;

                tritvDirsAndFilesXSLT.EndUpdate();
            }
        }

        //we save the files needed for the Xslt transformation in a string array
        //and exit the TreeView
        private void exitTreeViewSaveFiles(object sender, System.EventArgs e)
        {
            // The button's DialogResult is OK, so closing here returns OK to the caller with
            // NewList filled. parentDir is skipped when NewList is empty, because
            // obtainDeepestParentDirectory throws on an empty array.
            NewList = getSelectedFileNames();
            if (NewList.Length > 0)
            {
                parentDir = obtainDeepestParentDirectory(NewList);
            }
            tritvDirsAndFilesXSLT.Nodes.Clear();
            Close();
        }

        /// <summary>
        /// Entries stored as true are returned as they are. Directory entries stored as false are
        /// expanded into every file beneath them that is not already a dictionary key.
        /// checkedDirList keeps a directory reached through an earlier directory from being
        /// expanded twice.
        /// </summary>
        private string[] getSelectedFileNames()
        {
            System.Collections.Generic.List<string> checkedDirList = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> selectedFiles = new System.Collections.Generic.List<string>();

            foreach (System.Collections.Generic.KeyValuePair<string, bool> item in oldCheckedNodesList)
            {
                if (item.Value)
                {
                    selectedFiles.Add(item.Key);
                }
                else if (!checkedDirList.Contains(item.Key))
                {
                    selectedFiles.AddRange(getNonListedFileNamesFromSelectedDirectory(item.Key, checkedDirList));
                }
            }

            return selectedFiles.ToArray();
        }

        /// <summary>
        /// Recurses with no depth limit. An IO error stops the search in that directory but keeps
        /// the files already collected there.
        /// </summary>
        private System.Collections.Generic.List<string> getNonListedFileNamesFromSelectedDirectory(string dirName, System.Collections.Generic.List<string> dirList)
        {
            System.Collections.Generic.List<string> nonListedFileNames = new System.Collections.Generic.List<string>();
            // Recording the directory before recursing lets both this method and
            // getSelectedFileNames skip it later.
            dirList.Add(dirName);

            try
            {
                string[] files = Directory.GetFiles(dirName);
                foreach (string file in files)
                {
                    if (!oldCheckedNodesList.ContainsKey(file))
                    {
                        nonListedFileNames.Add(file);
                    }
                }

                string[] dirs = Directory.GetDirectories(dirName);
                foreach (string dir in dirs)
                {
                    if (!dirList.Contains(dir))
                    {
                        nonListedFileNames.AddRange(getNonListedFileNamesFromSelectedDirectory(dir, dirList));
                    }
                }
            }
            catch
            {
            }

            return nonListedFileNames;
        }

        /// <summary>
        /// Finds the common ancestor directory of all paths, starting from the parent of the first
        /// one. Example: C:\a\b\x.xsl and C:\a\c\y.xml give C:\a\b, then C:\a, and the result is
        /// "C:\a\".
        /// </summary>
        private string obtainDeepestParentDirectory(string[] list)
        {
            string deepestParent = String.Empty;

            if (list.Length == 1)
            {
                deepestParent = Directory.GetParent(list[0]).ToString();
            }
            else if (list.Length > 0)
            {
                deepestParent = Directory.GetParent(list[0]).ToString();
                foreach (string item in list)
                {
                    bool commonDirFound = false;
                    string potDeepestParent = Directory.GetParent(item).ToString();
                    // Only when an item's parent differs does deepestParent climb, one level at a
                    // time, until it matches an ancestor of that parent or reaches a root.
                    if (!deepestParent.Equals(potDeepestParent))
                    {
                        while (Directory.GetParent(deepestParent) != null)
                        {
                            string fakegrandparent = potDeepestParent;
                            // A candidate shorter than deepestParent cannot equal it, so the inner
                            // climb stops there.
                            while (deepestParent.Length <= fakegrandparent.Length)
                            {
                                if (deepestParent.Equals(fakegrandparent))
                                {
                                    commonDirFound = true;
                                    break;
                                }
                                if (Directory.GetParent(fakegrandparent) == null)
                                {
                                    break;
                                }
                                fakegrandparent = Directory.GetParent(fakegrandparent).ToString();
                            }
                            if (commonDirFound)
                            {
                                break;
                            }

                            deepestParent = Directory.GetParent(deepestParent).ToString();
                        }
                    }
                }
            }
            else
            {
                throw new Exception("No files were selected.");
            }

            // Makes sure the result ends with a separator. A root such as "C:\" already has one,
            // so nothing is appended.
            if (deepestParent[deepestParent.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                deepestParent += System.IO.Path.DirectorySeparatorChar;
            }

            return deepestParent;

        }

        /// <summary>
        /// File.GetAttributes throws if the path does not exist. Directories are stored as false so
        /// getSelectedFileNames expands them.
        /// </summary>
        public static void AddToCheckedList(TreeNode node)
        {
            if (!oldCheckedNodesList.ContainsKey(node.Text))
            {
                FileAttributes attributes = System.IO.File.GetAttributes(node.Text);
                if ((attributes & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    oldCheckedNodesList.Add(node.Text, false);
                }
                else
                {
                    oldCheckedNodesList.Add(node.Text, true);
                }
            }
        }

        /// <summary>
        /// Removing a path that is not present does nothing.
        /// </summary>
        public static void RemoveFromCheckedList(TreeNode node)
        {
            if (oldCheckedNodesList.ContainsKey(node.Text))
            {
                oldCheckedNodesList.Remove(node.Text);
            }
        }

        //color the nodes when manually expanded OR created after root expanded
        private void ColorNodesEvent(object sender, DrawTreeNodeEventArgs e)
        {
            // Fills the background light green for state 1 and light yellow for state 2. Any other
            // state sets DrawDefault.
            switch (e.Node.StateImageIndex)
            {
                case 1:
                    e.Graphics.FillRectangle(Brushes.LightGreen, e.Bounds);
                    break;
                case 2:
                    e.Graphics.FillRectangle(Brushes.LightYellow, e.Bounds);
                    break;
                default:
                    e.DrawDefault = true;
                    break;
            }

            // Use node font if set, otherwise use the control's font
            Font nodeFont = e.Node.NodeFont;
            if (nodeFont == null)
            {
                nodeFont = ((TriStateTreeView)sender).Font;
            }

            // Draws a border in the system control colour, then draws the node text within the
            // node's bounds, using the node's font or the tree's font.
            e.Graphics.DrawRectangle(System.Drawing.SystemPens.Control, e.Bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Node.Bounds, e.Node.ForeColor);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnUpOneDirectory = new System.Windows.Forms.Button();
            this.btnCloseTree = new System.Windows.Forms.Button();
            this.tritvDirsAndFilesXSLT = new TriStateTreeView();
            this.btnCancelTree = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnUpOneDirectory
            // 
            this.btnUpOneDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUpOneDirectory.Location = new System.Drawing.Point(12, 380);
            this.btnUpOneDirectory.Name = "btnUpOneDirectory";
            this.btnUpOneDirectory.Size = new System.Drawing.Size(124, 23);
            this.btnUpOneDirectory.TabIndex = 1;
            this.btnUpOneDirectory.Text = "&Up one directory";
            this.btnUpOneDirectory.UseVisualStyleBackColor = true;
            this.btnUpOneDirectory.Click += new System.EventHandler(this.goUpOneDirectory);
            // 
            // btnCloseTree
            // 
            this.btnCloseTree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCloseTree.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCloseTree.Location = new System.Drawing.Point(248, 380);
            this.btnCloseTree.Name = "btnCloseTree";
            this.btnCloseTree.Size = new System.Drawing.Size(80, 23);
            this.btnCloseTree.TabIndex = 2;
            this.btnCloseTree.Text = "&OK";
            this.btnCloseTree.UseVisualStyleBackColor = true;
            this.btnCloseTree.Click += new System.EventHandler(this.exitTreeViewSaveFiles);
            // 
            // tritvDirsAndFilesXSLT
            // 
            this.tritvDirsAndFilesXSLT.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tritvDirsAndFilesXSLT.CheckBoxes = true;
            this.tritvDirsAndFilesXSLT.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.tritvDirsAndFilesXSLT.Location = new System.Drawing.Point(12, 12);
            this.tritvDirsAndFilesXSLT.Name = "tritvDirsAndFilesXSLT";
            this.tritvDirsAndFilesXSLT.Size = new System.Drawing.Size(408, 360);
            this.tritvDirsAndFilesXSLT.TabIndex = 0;
            this.tritvDirsAndFilesXSLT.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.ColorNodesEvent);
            // 
            // btnCancelTree
            // 
            this.btnCancelTree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelTree.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelTree.Location = new System.Drawing.Point(340, 380);
            this.btnCancelTree.Name = "btnCancelTree";
            this.btnCancelTree.Size = new System.Drawing.Size(80, 23);
            this.btnCancelTree.TabIndex = 3;
            this.btnCancelTree.Text = "&Cancel";
            this.btnCancelTree.UseVisualStyleBackColor = true;
            // 
            // XMLXsltTreeViewChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 412);
            this.Controls.Add(this.btnCancelTree);
            this.Controls.Add(this.btnCloseTree);
            this.Controls.Add(this.btnUpOneDirectory);
            this.Controls.Add(this.tritvDirsAndFilesXSLT);
            this.MinimumSize = new System.Drawing.Size(450, 451);
            this.Name = "XMLXsltTreeViewChooser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose files for XSLT transformation";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
