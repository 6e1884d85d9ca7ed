using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The property dialog of a resource, typed by its resource info (the non-generic ResourcePropertyFormBase is the
	/// older form of it): a header with the resource icon, name and location, OK/Cancel/Help buttons. The form edits a
	/// clone of the info; OK validates it and hands it to the commit handler, restoring the Guid if the commit fails.
	/// Written from its callers (LightResourcePropertyFormBase, BasicResourcePropertyForm, the Muse forms), after the
	/// older form.
	/// </summary>
	public class ResourcePropertyFormBase<TResourceInfo> : Form, IResourcePropertyForm<TResourceInfo>
		where TResourceInfo : class, IResourceInfo
	{
		private readonly CommitPropertyChangesDelegate<TResourceInfo> handleCommit;
		protected readonly ResourceLocationControl resourceLocationControl = new ResourceLocationControl();
		private readonly PictureBox pbResourceIcon = new PictureBox { Location = new Point(8, 8), Size = new Size(30, 30), BackColor = Color.White };
		private readonly Label lblResourceTypeName = new Label { Location = new Point(48, 2), Size = new Size(448, 20), TextAlign = ContentAlignment.BottomLeft };

		protected Panel pnlButtons;
		protected Panel pnlTop;
		protected Button BCancel;
		protected Button btnHelp;
		protected Button bOK;

		public ResourcePropertyFormBase()
		{
			InitializeComponent();
		}

		public ResourcePropertyFormBase(string resourceTypeName, TResourceInfo resInfo, CommitPropertyChangesDelegate<TResourceInfo> handleCommit,
			ShowModeEnum showMode, string url, bool disableResourceLocationChange)
		{
			InitializeComponent();
			ResourceTypeName = resourceTypeName;
			ResourceInfo = (TResourceInfo)resInfo.Clone();
			this.handleCommit = handleCommit;
			ShowMode = showMode;
			resourceLocationControl.ServerUrl = url;
			resourceLocationControl.UserCanChangeSelection = !disableResourceLocationChange
				&& (showMode == ShowModeEnum.New || showMode == ShowModeEnum.Clone || showMode == ShowModeEnum.Import);
		}

		private void InitializeComponent()
		{
			BCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(282, 8), Size = new Size(112, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, TabIndex = 1 };
			btnHelp = new Button { Text = "&Help", Location = new Point(398, 8), Size = new Size(112, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, TabIndex = 2 };
			bOK = new Button { Text = "&OK", Enabled = false, Location = new Point(166, 8), Size = new Size(112, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, TabIndex = 0 };
			pnlButtons = new Panel { Location = new Point(0, 122), Size = new Size(516, 36), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, TabIndex = 1 };
			pnlTop = new Panel { Location = new Point(8, 8), Size = new Size(500, 52), BackColor = Color.White, BorderStyle = BorderStyle.Fixed3D, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, TabIndex = 0 };
			lblResourceTypeName.Font = new Font(Font, FontStyle.Bold);
			resourceLocationControl.Location = new Point(48, 24);
			resourceLocationControl.Size = new Size(448, 20);
			btnHelp.Click += (s, e) => ShowHelp();
			bOK.Click += bOK_Click;
			pnlButtons.Controls.AddRange(new Control[] { BCancel, btnHelp, bOK });
			pnlTop.Controls.AddRange(new Control[] { lblResourceTypeName, resourceLocationControl, pbResourceIcon });
			Controls.Add(pnlTop);
			Controls.Add(pnlButtons);
			AcceptButton = bOK;
			CancelButton = BCancel;
			ClientSize = new Size(516, 158);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
		}

		public ShowModeEnum ShowMode { get; private set; }

		protected bool IsChanged { get; private set; }

		protected string ResourceTypeName { get; private set; }

		public string ServerUrl => resourceLocationControl.ServerUrl;

		public TResourceInfo ResourceInfo { get; protected set; }

		protected Image ResourceIcon
		{
			set { pbResourceIcon.Image = value; }
		}

		protected string ResourceName
		{
			set { lblResourceTypeName.Text = value; }
		}

		/// <summary>
		/// Fills the controls from the data, then shows the dialog; true only when it closes with OK.
		/// </summary>
		public new bool ShowDialog()
		{
			InitControlsFromData();
			return base.ShowDialog() == DialogResult.OK;
		}

		/// <summary>
		/// Fits the resource icon into its box (BasicResourcePropertyForm calls it after its language rows changed the layout).
		/// </summary>
		protected void ResizeIcon()
		{
			pbResourceIcon.SizeMode = PictureBoxSizeMode.Zoom;
		}

		protected virtual void InitControlsFromData()
		{
		}

		protected virtual void UpdateDataFromControls()
		{
		}

		protected virtual bool ValidateContentOnChange()
		{
			return true;
		}

		protected virtual bool ValidateContentOnOk()
		{
			return ResourceInfo.IsValid();
		}

		/// <summary>
		/// Puts the Guid the info had before a failed commit back (the commit may have changed it).
		/// </summary>
		protected virtual void RestoreResourceInfoGuid(Guid originalGuid)
		{
		}

		protected virtual void ShowHelp()
		{
			HelpHelper.ShowHelp("Light_resource_properties_dialogs.html");
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			if (!ValidateContentOnChange())
				throw new Exception("The OK button is supposed to be disabled when ValidateContentOnChange() returns false.");
			UpdateDataFromControls();
			if (!ValidateContentOnOk())
				return;
			if (handleCommit != null)
			{
				Guid originalGuid = ResourceInfo.Guid;
				try
				{
					if (!handleCommit(this))
						return;
				}
				catch
				{
					RestoreResourceInfoGuid(originalGuid);
					throw;
				}
			}
			DialogResult = DialogResult.OK;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyData == Keys.F1)
				ShowHelp();
		}

		protected void ContentChanged()
		{
			bOK.Enabled = ValidateContentOnChange();
		}

		protected void SetChanged()
		{
			IsChanged = true;
			ContentChanged();
		}
	}
}
