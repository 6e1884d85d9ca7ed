namespace RentaZo.Translation
{
	using System;
	using System.Windows.Forms;
	using RentaZo.Common;
	using RentaZo.CoreStructures.Versioning;

	/// <summary>
	/// Lists the minor versions of the document's current major version; the one chosen is the base of the
	/// custom version tracking.
	/// </summary>
	public class MinorVersionsForm : Form
	{
		private readonly ListBox lbVersions;
		private TranslationDocument document;

		public MinorVersionsForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("MinorVersionsForm.Text");
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = ShowInTaskbar = false;
			ClientSize = new System.Drawing.Size(520, 320);
			lbVersions = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(lbVersions);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			lbVersions.DoubleClick += (s, e) => { if (lbVersions.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
		}

		public TranslationDocument Document
		{
			get { return document; }
			set
			{
				document = value;
				lbVersions.Items.Clear();
				MajorVersionInfo version = document?.Accessor.DocVersion;
				if (version == null)
					return;
				// Newest first.
				for (int i = version.CurrentMinorVersion; i >= 0; i--)
				{
					MinorVersionInfo mvi = version.GetMinorVersionInfo(i);
					lbVersions.Items.Add(string.Format("{0}.{1}  {2}  {3}  {4}  {5}", version.MajorVersion, i, mvi.CreationTime, mvi.CreatorUser, mvi.CreateReason, mvi.Comment));
				}
				if (lbVersions.Items.Count > 0)
					lbVersions.SelectedIndex = 0;
			}
		}

		public int MajorVersion => document?.Accessor.DocVersion?.MajorVersion ?? 0;

		/// <summary>The chosen minor version, -1 if none.</summary>
		public int SelectedMinorVersion
		{
			get
			{
				MajorVersionInfo version = document?.Accessor.DocVersion;
				if (version == null || lbVersions.SelectedIndex < 0)
					return -1;
				return version.CurrentMinorVersion - lbVersions.SelectedIndex;
			}
		}
	}
}
