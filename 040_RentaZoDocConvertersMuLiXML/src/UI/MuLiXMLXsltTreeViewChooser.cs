namespace RentaZo.DocConverters.MuLiXML.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using RentaZo.DocConverters.XML.UI;

    /// <summary>
    /// Takes a string[] parameter and sets the selectedItems in the TreeView based on the data from the parameter.
    /// After the user has chosen new additional files, exiting the form saves all the selected files and directories in
    /// the newList field.
    /// </summary>
    public class MuLiXMLXsltTreeViewChooser : Form
    {
        /// <summary>
        /// The TreeViewChooser event which fires when the TreeViewChooser expends a node and
        /// checks if the node has any selected child nodes. If the node doesn't have any checked children,
        /// then the cancel flag is set to true, to prevent the event from cascading.
        /// </summary>
        private readonly TreeViewCancelEventHandler checkForCheckedChildren;

        /// <summary>
        /// The container components.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="MuLiXMLXsltTreeViewChooser"/> class.<p/>
        /// </summary>
        /// <param name="fileName">The system.IO path of the XXX_mq.xslt file in the selected setup.</param>
        /// <param name="oldList">The string array containing the names of all the previously selected files and folders.</param>
        public MuLiXMLXsltTreeViewChooser(string fileName, string[] oldList)
        {
            this.InitializeComponent();

            // Runs after InitializeComponent, so the controls whose texts it sets already exist.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this); 

            // Kept in a field so the same handler is attached and detached around the filtered
            // ExpandAll.
            this.checkForCheckedChildren = new TreeViewCancelEventHandler(this.CheckForCheckedChildrenHandler);

            // This is the main list of the previously selected files.
            list = new List<string>();

            // This list will be used to compare and maintain the checks between TreeView reloads.
            // This list will only contain the previously checked nodes
            oldCheckedNodesList = new Dictionary<string, bool>();

            // The static list and dictionary are replaced on each construction, so they only hold
            // the state of the most recently opened dialog.
            if (oldList == null)
            {
                list.Add(fileName);
            }
            else
            {
                list = oldList.ToList();
            }

            // Cuts at the last backslash, so "C:\setup\a_mq.xslt" gives "C:\setup". A fileName
            // without a backslash makes LastIndexOf return -1, and Remove then throws.
            this.dirName = fileName.Remove(fileName.LastIndexOf("\\"));

            // A bare "C:" would mean the drive's current directory, so a file at the drive root
            // yields "C:\".
            if (!this.dirName.Contains("\\"))
            {
                this.dirName += "\\";
            }

            // Save the old list in a dictionary so we may compare the parameter list agains files found inside
            // selected directories.
            for (int i = 0; i < list.Count; i++)
            {
                // Add throws ArgumentException if oldList holds the same path twice.
                oldCheckedNodesList.Add(list[i], true);
            }

            this.getDirsAndFilesList(this.tritvDirsAndFilesXSLT.Nodes, this.dirName);
        }

        /// <summary>
        /// Gets or sets the _newList.
        /// </summary>
        public string[] newList { get; set; }

        /// <summary>
        /// Gets or sets the _parentDir.
        /// </summary>
        public string parentDir { get; set; }

        /// <summary>
        /// Gets or sets _dirName.
        /// </summary>
        private string dirName = string.Empty;

        /// <summary>
        /// The directories that could not be read.
        /// </summary>
        private List<string> deniedPaths = new List<string>();

        /// <summary>
        /// The eventhandler function for the custom TreeView event OnBeforeExpand.
        /// It cancels the expansion of a node that has no checked child nodes.
        /// </summary>
        /// <param name="sender">The object who fired the event.</param>
        /// <param name="e">The data of the event.</param>
        private void CheckForCheckedChildrenHandler(object sender, TreeViewCancelEventArgs e)
        {
            // Cancelling keeps the filtered ExpandAll from opening branches that have no checked
            // descendant.
            if (!this.HasCheckedChildNodes(e.Node))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Checks for checked childrens.
        /// </summary>
        /// <param name="node">The node.</param>
        private bool HasCheckedChildNodes(TreeNode node)
        {
            if (node.Nodes.Count == 0)
            {
                return false;
            }

            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.Checked)
                {
                    return true;
                }

                // Depth-first, and returns at the first checked descendant at any depth.
                if (this.HasCheckedChildNodes(childNode))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the directories and files of a directory to the TreeView as TreeNode objects. <p/>
        /// </summary>
        /// <param name="nodeParent">The node collection to add to.</param>
        /// <param name="dirName">The directory path.</param>
        private void getDirsAndFilesList(TreeNodeCollection nodeParent, string dirName)
        {
            TreeNode node;

            try
            {
                string[] directoryList = System.IO.Directory.GetDirectories(dirName);
                foreach (string directory in directoryList)
                {
                    node = nodeParent.Add(directory);

                    // Matching is exact and case-sensitive on the full path, so stored keys must
                    // have the same form that the directory enumeration returns.
                    if (oldCheckedNodesList.ContainsKey(node.Text))
                    {
                        node.Checked = true;

                        // ColorNodesEvent fills index 1 light green, and index 0 gets the default
                        // drawing.
                        node.StateImageIndex = 1;
                        TriStateTreeView.SetParentState(node);
                    }
                    else
                    {
                        node.Checked = false;

                        node.StateImageIndex = 0;
                        TriStateTreeView.SetParentState(node);
                    }

                    // The whole subtree below dirName is enumerated at once, whether or not a node
                    // is ever expanded. Under each folder, subfolders are added before files.
                    this.getDirsAndFilesList(node.Nodes, directory);
                }
            }
            catch
            {
                // Reached on any exception, such as denied access, and the walk goes on with the
                // siblings. Both blocks may fail for the same directory, so this check keeps a
                // single entry for it.
                if (!this.deniedPaths.Contains(dirName))
                {
                    this.deniedPaths.Add(dirName);
                }
            }

            // A separate try lets files still be listed when listing the subdirectories failed,
            // and the reverse.
            try
            {
                string[] fileList = System.IO.Directory.GetFiles(dirName);
                foreach (string file in fileList)
                {
                    node = nodeParent.Add(file);

                    if (oldCheckedNodesList.ContainsKey(node.Text))
                    {
                        node.Checked = true;

                        node.StateImageIndex = 1;
                        TriStateTreeView.SetParentState(node);
                    }
                    else
                    {
                        node.Checked = false;

                        node.StateImageIndex = 0;
                        TriStateTreeView.SetParentState(node);
                    }
                }
            }
            catch
            {
                if (!this.deniedPaths.Contains(dirName))
                {
                    this.deniedPaths.Add(dirName);
                }
            }
        }

        /// <summary>
        /// Function to return to previous directory, if one exists.
        /// </summary>
        /// <param name="sender">The object that fired the event.</param>
        /// <param name="e">The event.</param>
        private void goUpOneDirectory(object sender, EventArgs e)
        {
            // GetParent returns null at a drive root, so there the button does nothing.
            if (System.IO.Directory.GetParent(this.dirName) != null)
            {
                // Suppresses repainting while the tree is cleared and rebuilt, and is paired with
                // EndUpdate below.
                this.tritvDirsAndFilesXSLT.BeginUpdate();

                this.dirName = System.IO.Directory.GetParent(this.dirName).ToString();

                // After the rebuild, checks come from oldCheckedNodesList and not from the cleared
                // nodes.
                this.tritvDirsAndFilesXSLT.Nodes.Clear();
                this.getDirsAndFilesList(this.tritvDirsAndFilesXSLT.Nodes, this.dirName);
                this.tritvDirsAndFilesXSLT.CollapseAll();

                // Checking if the CancelEventArgs param is set to true, if there are no checked childs
                this.tritvDirsAndFilesXSLT.BeforeExpand += this.checkForCheckedChildren;
                this.tritvDirsAndFilesXSLT.ExpandAll();
                this.tritvDirsAndFilesXSLT.BeforeExpand -= this.checkForCheckedChildren;

                this.tritvDirsAndFilesXSLT.EndUpdate();
            }
        }

        /// <summary>
        /// Handler function to exit the TreeView, which will also save all of the selected attributes to the string array._newList field.
        /// </summary>
        /// <param name="sender">The object who fired the button.</param>
        /// <param name="e">The event arguments.</param>
        private void exitTreeViewSaveFiles(object sender, EventArgs e)
        {
            // Only true entries are returned. Entries taken from oldList are all true, while
            // directories added later are false.
            this.newList = oldCheckedNodesList.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();
            // The parent directory is only computed when at least one entry is true.
            if (this.newList.Length > 0)
            {
                this.parentDir = this.obtainDeepestParentDirectory(this.newList);
            }

            this.Close();
        }

        /// <summary>
        /// Obtains the parent directory for a set of files <p/>.
        /// </summary>
        /// <param name="list">The string array of files to be inspected.</param>
        /// <returns>
        /// The deepest common parent directory, or the root of the first file's directory if no deeper one is shared.
        /// </returns>
        /// <remarks>
        /// The algorithm in place for selecting the parent directory is simple: <p/>
        /// For a new file type in the directory, retain the initial parent directory and compare the new parent with the old one.<p/>
        /// Go up the tree until parent directories are the same or there are no more parents then exit the loop.
        /// </remarks>
        private string obtainDeepestParentDirectory(string[] list)
        {
            string parentDir = string.Empty;

            // A single file yields just its own directory.
            if (list.Length == 1)
            {
                parentDir = Directory.GetParent(list[0]).ToString();
            }
            else if (list.Length > 0)
            {
                parentDir = Directory.GetParent(list[0]).ToString();

                foreach (string item in list)
                {
                    bool exitLoop = false;
                    string newParent = Directory.GetParent(item).ToString();

                    if (!parentDir.Equals(newParent))
                    {
                        // A drive root is never compared. Once parentDir has no parent the loop
                        // ends, and the root becomes the result.
                        while (Directory.GetParent(parentDir) != null)
                        {
                            // Walks newParent upward and stops once a candidate is shorter than
                            // parentDir, since a shorter path cannot equal it. For "C:\a\b\x.xsl"
                            // and "C:\a\c\y.xsl", "C:\a\b" fails against "C:\a\c", parentDir rises
                            // to "C:\a", and that then matches.
                            for (string potentialParentDir = newParent; Directory.GetParent(potentialParentDir) != null && parentDir.Length <= potentialParentDir.Length; potentialParentDir = Directory.GetParent(potentialParentDir).ToString())
                            {
                                if (parentDir.Equals(potentialParentDir))
                                {
                                    exitLoop = true;
                                    break;
                                }
                            }

                            if (exitLoop)
                            {
                                break;
                            }
                            else
                            {
                                parentDir = Directory.GetParent(parentDir).ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                // An empty selection is treated as an error, not as an empty result.
                throw new Exception("No files were selected.");
            }

            return parentDir;
        }

        /// <summary>
        /// Helper method to add to the global oldCheckedNodesList, which will be used on every tree show.
        /// </summary>
        /// <param name="node">The node to add to the list.</param>
        public static void addToCheckedList(TreeNode node)
        {
            // Key presence alone makes the node load as checked on the next rebuild. The value
            // only decides export, so directories are stored as false and stay out of newList.
            if (!oldCheckedNodesList.ContainsKey(node.Text))
            {
                // File.GetAttributes throws if the path no longer exists.
                if ((File.GetAttributes(node.Text) & FileAttributes.Directory) == FileAttributes.Directory)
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
        /// Helper method to remove node from the global oldCheckedNodesList, will be used on every tree show.
        /// </summary>
        /// <param name="node">The node to be removed from the list.</param>
        public static void removeFromCheckedList(TreeNode node)
        {
            // Removing the key makes the node load unchecked on the next rebuild.
            if (oldCheckedNodesList.ContainsKey(node.Text))
            {
                if ((File.GetAttributes(node.Text) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    oldCheckedNodesList.Remove(node.Text);
                }
                else
                {
                    oldCheckedNodesList.Remove(node.Text);
                }
            }
        }

        /// <summary>
        /// Handles the ColorNodes event which is triggered by the custom TreeView event: TriStateTreeView.DrawNode. This function
        /// fills the background of the drawn nodes with green for overchecked states, yellow for underchecked states, and
        /// uses the default drawing otherwise.
        /// </summary>
        /// <param name="sender">The object who fired the event.</param>
        /// <param name="e">The data of the event.</param>
        private void ColorNodesEvent(object sender, DrawTreeNodeEventArgs e)
        {
            switch (e.Node.StateImageIndex)
            {
                // overchecked
                case 1:
                    e.Graphics.FillRectangle(Brushes.LightGreen, e.Bounds);
                    break;

                // underchecked
                case 2:
                    e.Graphics.FillRectangle(Brushes.LightYellow, e.Bounds);
                    break;

                // default
                default:
                    e.DrawDefault = true;
                    break;
            }

            Font nodeFont = e.Node.NodeFont;

            // The cast assumes the sender is the TriStateTreeView. A null NodeFont means the node
            // inherits the tree's font.
            if (nodeFont == null)
            {
                nodeFont = ((TriStateTreeView)sender).Font;
            }

            e.Graphics.DrawRectangle(SystemPens.Control, e.Bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Node.Bounds, e.Node.ForeColor);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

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
            this.btnUpOneDirectory.Location = new System.Drawing.Point(12, 380);
            this.btnUpOneDirectory.Name = "btnUpOneDirectory";
            this.btnUpOneDirectory.Size = new System.Drawing.Size(124, 23);
            this.btnUpOneDirectory.TabIndex = 1;
            this.btnUpOneDirectory.Text = "&Up one directory";
            this.btnUpOneDirectory.UseVisualStyleBackColor = true;
            this.btnUpOneDirectory.Click += new EventHandler(this.goUpOneDirectory);

            // 
            // btnCloseTree
            // 
            this.btnCloseTree.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCloseTree.Location = new System.Drawing.Point(248, 380);
            this.btnCloseTree.Name = "btnCloseTree";
            this.btnCloseTree.Size = new System.Drawing.Size(80, 23);
            this.btnCloseTree.TabIndex = 2;
            this.btnCloseTree.Text = "&OK";
            this.btnCloseTree.UseVisualStyleBackColor = true;
            this.btnCloseTree.Click += new EventHandler(this.exitTreeViewSaveFiles);

            // 
            // tritvDirsAndFilesXSLT
            // 
            this.tritvDirsAndFilesXSLT.CheckBoxes = true;
            this.tritvDirsAndFilesXSLT.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.tritvDirsAndFilesXSLT.Location = new System.Drawing.Point(12, 12);
            this.tritvDirsAndFilesXSLT.Name = "tritvDirsAndFilesXSLT";
            this.tritvDirsAndFilesXSLT.Size = new System.Drawing.Size(408, 360);
            this.tritvDirsAndFilesXSLT.TabIndex = 0;
            this.tritvDirsAndFilesXSLT.TabStop = false;
            this.tritvDirsAndFilesXSLT.DrawNode += new DrawTreeNodeEventHandler(this.ColorNodesEvent);

            // 
            // btnCancelTree
            // 
            this.btnCancelTree.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelTree.Location = new System.Drawing.Point(340, 380);
            this.btnCancelTree.Name = "btnCancelTree";
            this.btnCancelTree.Size = new System.Drawing.Size(80, 23);
            this.btnCancelTree.TabIndex = 3;
            this.btnCancelTree.Text = "&Cancel";
            this.btnCancelTree.UseVisualStyleBackColor = true;
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 412);
            this.Controls.Add(this.btnCancelTree);
            this.Controls.Add(this.btnCloseTree);
            this.Controls.Add(this.btnUpOneDirectory);
            this.Controls.Add(this.tritvDirsAndFilesXSLT);

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "XsltTreeViewChooser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Choose files for XSLT transformation";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Datasource for loading list of files from old setup values.
        /// </summary>
        public static List<string> list;

        /// <summary>
        /// Holds the Dictionary of the checked nodes. <p/>
        /// </summary>
        public static Dictionary<string, bool> oldCheckedNodesList;

        /// <summary>
        /// The tree view control displaying the directories and files.
        /// </summary>
        private TriStateTreeView tritvDirsAndFilesXSLT;

        /// <summary>
        /// The up one directory button.
        /// </summary>
        private System.Windows.Forms.Button btnUpOneDirectory;

        /// <summary>
        /// The close tree.
        /// </summary>
        private System.Windows.Forms.Button btnCloseTree;

        /// <summary>
        /// The cancel tree.
        /// </summary>
        private System.Windows.Forms.Button btnCancelTree;
    }
}
