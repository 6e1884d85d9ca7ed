/*
 * A dialog for registering memories from a server: the user picks a server, its memories are
 * listed, and the user chooses some to add or to copy offline. Choosing a server replaces tmList
 * with the server's memories, optionally narrowed by language. The same call keeps the full
 * unfiltered list in globalInfos for the offline check. Add and offline copy start disabled and
 * are enabled only after a server returns at least one listed memory. Mode records which button
 * closed the dialog, and Selected or SelectedItems give the caller the chosen memories.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	public class TMRegisterRemoteForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList ilStatuses;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnAdd;

		private System.ComponentModel.IContainer components;
		private TMGlobalInfoList lvRemoteTMList;
        private System.Windows.Forms.Button btnOfflineCopy;
        private TMGlobalInfoCollection globalInfos; // GUID - offline avaible
		
		public enum TMRegisterRemoteFormResMode
		{
			Add,
			MakeOffline
		}

		/// <summary>
		/// Add is the enum's first member, so Mode stays Add unless the offline button is used. A
		/// double-click closes with OK without touching Mode.
		/// </summary>
		public TMRegisterRemoteFormResMode Mode;

		private TMGlobalInfoCollection tmList = new TMGlobalInfoCollection();
		/// <summary>
		/// This flag is only ever narrowed. Once the first listed memory of a server is not at
		/// TMVersions.CurrentVersion, offline copies stay disabled for every later server
		/// selection.
		/// </summary>
		private bool canRegisterOffline = true;
		private RentaZo.Controls.ServerConnectControl serverConnectControl;
		private Button btnHelp;
		/// <summary>
		/// The caller sets these before choosing a server. With the filter on, a memory is kept
		/// only if its source and target major languages both match, and memories without a
		/// LanguagePair are dropped.
		/// </summary>
		public bool hasLanguageFilter;
		public LanguagePair languageFilter;

		public TMRegisterRemoteForm()
		{
			InitializeComponent();
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.btnAdd.Enabled = this.btnOfflineCopy.Enabled = false;
			lvRemoteTMList.SelectedIndexChanged += new EventHandler(lvRemoteTMList_SelectedIndexChanged);
		}

		/// <summary>
		/// The offline button is enabled only if no selected memory has a server entry with
		/// AvailableOffline false. A selected memory with no matching Guid in globalInfos does not
		/// block it. An empty selection leaves the button as it was.
		/// </summary>
		private void lvRemoteTMList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Can be set only after server selection
			if (this.globalInfos == null)
				return;

			TMGlobalInfoCollection selectedInfos = this.lvRemoteTMList.SelectedItems;

			if (selectedInfos.Count == 0)
				return;

			this.btnOfflineCopy.Enabled = false;
			for(int si=0; si < selectedInfos.Count; si++)
			{
				for (int gi = 0; gi < this.globalInfos.Count; gi++)
				{
					if (this.globalInfos[gi].Guid == selectedInfos[si].Guid && this.globalInfos[gi].AvailableOffline == false)
						return;
				}
			}
			this.btnOfflineCopy.Enabled = this.canRegisterOffline;
		}

		public string ServerName
		{
			get
			{
				return this.serverConnectControl.ServerAddress;
			}
		}

		public TMGlobalInfo Selected
		{
			get
			{
				return lvRemoteTMList.SelectedItem;
			}
		}

		public TMGlobalInfoCollection SelectedItems
		{
			get
			{
				return lvRemoteTMList.SelectedItems;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TMRegisterRemoteForm));
            this.ilStatuses = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnOfflineCopy = new System.Windows.Forms.Button();
            this.serverConnectControl = new RentaZo.Controls.ServerConnectControl();
            this.lvRemoteTMList = new RentaZo.TranslationMemory.TMGlobalInfoList();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ilStatuses
            // 
            this.ilStatuses.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilStatuses.ImageStream")));
            this.ilStatuses.TransparentColor = System.Drawing.Color.Transparent;
            this.ilStatuses.Images.SetKeyName(0, "");
            this.ilStatuses.Images.SetKeyName(1, "");
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnCancel.Location = new System.Drawing.Point(298, 278);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnAdd.Location = new System.Drawing.Point(188, 278);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(104, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnOfflineCopy
            // 
            this.btnOfflineCopy.Location = new System.Drawing.Point(22, 278);
            this.btnOfflineCopy.Name = "btnOfflineCopy";
            this.btnOfflineCopy.Size = new System.Drawing.Size(160, 23);
            this.btnOfflineCopy.TabIndex = 4;
            this.btnOfflineCopy.Text = "Make &offline copy";
            this.btnOfflineCopy.UseVisualStyleBackColor = true;
            this.btnOfflineCopy.Click += new System.EventHandler(this.btnOfflineCopy_Click);
            // 
            // serverConnectControl
            // 
            this.serverConnectControl.Location = new System.Drawing.Point(9, 3);
            this.serverConnectControl.Name = "serverConnectControl";
            this.serverConnectControl.Size = new System.Drawing.Size(503, 38);
            this.serverConnectControl.TabIndex = 0;
            this.serverConnectControl.ServerSelected += new RentaZo.Controls.ServerConnectControl.ServerSelectedDelegate(this.serverConnectControl_ServerSelected);
            // 
            // lvRemoteTMList
            // 
            this.lvRemoteTMList.Location = new System.Drawing.Point(8, 40);
            this.lvRemoteTMList.Multiselect = true;
            this.lvRemoteTMList.Name = "lvRemoteTMList";
            this.lvRemoteTMList.Size = new System.Drawing.Size(504, 232);
            this.lvRemoteTMList.TabIndex = 1;
            this.lvRemoteTMList.DoubleClick += new System.EventHandler(this.lvRemoteTMList_DoubleClick);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(408, 278);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(104, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // TMRegisterRemoteForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(518, 308);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lvRemoteTMList);
            this.Controls.Add(this.serverConnectControl);
            this.Controls.Add(this.btnOfflineCopy);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TMRegisterRemoteForm";
            this.ShowInTaskbar = false;
            this.Text = "Register remote translation memory";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TMRegisterRemoteForm_KeyDown);
            this.Load += new System.EventHandler(this.TMRegisterRemoteForm_Load);
            this.ResumeLayout(false);

		}

		private void TMRegisterRemoteForm_Load(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void UpdateView()
		{
			lvRemoteTMList.SetItems(tmList);
		}

		private void lvRemoteTMList_Enter(object sender, System.EventArgs e)
		{
			AcceptButton = btnAdd;
		}

		private void lvRemoteTMList_DoubleClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void btnOfflineCopy_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Mode = TMRegisterRemoteFormResMode.MakeOffline;
			this.Close();
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			this.Mode = TMRegisterRemoteFormResMode.Add;
		}

		/// <summary>
		/// Returns true when listing succeeds. On any exception the error is passed to
		/// ExceptionHandler and false is returned. UpdateView runs in both cases, so a failed query
		/// shows whatever tmList held when the error happened.
		/// </summary>
		private bool serverConnectControl_ServerSelected(string serverAddress)
		{
			bool result = false;

			try
			{
				tmList.Clear();
				// The server lists the memories the caller has rights to (the current listing of TMFunctions; the older
				// servers' unfiltered and rights-filtered project lists and global list are one call now).
				TMGlobalInfoCollection infos = TMFunctions.ListRemoteTMs(this.ServerName, new RentaZo.Common.ResFx.HeavyResourceFilterInfo()).GlobalInfos;

                this.globalInfos = infos;


				foreach (TMGlobalInfo info in infos)
				{
					TranslationMemoryManager.UpdateRemoteGlobalInfoForLocalRegistration(info, this.ServerName);
					if (!this.hasLanguageFilter)
					{
						tmList.Add(info);
					}
					else if (info.LanguagePair != null)
					{
						if (info.LanguagePair.Source.MajorLang == this.languageFilter.Source.MajorLang && info.LanguagePair.Target.MajorLang == this.languageFilter.Target.MajorLang)
                            tmList.Add(info);
					}
				}
				if (tmList.Count == 0)
				{
					MessageBox.Show(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
						"TranslationMemory.NoTMPublished"), AppDefines.AppName);
				}

                // Only the first listed memory's version is checked, and that check decides for
                // the whole list.
                if(tmList.Count > 0)
                    canRegisterOffline = canRegisterOffline && tmList[0].Version == TMVersions.CurrentVersion;

				this.btnAdd.Enabled = this.btnOfflineCopy.Enabled = tmList.Count > 0;
				this.btnOfflineCopy.Enabled = this.btnOfflineCopy.Enabled && this.canRegisterOffline;

				result = true;
			}
			catch(Exception e)
			{
				string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.TMRegisterRemoteForm.QueryTranslationMemories");
				RentaZo.Common.Application.RentazoAppException me = new RentaZo.Common.Application.RentazoAppException(message, e);
				RentaZo.Common.Application.ExceptionHandler.Instance.Process(me);
			}
			UpdateView();
			return result;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName,
				"en_2800_tmregisterremoteform.html");
		}

		/// <summary>
		/// KeyPreview is set, so F1 opens help even when a child control has focus.
		/// </summary>
		private void TMRegisterRemoteForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}
	}
}
