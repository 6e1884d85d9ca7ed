using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Project.LogicAndData.HandoffDelivery;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (HandoffWizardForm), no part holds it.
	/// Options page of the handoff wizard: the packages' base name and the HandoffConfiguration switches.
	/// The packages go to the folder given to Initialize.
	/// </summary>
	public class HoOptionsControl : UserControl
	{
		/// <summary>
		/// Raised whenever a setting on the page changes, so the wizard can re-check ConfigurationOK.
		/// </summary>
		public event EventHandler OptionsChanged;

		#region form object declaration
		private Label lblFolder;
		private TextBox tbFolder;
		private Label lblBaseName;
		private TextBox tbBaseName;
		private CheckBox cbAllowJoinSplit;
		private CheckBox cbIncludeLocalTMTBs;
		private CheckBox cbIncludeLocalCorpora;
		private CheckBox cbIncludePreviews;
		private CheckBox cbIncludeSkeletons;
		private CheckBox cbAllowSourceEditing;
		private CheckBox cbSegmentLocking;
		#endregion

		public HoOptionsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the folder the packages are written to.
		/// </summary>
		public void Initialize(string packagesDirectory)
		{
			this.tbFolder.Text = packagesDirectory;
		}

		/// <summary>
		/// Sets the proposed base name of the packages (without extension).
		/// </summary>
		public void SetBasePackageName(string baseName)
		{
			this.tbBaseName.Text = baseName;
		}

		/// <summary>
		/// True when the base name is given and can be a file name.
		/// </summary>
		public bool ConfigurationOK
		{
			get
			{
				string name = this.tbBaseName.Text.Trim();
				return name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
			}
		}

		/// <summary>
		/// The configuration chosen on the page.
		/// </summary>
		public HandoffConfiguration GeneralHandoffConfiguration
		{
			get
			{
				HandoffConfiguration config = new HandoffConfiguration();
				config.PackagesBaseName = this.tbBaseName.Text.Trim();
				config.AllowJoinSplitIfPossible = this.cbAllowJoinSplit.Checked;
				config.IncludeLocalTMTBs = this.cbIncludeLocalTMTBs.Checked;
				config.IncludeLocalCorpora = this.cbIncludeLocalCorpora.Checked;
				config.IncludePreviews = this.cbIncludePreviews.Checked;
				config.IncludeSkeletons = this.cbIncludeSkeletons.Checked;
				config.AllowSourceEditing = this.cbAllowSourceEditing.Checked;
				config.SegmentLockingAllowed = this.cbSegmentLocking.Checked;
				return config;
			}
		}

		private void option_Changed(object sender, EventArgs e)
		{
			if (OptionsChanged != null)
				OptionsChanged(this, EventArgs.Empty);
		}

		private CheckBox newCheckBox(string name, string text, int top, int tabIndex)
		{
			CheckBox cb = new CheckBox();
			cb.AutoSize = true;
			cb.Location = new System.Drawing.Point(12, top);
			cb.Name = name;
			cb.Text = text;
			cb.TabIndex = tabIndex;
			cb.CheckedChanged += new EventHandler(this.option_Changed);
			this.Controls.Add(cb);
			return cb;
		}

		private void InitializeComponent()
		{
			this.lblFolder = new Label();
			this.tbFolder = new TextBox();
			this.lblBaseName = new Label();
			this.tbBaseName = new TextBox();
			this.SuspendLayout();
			// 
			// lblFolder
			// 
			this.lblFolder.AutoSize = true;
			this.lblFolder.Location = new System.Drawing.Point(12, 15);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Text = "Packages folder:";
			// 
			// tbFolder
			// 
			this.tbFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbFolder.Location = new System.Drawing.Point(140, 12);
			this.tbFolder.Name = "tbFolder";
			this.tbFolder.ReadOnly = true;
			this.tbFolder.Size = new System.Drawing.Size(460, 21);
			this.tbFolder.TabIndex = 1;
			// 
			// lblBaseName
			// 
			this.lblBaseName.AutoSize = true;
			this.lblBaseName.Location = new System.Drawing.Point(12, 45);
			this.lblBaseName.Name = "lblBaseName";
			this.lblBaseName.Text = "Package &name:";
			// 
			// tbBaseName
			// 
			this.tbBaseName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbBaseName.Location = new System.Drawing.Point(140, 42);
			this.tbBaseName.Name = "tbBaseName";
			this.tbBaseName.Size = new System.Drawing.Size(460, 21);
			this.tbBaseName.TabIndex = 3;
			this.tbBaseName.TextChanged += new EventHandler(this.option_Changed);
			this.Controls.Add(this.lblFolder);
			this.Controls.Add(this.tbFolder);
			this.Controls.Add(this.lblBaseName);
			this.Controls.Add(this.tbBaseName);
			// 
			// option check boxes
			// 
			this.cbAllowJoinSplit = newCheckBox("cbAllowJoinSplit", "Allow &joining and splitting segments", 80, 4);
			this.cbAllowSourceEditing = newCheckBox("cbAllowSourceEditing", "Allow &editing the source", 104, 5);
			this.cbSegmentLocking = newCheckBox("cbSegmentLocking", "Allow &locking segments", 128, 6);
			this.cbIncludeLocalTMTBs = newCheckBox("cbIncludeLocalTMTBs", "Include local &TMs and termbases", 152, 7);
			this.cbIncludeLocalCorpora = newCheckBox("cbIncludeLocalCorpora", "Include local &corpora", 176, 8);
			this.cbIncludePreviews = newCheckBox("cbIncludePreviews", "Include &previews", 200, 9);
			this.cbIncludeSkeletons = newCheckBox("cbIncludeSkeletons", "Include &skeletons", 224, 10);
			// 
			// HoOptionsControl
			// 
			this.Name = "HoOptionsControl";
			this.Size = new System.Drawing.Size(620, 300);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
