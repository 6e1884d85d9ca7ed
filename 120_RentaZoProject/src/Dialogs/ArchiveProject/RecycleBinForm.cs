using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.Dialogs.ArchiveProject
{
	/// <summary>
	/// In no part: written from its caller (the older project list, ManageProjectsControl, whose View recycle bin
	/// command opens it for the selected location). Lists the projects moved to the recycle bin (this computer's
	/// archive, or a server's closed projects) and restores or deletes the selected ones through the built
	/// ArchiveProjectController.
	/// </summary>
	internal class RecycleBinForm : Form
	{
		private readonly string serverUrl;
		private readonly ListView lvProjects;
		private readonly Button btnRestore;
		private readonly Button btnDelete;
		private readonly Button btnClose;

		public RecycleBinForm(string serverUrl)
		{
			this.serverUrl = serverUrl;

			Text = RentaZoResourceManager.Instance.GetString("RecycleBinForm.Caption");
			lvProjects = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false, Location = new System.Drawing.Point(8, 8), Size = new System.Drawing.Size(520, 260), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
			lvProjects.Columns.Add(RentaZoResourceManager.Instance.GetString("RecycleBinForm.Name"), 220);
			lvProjects.Columns.Add(RentaZoResourceManager.Instance.GetString("RecycleBinForm.Created"), 140);
			lvProjects.Columns.Add(RentaZoResourceManager.Instance.GetString("RecycleBinForm.Archived"), 140);
			btnRestore = new Button { Text = RentaZoResourceManager.Instance.GetString("RecycleBinForm.Restore"), Location = new System.Drawing.Point(8, 276), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
			btnRestore.Click += (s, e) => apply(ArchiveProjectController.Restore);
			btnDelete = new Button { Text = RentaZoResourceManager.Instance.GetString("RecycleBinForm.Delete"), Location = new System.Drawing.Point(89, 276), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
			btnDelete.Click += (s, e) => apply(ArchiveProjectController.Delete);
			btnClose = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Close"), Location = new System.Drawing.Point(453, 276), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lvProjects, btnRestore, btnDelete, btnClose });
			ClientSize = new System.Drawing.Size(536, 307);
			CancelButton = btnClose;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!DesignHelper.IsDesigning())
				fillList();
		}

		private List<ArchivedProjectItem> loadItems()
		{
			if (Defines.IsMyComputerUrl(serverUrl))
				return ArchiveProjectController.Instance.ArchivedProjects.ToList();

			// A server's recycle bin holds its closed projects.
			var items = new List<ArchivedProjectItem>();
			foreach (ServerProjectInfo info in RemotingObjectFactory.GetServerProjectManager(serverUrl).ListServerProjectForManagement(true))
			{
				if (info.TimeClosed == DateTime.MinValue)
					continue;
				var block = new ProjectAdminInfoBlock(info, serverUrl);
				items.Add(new ArchivedProjectItem
				{
					AbsolutePath = serverUrl,
					Archived = info.TimeClosed,
					Created = info.CreationTime,
					Name = info.Name,
					SizeSegments = block.TotalNumberOfSegments,
					ProjectInfo = block
				});
			}
			return items;
		}

		private void fillList()
		{
			lvProjects.Items.Clear();
			foreach (ArchivedProjectItem item in loadItems())
			{
				var row = new ListViewItem(new[] { item.Name, item.Created.ToString(), item.Archived.ToString() });
				row.Tag = item;
				lvProjects.Items.Add(row);
			}
		}

		private void apply(Func<List<ArchivedProjectItem>, string, Form, List<ArchivedProjectItem>> action)
		{
			List<ArchivedProjectItem> selected = lvProjects.SelectedItems.Cast<ListViewItem>().Select(i => (ArchivedProjectItem)i.Tag).ToList();
			if (selected.Count == 0)
				return;
			action(selected, serverUrl, this);
			fillList();
		}
	}
}
