using System;
using System.Windows.Forms;
using RentaZo.CP.Common;
using RentaZo.CP.Common.MgtInterface;
using IPathOperations = RentaZo.CP.Connectors.Interfaces.IPathOperations;

namespace RentaZo.CP.Client.Forms
{
	/// <summary>
	/// Browses a connector's folders through the service, which asks the connector: the empty path
	/// gives the roots, each folder its subfolders (and, with showObjects, its files) when it is
	/// expanded. A child's full path is its parent's path and name joined in the connector's
	/// path syntax. Shared by the folder and the file browser.
	/// Written from its callers (ConnectorInterface); no part holds it.
	/// </summary>
	public class ServerBrowserForm : Form
	{
		private readonly string connectorId;
		private readonly ConnectionParam[] connectionParams;
		private readonly bool showObjects;
		private readonly IPathOperations pathOperations;
		protected readonly TreeView tree = new TreeView { Dock = DockStyle.Fill };
		private const string placeholder = "...";

		protected ServerBrowserForm(string connectorId, ConnectionParam[] connectionParams, bool showObjects)
		{
			this.connectorId = connectorId;
			this.connectionParams = connectionParams;
			this.showObjects = showObjects;
			pathOperations = ConnectorManager.Instance.GetConnector(connectorId).PathOperations;

			ClientSize = new System.Drawing.Size(420, 400);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			var bCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel };
			var bOk = new Button { Text = "&OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(bCancel);
			buttons.Controls.Add(bOk);
			Controls.Add(tree);
			Controls.Add(buttons);
			AcceptButton = bOk;
			CancelButton = bCancel;

			tree.BeforeExpand += (s, e) => fill(e.Node);
			foreach (string root in MgtManager.GetChildContainers(String.Empty, connectorId, connectionParams))
				tree.Nodes.Add(folderNode(root, root));
		}

		private TreeNode folderNode(string name, string fullPath)
		{
			var node = new TreeNode(name) { Tag = fullPath };
			node.Nodes.Add(placeholder);
			return node;
		}

		private void fill(TreeNode node)
		{
			if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
				return;
			using (new LoadingController())
			{
				node.Nodes.Clear();
				string path = (string)node.Tag;
				foreach (string name in MgtManager.GetChildContainers(path, connectorId, connectionParams))
					node.Nodes.Add(folderNode(name, pathOperations.Combine(path, name)));
				if (showObjects)
					foreach (string name in MgtManager.GetChildObjects(path, connectorId, connectionParams))
						node.Nodes.Add(new TreeNode(name) { Tag = pathOperations.Combine(path, name) });
			}
		}

		/// <summary>
		/// Expands the tree down to the given path (the deepest node whose path it starts with) and selects it.
		/// </summary>
		public void SetPath(string fullPath)
		{
			if (String.IsNullOrEmpty(fullPath))
				return;
			TreeNodeCollection nodes = tree.Nodes;
			TreeNode found = null;
			while (nodes != null)
			{
				TreeNode next = null;
				foreach (TreeNode node in nodes)
				{
					string path = node.Tag as string;
					if (path != null && (fullPath == path || fullPath.StartsWith(path + pathOperations.SeparatorChar)))
						next = node;
				}
				if (next == null)
					break;
				found = next;
				if (found.Nodes.Count == 0 || (string)found.Tag == fullPath)
					break;
				found.Expand();
				nodes = found.Nodes;
			}
			if (found != null)
				tree.SelectedNode = found;
		}

		public string getSelectedFullPath()
		{
			return tree.SelectedNode == null ? null : tree.SelectedNode.Tag as string;
		}
	}
}
