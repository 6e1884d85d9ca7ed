using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// (In no part: written from its caller, MultiAlignDocFilterSettingsControl's "change filter" link.)
	/// Lets the user pick one of the installed filters by its localized name; SelectedConverter is the pick after OK.
	/// </summary>
	public class SelectConverterForm : Form
	{
		private readonly ListBox lbConverters = new ListBox();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();

		public SelectConverterForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("SelectConverterForm.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(320, 300);

			lbConverters.SetBounds(8, 8, 304, 248);
			var converters = new List<LocalizedConverter>();
			foreach (IDocumentConverter converter in DocumentConverterFactory.GetAllConverters())
			{
				converters.Add(new LocalizedConverter(converter));
			}
			lbConverters.Items.AddRange(LocalizedConverter.SortForUiBasedOnName(converters));
			lbConverters.SelectedIndexChanged += (s, e) => btnOK.Enabled = lbConverters.SelectedItem != null;
			lbConverters.DoubleClick += (s, e) => { if (lbConverters.SelectedItem != null) { DialogResult = DialogResult.OK; } };

			btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Enabled = false;
			btnOK.SetBounds(156, 266, 75, 23);
			btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(237, 266, 75, 23);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { lbConverters, btnOK, btnCancel });
		}

		/// <summary>The filter picked (null before a pick).</summary>
		public IDocumentConverter SelectedConverter
		{
			get { return (lbConverters.SelectedItem as LocalizedConverter)?.Converter; }
		}
	}
}
