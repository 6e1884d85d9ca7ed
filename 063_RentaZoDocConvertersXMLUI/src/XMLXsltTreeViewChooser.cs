/*
 * A Windows Forms dialog shows a tri-state tree of folders and files, starting at the folder of a
 * given file, and returns the file paths the user has ticked. The static dictionary
 * oldCheckedNodesList records every checked path, with files mapped to true and folders to false,
 * and setNodeState adds to it whenever a node is shown as checked. On OK, getSelectedFileNames
 * expands each checked folder into the files beneath it, and obtainDeepestParentDirectory finds
 * their common parent folder. Going up a level rebuilds the tree from the parent folder and puts
 * the old nodes back under their own folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.XML.UI;

public class XMLXsltTreeViewChooser : Form
{
	/// <summary>
	/// Kept in a field so the same delegate instance can be attached before ExpandAll and detached
	/// after it.
	/// </summary>
	private TreeViewCancelEventHandler checkForCheckedChildren;

	private string dirName = string.Empty;

	/// <summary>
	/// Shown in the combo box in place of the starting folder path.
	/// </summary>
	private string rootString = RentaZoResourceManager.Instance.GetString("XMLConverter.XMLXsltTreeViewChooser.FinalTransformationPathMask");

	/// <summary>
	/// Both statics are replaced by each constructor call, so all instances of the dialog share the
	/// latest selection state.
	/// </summary>
	public static List<string> list;

	/// <summary>
	/// Keys are full paths. AddToCheckedList stores true for files and false for folders, and
	/// getSelectedFileNames relies on that flag.
	/// </summary>
	public static Dictionary<string, bool> oldCheckedNodesList;

	private IContainer components;

	private TriStateTreeView tritvDirsAndFilesXSLT;

	private Button btnUpOneDirectory;

	private Button btnCloseTree;

	private Button btnCancelTree;

	private GroupBox gbContentSelection;

	private Label lbTransPath;

	private ComboBox cbTransPath;

	private GroupBox gpTransformationPath;

	public string[] NewList { get; set; }

	public string parentDir { get; set; }

	/// <summary>
	/// An empty value means the starting folder itself.
	/// </summary>
	public string selectedTransformationPath { get; set; } = "";

	/// <summary>
	/// With a null oldList, only fileName is pre-checked. Otherwise the earlier selection replaces
	/// it, and every entry is recorded as a file. A duplicate entry in oldList makes Dictionary.Add
	/// throw.
	/// </summary>
	public XMLXsltTreeViewChooser(string fileName, string[] oldList)
	{
		InitializeComponent();
		ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		checkForCheckedChildren = CheckForCheckedChildrenHandler;
		list = new List<string>();
		oldCheckedNodesList = new Dictionary<string, bool>();
		if (oldList == null)
		{
			list.Add(fileName);
		}
		else
		{
			list = oldList.ToList();
		}
		dirName = Path.GetDirectoryName(fileName);
		for (int i = 0; i < list.Count; i++)
		{
			oldCheckedNodesList.Add(list[i], value: true);
		}
		GetDirsAndFilesList(tritvDirsAndFilesXSLT.Nodes, dirName);
	}

	/// <summary>
	/// Cancelling the expansion of nodes with no checked descendant makes ExpandAll open only the
	/// branches that lead to checked items.
	/// </summary>
	private void CheckForCheckedChildrenHandler(object sender, TreeViewCancelEventArgs e)
	{
		if (!HasCheckedChildNodes(e.Node))
		{
			e.Cancel = true;
		}
	}

	private bool HasCheckedChildNodes(TreeNode node)
	{
		if (node.Nodes.Count == 0)
		{
			return false;
		}
		foreach (TreeNode node2 in node.Nodes)
		{
			if (node2.Checked)
			{
				return true;
			}
			if (HasCheckedChildNodes(node2))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With the default depth of 1, the tree gets dirName's entries plus the contents of each
	/// subfolder. The depth-0 calls add entries but do not recurse. Folders come before files. Node
	/// keys and texts are full paths. Any I/O error is swallowed, which can leave a partial
	/// listing.
	/// </summary>
	public static void GetDirsAndFilesList(TreeNodeCollection nodeParent, string dirName, int depth = 1)
	{
		try
		{
			string[] directories = Directory.GetDirectories(dirName);
			foreach (string text in directories)
			{
				TreeNode treeNode = getNodeChild(nodeParent, text);
				setNodeState(treeNode);
				if (depth > 0)
				{
					GetDirsAndFilesList(treeNode.Nodes, text, depth - 1);
				}
			}
			string[] files = Directory.GetFiles(dirName);
			foreach (string fileOrDirName in files)
			{
				TreeNode node = getNodeChild(nodeParent, fileOrDirName);
				setNodeState(node);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Reusing an existing node by key keeps repeated listings from adding duplicate nodes.
	/// </summary>
	private static TreeNode getNodeChild(TreeNodeCollection nodeParent, string fileOrDirName)
	{
		if (nodeParent.ContainsKey(fileOrDirName))
		{
			return nodeParent[fileOrDirName];
		}
		return nodeParent.Add(fileOrDirName, fileOrDirName);
	}

	/// <summary>
	/// A node is checked if its path was already checked or if its parent is checked. Checking it
	/// also records the path, so a checked folder cascades down to every child node that is loaded.
	/// </summary>
	private static void setNodeState(TreeNode node)
	{
		if (oldCheckedNodesList.ContainsKey(node.Text) || (node.Parent != null && node.Parent.Checked))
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
	/// The current top-level nodes are copied before the clear. The node for the old folder is then
	/// found, or created by getNodeChild. Its freshly listed children are replaced by the old
	/// nodes, so deeper levels loaded earlier are kept. Nothing happens at a drive root.
	/// </summary>
	private void goUpOneDirectory(object sender, EventArgs e)
	{
		if (Directory.GetParent(dirName) != null)
		{
			tritvDirsAndFilesXSLT.BeginUpdate();
			string index = dirName;
			TreeNode[] array = new TreeNode[tritvDirsAndFilesXSLT.Nodes.Count];
			tritvDirsAndFilesXSLT.Nodes.CopyTo(array, 0);
			dirName = Directory.GetParent(dirName).ToString();
			tritvDirsAndFilesXSLT.Nodes.Clear();
			GetDirsAndFilesList(tritvDirsAndFilesXSLT.Nodes, dirName);
			TreeNode oldRoot = getNodeChild(tritvDirsAndFilesXSLT.Nodes, index);
			oldRoot.Nodes.Clear();
			TreeNode[] array2 = array;
			foreach (TreeNode treeNode in array2)
			{
				oldRoot.Nodes.Add(treeNode);
				setNodeState(treeNode);
			}
			tritvDirsAndFilesXSLT.CollapseAll();
			tritvDirsAndFilesXSLT.BeforeExpand += checkForCheckedChildren;
			tritvDirsAndFilesXSLT.ExpandAll();
			tritvDirsAndFilesXSLT.BeforeExpand -= checkForCheckedChildren;
			tritvDirsAndFilesXSLT.EndUpdate();
		}
	}

	private void exitTreeViewSaveFiles(object sender, EventArgs e)
	{
		NewList = getSelectedFileNames();
		// The guard is needed because obtainDeepestParentDirectory throws on an empty array. On an
		// empty selection, parentDir keeps its previous value.
		if (NewList.Length > 0)
		{
			parentDir = obtainDeepestParentDirectory(NewList);
		}
		tritvDirsAndFilesXSLT.Nodes.Clear();
		Close();
	}

	private string[] getSelectedFileNames()
	{
		// The list holds the folders already walked. It is shared across the recursion, so nested
		// checked folders are not expanded twice.
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		foreach (KeyValuePair<string, bool> oldCheckedNodes in oldCheckedNodesList)
		{
			if (oldCheckedNodes.Value)
			{
				list2.Add(oldCheckedNodes.Key);
			}
			else if (!list.Contains(oldCheckedNodes.Key))
			{
				list2.AddRange(getNonListedFileNamesFromSelectedDirectory(oldCheckedNodes.Key, list));
			}
		}
		return list2.ToArray();
	}

	/// <summary>
	/// Adds files under dirName that are not in the dictionary, because listed files were already
	/// added through their true entries.
	/// </summary>
	private List<string> getNonListedFileNamesFromSelectedDirectory(string dirName, List<string> dirList)
	{
		List<string> list = new List<string>();
		dirList.Add(dirName);
		try
		{
			string[] files = Directory.GetFiles(dirName);
			foreach (string text in files)
			{
				if (!oldCheckedNodesList.ContainsKey(text))
				{
					list.Add(text);
				}
			}
			string[] directories = Directory.GetDirectories(dirName);
			foreach (string text2 in directories)
			{
				if (!dirList.Contains(text2))
				{
					list.AddRange(getNonListedFileNamesFromSelectedDirectory(text2, dirList));
				}
			}
		}
		catch
		{
		}
		return list;
	}

	/// <summary>
	/// For C:\a\b\x.xsl and C:\a\c\y.xsl, text starts as C:\a\b. C:\a\c and its ancestors never
	/// equal it, so text moves up to C:\a, which matches an ancestor of C:\a\c. The result is
	/// "C:\a\".
	/// </summary>
	private string obtainDeepestParentDirectory(string[] list)
	{
		string text = string.Empty;
		if (list.Length == 1)
		{
			text = Directory.GetParent(list[0]).ToString();
		}
		else
		{
			if (list.Length == 0)
			{
				throw new Exception("No files were selected.");
			}
			text = Directory.GetParent(list[0]).ToString();
			string[] array = list;
			foreach (string text2 in array)
			{
				bool flag = false;
				string text3 = Directory.GetParent(text2).ToString();
				if (!text.Equals(text3))
				{
					for (; Directory.GetParent(text) != null; text = Directory.GetParent(text).ToString())
					{
						string text4 = text3;
						while (Directory.GetParent(text4) != null && text.Length <= text4.Length)
						{
							if (text.Equals(text4))
							{
								flag = true;
								break;
							}
							text4 = Directory.GetParent(text4).ToString();
						}
						if (flag)
						{
							break;
						}
					}
				}
			}
		}
		if (text[text.Length - 1] != Path.DirectorySeparatorChar)
		{
			text += Path.DirectorySeparatorChar;
		}
		return text;
	}

	/// <summary>
	/// Folders are stored as false so that getSelectedFileNames expands them into their files
	/// instead of returning the folder path.
	/// </summary>
	public static void AddToCheckedList(TreeNode node)
	{
		if (!oldCheckedNodesList.ContainsKey(node.Text))
		{
			if ((File.GetAttributes(node.Text) & FileAttributes.Directory) == FileAttributes.Directory)
			{
				oldCheckedNodesList.Add(node.Text, value: false);
			}
			else
			{
				oldCheckedNodesList.Add(node.Text, value: true);
			}
		}
	}

	public static void RemoveFromCheckedList(TreeNode node)
	{
		if (oldCheckedNodesList.ContainsKey(node.Text))
		{
			oldCheckedNodesList.Remove(node.Text);
		}
	}

	/// <summary>
	/// State 1 is filled green and state 2 yellow. Any other state uses default drawing. The
	/// outline and the text are drawn in every case.
	/// </summary>
	private void ColorNodesEvent(object sender, DrawTreeNodeEventArgs e)
	{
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
		Font font = e.Node.NodeFont;
		if (font == null)
		{
			font = ((TriStateTreeView)sender).Font;
		}
		e.Graphics.DrawRectangle(SystemPens.Control, e.Bounds);
		TextRenderer.DrawText(e.Graphics, e.Node.Text, font, e.Node.Bounds, e.Node.ForeColor);
	}

	private void cbTransPath_SelectedIndexChanged(object sender, EventArgs e)
	{
		// The root mask and any separator after it are removed. For example, rootString + "\sub\x"
		// becomes "sub\x". The root itself maps to "", and a folder outside the root keeps its path.
		string text = cbTransPath.Text;
		selectedTransformationPath = ((text == rootString) ? "" : (text.StartsWith(rootString, StringComparison.Ordinal) ? text.Substring(rootString.Length).TrimStart(Path.DirectorySeparatorChar) : text));
	}

	private void cbTransPath_Click(object sender, EventArgs e)
	{
		updatePossibleTransformableLocationsList();
	}

	/// <summary>
	/// Rebuilt on each click from the parents of all checked paths. String.Replace swaps every
	/// occurrence of dirName for the mask, while paths outside dirName stay whole. Duplicates are
	/// skipped.
	/// </summary>
	private void updatePossibleTransformableLocationsList()
	{
		cbTransPath.Items.Clear();
		foreach (KeyValuePair<string, bool> oldCheckedNodes in oldCheckedNodesList)
		{
			string text = Directory.GetParent(oldCheckedNodes.Key).FullName.Replace(dirName, rootString);
			if (!cbTransPath.Items.Contains(text))
			{
				cbTransPath.Items.Add(text);
			}
		}
		cbTransPath.Refresh();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The OK button both sets DialogResult.OK and runs exitTreeViewSaveFiles. Cancel only closes
	/// the dialog, so NewList is not set.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.btnUpOneDirectory = new System.Windows.Forms.Button();
		this.btnCloseTree = new System.Windows.Forms.Button();
		this.btnCancelTree = new System.Windows.Forms.Button();
		this.gbContentSelection = new System.Windows.Forms.GroupBox();
		this.tritvDirsAndFilesXSLT = new RentaZo.DocConverters.XML.UI.TriStateTreeView();
		this.lbTransPath = new System.Windows.Forms.Label();
		this.cbTransPath = new System.Windows.Forms.ComboBox();
		this.gpTransformationPath = new System.Windows.Forms.GroupBox();
		this.gbContentSelection.SuspendLayout();
		this.gpTransformationPath.SuspendLayout();
		base.SuspendLayout();
		this.btnUpOneDirectory.Location = new System.Drawing.Point(8, 22);
		this.btnUpOneDirectory.Margin = new System.Windows.Forms.Padding(4);
		this.btnUpOneDirectory.Name = "btnUpOneDirectory";
		this.btnUpOneDirectory.Size = new System.Drawing.Size(165, 28);
		this.btnUpOneDirectory.TabIndex = 1;
		this.btnUpOneDirectory.Text = "&Go one level up";
		this.btnUpOneDirectory.UseVisualStyleBackColor = true;
		this.btnUpOneDirectory.Click += new System.EventHandler(goUpOneDirectory);
		this.btnCloseTree.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnCloseTree.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnCloseTree.Location = new System.Drawing.Point(331, 468);
		this.btnCloseTree.Margin = new System.Windows.Forms.Padding(4);
		this.btnCloseTree.Name = "btnCloseTree";
		this.btnCloseTree.Size = new System.Drawing.Size(107, 28);
		this.btnCloseTree.TabIndex = 2;
		this.btnCloseTree.Text = "&OK";
		this.btnCloseTree.UseVisualStyleBackColor = true;
		this.btnCloseTree.Click += new System.EventHandler(exitTreeViewSaveFiles);
		this.btnCancelTree.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnCancelTree.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancelTree.Location = new System.Drawing.Point(453, 468);
		this.btnCancelTree.Margin = new System.Windows.Forms.Padding(4);
		this.btnCancelTree.Name = "btnCancelTree";
		this.btnCancelTree.Size = new System.Drawing.Size(107, 28);
		this.btnCancelTree.TabIndex = 3;
		this.btnCancelTree.Text = "&Cancel";
		this.btnCancelTree.UseVisualStyleBackColor = true;
		this.gbContentSelection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.gbContentSelection.Controls.Add(this.btnUpOneDirectory);
		this.gbContentSelection.Controls.Add(this.tritvDirsAndFilesXSLT);
		this.gbContentSelection.Location = new System.Drawing.Point(12, 13);
		this.gbContentSelection.Name = "gbContentSelection";
		this.gbContentSelection.Size = new System.Drawing.Size(555, 376);
		this.gbContentSelection.TabIndex = 4;
		this.gbContentSelection.TabStop = false;
		this.gbContentSelection.Text = "Select content";
		this.tritvDirsAndFilesXSLT.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.tritvDirsAndFilesXSLT.CheckBoxes = true;
		this.tritvDirsAndFilesXSLT.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
		this.tritvDirsAndFilesXSLT.Location = new System.Drawing.Point(8, 58);
		this.tritvDirsAndFilesXSLT.Margin = new System.Windows.Forms.Padding(4);
		this.tritvDirsAndFilesXSLT.Name = "tritvDirsAndFilesXSLT";
		this.tritvDirsAndFilesXSLT.Size = new System.Drawing.Size(540, 311);
		this.tritvDirsAndFilesXSLT.TabIndex = 0;
		this.tritvDirsAndFilesXSLT.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(ColorNodesEvent);
		this.lbTransPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.lbTransPath.AutoSize = true;
		this.lbTransPath.Location = new System.Drawing.Point(6, 30);
		this.lbTransPath.Name = "lbTransPath";
		this.lbTransPath.Size = new System.Drawing.Size(280, 16);
		this.lbTransPath.TabIndex = 5;
		this.lbTransPath.Text = "Choose XSLT file:";
		this.cbTransPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.cbTransPath.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbTransPath.FormattingEnabled = true;
		this.cbTransPath.Location = new System.Drawing.Point(319, 27);
		this.cbTransPath.Name = "cbTransPath";
		this.cbTransPath.Size = new System.Drawing.Size(229, 24);
		this.cbTransPath.TabIndex = 6;
		this.cbTransPath.SelectedIndexChanged += new System.EventHandler(cbTransPath_SelectedIndexChanged);
		this.cbTransPath.Click += new System.EventHandler(cbTransPath_Click);
		this.gpTransformationPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.gpTransformationPath.Controls.Add(this.cbTransPath);
		this.gpTransformationPath.Controls.Add(this.lbTransPath);
		this.gpTransformationPath.Location = new System.Drawing.Point(12, 395);
		this.gpTransformationPath.Name = "gpTransformationPath";
		this.gpTransformationPath.Size = new System.Drawing.Size(555, 66);
		this.gpTransformationPath.TabIndex = 7;
		this.gpTransformationPath.TabStop = false;
		this.gpTransformationPath.Text = "Create preview with XSLT";
		base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(579, 507);
		base.Controls.Add(this.btnCancelTree);
		base.Controls.Add(this.btnCloseTree);
		base.Controls.Add(this.gbContentSelection);
		base.Controls.Add(this.gpTransformationPath);
		base.Margin = new System.Windows.Forms.Padding(4);
		base.MinimumSize = new System.Drawing.Size(594, 544);
		base.Name = "XMLXsltTreeViewChooser";
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Choose files for XSLT transformation";
		this.gbContentSelection.ResumeLayout(false);
		this.gpTransformationPath.ResumeLayout(false);
		this.gpTransformationPath.PerformLayout();
		base.ResumeLayout(false);
	}
}
