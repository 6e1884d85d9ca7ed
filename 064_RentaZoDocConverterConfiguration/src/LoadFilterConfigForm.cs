using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterConfiguration.ResFx;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.Framework;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Picks a stored filter configuration to load (in no part; written from ConverterConfigForm's Load button): lists
	/// the filter configurations of the selected server (with the local ones), the one given in SelectableResourceRef
	/// selected, and hands the chosen one back in SelectedFilterConfig when the dialog closes with OK.
	/// </summary>
	public class LoadFilterConfigForm : Form
	{
		private readonly ListBox configList = new ListBox();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();
		private readonly SortableBindingList<ResourceInfoGui> resourceList = new SortableBindingList<ResourceInfoGui>();
		private ResourceListController resourceListController;

		public LoadFilterConfigForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("ConverterConfigForm.LoadButton");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(360, 300);

			configList.SetBounds(8, 8, 344, 250);
			configList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			configList.SelectedIndexChanged += (s, e) => btnOK.Enabled = configList.SelectedItem != null;
			configList.DoubleClick += (s, e) => { if (configList.SelectedItem != null) { DialogResult = DialogResult.OK; } };

			btnOK.Text = "&OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Enabled = false;
			btnOK.SetBounds(196, 266, 75, 23);
			btnCancel.Text = "&Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(277, 266, 75, 23);

			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.Add(configList);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
		}

		/// <summary>
		/// The configuration to select when the list is shown (null: none).
		/// </summary>
		public SimpleResourceRef SelectableResourceRef { get; set; }

		/// <summary>
		/// The configuration chosen, once the dialog is closed with OK.
		/// </summary>
		public FilterConfigResourceInfo SelectedFilterConfig { get; private set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			resourceListController = new ResourceListController("FilterConfigs", null, this, resourceList, true);
			resourceListController.ListOnlyPublishedForRemote = true;
			resourceListController.InfoListChanged += resourceListController_InfoListChanged;
			resourceListController.Execute(GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow);
		}

		private void resourceListController_InfoListChanged(object sender, EventArgs e)
		{
			configList.BeginUpdate();
			configList.Items.Clear();
			foreach (ResourceInfoGui info in resourceList)
			{
				var item = new ResourceInfoGuiInListbox(info.ResourceInfo);
				configList.Items.Add(item);
				if (SelectableResourceRef != null && info.ResourceInfo.Url == SelectableResourceRef.Url && info.ResourceInfo.Guid == SelectableResourceRef.Guid)
					configList.SelectedItem = item;
			}
			configList.EndUpdate();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
				SelectedFilterConfig = (FilterConfigResourceInfo)((ResourceInfoGuiInListbox)configList.SelectedItem).ResourceInfo;
			if (resourceListController != null)
				resourceListController.CancelAndWaitExit();
			base.OnClosing(e);
		}
	}
}
