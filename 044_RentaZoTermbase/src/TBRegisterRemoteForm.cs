/*
 * A modal dialog that lists the term bases published on a chosen server, filtered by a language
 * pair when `hasLanguageFilter` is set. Picking a server runs
 * `serverConnectControl_ServerSelected`, which queries the server over remoting and adjusts each
 * term base for local registration. It collects the matches into `tbList`, which `UpdateView`
 * pushes into `tbGlobalInfoList`. The selection handler enables the offline button only when every
 * selected entry can be copied offline and the server is new enough. Add, offline and double-click
 * all close the dialog with OK; callers then read `Selected`, `SelectedItems`, `ServerName` and
 * `MakeOfflineCopy`.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Security;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Class shows a Windows form with a list for the term bases where
	/// termbases can be made offline when available.
	/// </summary>
	public class TBRegisterRemoteForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList ilStatuses;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnOffline;
		private TBGlobalInfoList tbGlobalInfoList;
		private System.ComponentModel.IContainer components;
		private RentaZo.Controls.ServerConnectControl serverConnectControl;
		private System.Windows.Forms.Button btnHelp;

		public TBRegisterRemoteForm()
		{
			InitializeComponent();

			// Runs after `InitializeComponent` so that every control to be localized already
			// exists.
			ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

			// Both action buttons stay disabled until a server query succeeds.
			btnAdd.Enabled = btnOffline.Enabled = false;
		}

		public string ServerName
		{
			get
			{
				// Reads the connect control's current address on each access; the server query
				// uses this same value.
				return serverConnectControl.ServerAddress;
			}
		}

		public TBGlobalInfo Selected
		{
			get
			{
				return tbGlobalInfoList.SelectedItem;
			}
		}

		public TBGlobalInfoCollection SelectedItems
		{
			get
			{
				return tbGlobalInfoList.SelectedItems;
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TBRegisterRemoteForm));
			this.ilStatuses = new System.Windows.Forms.ImageList(this.components);
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnOffline = new System.Windows.Forms.Button();
			this.tbGlobalInfoList = new TBGlobalInfoList();
			this.serverConnectControl=new RentaZo.Controls.ServerConnectControl();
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
			this.btnCancel.Location = new System.Drawing.Point(306, 296);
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
			this.btnAdd.Location = new System.Drawing.Point(196, 296);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(104, 23);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnOffline
			// 
			this.btnOffline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOffline.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOffline.Location = new System.Drawing.Point(30, 296);
			this.btnOffline.Name = "btnOffline";
			this.btnOffline.Size = new System.Drawing.Size(160, 23);
			this.btnOffline.TabIndex = 4;
			this.btnOffline.Text = "Make &offline copy";
			this.btnOffline.Click += new System.EventHandler(this.btnOffline_Click);
			// 
			// tbGlobalInfoList
			// 
			this.tbGlobalInfoList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbGlobalInfoList.Location = new System.Drawing.Point(8, 40);
			this.tbGlobalInfoList.Multiselect = true;
			this.tbGlobalInfoList.Name = "tbGlobalInfoList";
			this.tbGlobalInfoList.Size = new System.Drawing.Size(512, 248);
			this.tbGlobalInfoList.TabIndex = 1;
			this.tbGlobalInfoList.Enter += new System.EventHandler(this.tbGlobalInfoList_Enter);
			this.tbGlobalInfoList.DoubleClick += new System.EventHandler(this.tbGlobalInfoList_DoubleClick);
			this.tbGlobalInfoList.SelectedIndexChanged += new System.EventHandler(this.tbGlobalInfoList_SelectedIndexChanged);
			// 
			// serverConnectControl
			// 
			this.serverConnectControl.Location = new System.Drawing.Point(11, 4);
			this.serverConnectControl.Name = "serverConnectControl";
			this.serverConnectControl.Size = new System.Drawing.Size(509, 38);
			this.serverConnectControl.TabIndex = 0;
			this.serverConnectControl.ServerSelected += new RentaZo.Controls.ServerConnectControl.ServerSelectedDelegate(serverConnectControl_ServerSelected);

			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(416, 296);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(104, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// TBRegisterRemoteForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(527, 325);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.tbGlobalInfoList);
			this.Controls.Add(this.serverConnectControl);
			this.Controls.Add(this.btnOffline);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TBRegisterRemoteForm";
			this.ShowInTaskbar = false;
			this.Text = "Register remote term base";
			this.Load += new System.EventHandler(this.TBRegisterRemoteForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBRegisterRemoteForm_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private stuff
		/// <summary>
		/// Set on each successful server query (server version 3.0.0 or newer); the selection
		/// handler uses it as the final gate for the offline button.
		/// </summary>
		private bool offlinePossibleFromSelectedServer;		
		
		/// <summary>
		/// Holds the filtered term bases of the last queried server; the same instance is cleared
		/// and refilled on each query, and the selection handler matches against it.
		/// </summary>
		private TBGlobalInfoCollection tbList = new TBGlobalInfoCollection();

		#endregion Private stuff

		/// <summary>
		/// Must be set, together with `languageFilter`, before a server is chosen; when true and
		/// `languageFilter` is null, the filter check throws and is reported as a query failure.
		/// </summary>
		public bool hasLanguageFilter;

		public LanguagePair languageFilter;

		#region Events and delegates
		private void TBRegisterRemoteForm_Load(object sender, System.EventArgs e)
		{			
			UpdateView();
		}
		#endregion Events and delegates
        
        #region Control Focus and Events
        private void UpdateView()
        {
            tbGlobalInfoList.SetItems( tbList );
        }
        #endregion Control Focus and Events

        #region Keyboard and Button Events

        /// <summary>
        /// When the mouse enters the select projects list, this action doesn't fire the leave event
        /// of controls so we need this to get the form to make the proper button default.
        /// </summary>
        private void tbGlobalInfoList_Enter( object sender, System.EventArgs e )
        {
            // Makes Enter trigger Add while the list has focus.
            AcceptButton = btnAdd;
        }

        private void tbGlobalInfoList_DoubleClick( object sender, System.EventArgs e )
        {
            // Closes the dialog with OK without touching `MakeOfflineCopy`, so it keeps its
            // previous value (false on a new form).
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Read by the caller after the dialog closes to decide between registering and making an
        /// offline copy.
        /// </summary>
        public bool MakeOfflineCopy;	// OUT

        private void btnAdd_Click( object sender, System.EventArgs e )
        {
            // `btnAdd` and `btnOffline` both have `DialogResult` OK, so the form closes right
            // after these handlers set the flag.
            MakeOfflineCopy = false;
        }

        private void btnOffline_Click( object sender, System.EventArgs e )
        {
            MakeOfflineCopy = true;
        }
        #endregion Keyboard and Button Events
       
        /// <summary>
        /// Returns true only when the query and list building finish without an exception.
        /// </summary>
        private bool serverConnectControl_ServerSelected( string serverAddress )
        {
            bool result = false;
            try
            {
                IServerTermbaseManager serverTBManager =
                    (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), this.ServerName, "ServerTermbaseManager");

                // Cleared only after the remote proxy is obtained, so a failure later in the query
                // leaves an empty or partial list.
                tbList.Clear();

                TBProjectInfoCollection folders = null;

                if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 3, 8), this.ServerName))
                {
                    // If the result is not a `TBProjectInfoCollection`, the as-cast gives null and
                    // the foreach below throws, which the catch reports.
                    folders = new RentaZo.Controls.ResFx.ServerHeavyResourceManager(serverTBManager, RentaZo.Common.ResFx.HeavyResourceTypes.TB, this.ServerName).GetProjectInfos() as TBProjectInfoCollection;
                }
                else
                {
                    folders = new RentaZo.Controls.ResFx.ServerHeavyResourceManager(serverTBManager, RentaZo.Common.ResFx.HeavyResourceTypes.TB, this.ServerName).GetProjectInfos() as TBProjectInfoCollection;
                }

                foreach (TBProjectInfo folder in folders)
                {
                    // Each global info is adjusted for this server before filtering, so every
                    // entry added to `tbList` is already updated.
                    TermbaseManager.UpdateRemoteGlobalInfoForLocalRegistration(folder.GlobalInfo, ServerName);
                    if (!hasLanguageFilter)
                    {
                        tbList.Add(folder.GlobalInfo);
                    }
                    else
                    {
                        // Both major languages must be present, e.g. a filter English to German
                        // keeps a term base holding English and German but drops one holding only
                        // English.
                        if (folder.GlobalInfo.ContainsLazyLanguage(languageFilter.Source.MajorLang) &&
                            folder.GlobalInfo.ContainsLazyLanguage(languageFilter.Target.MajorLang))
                        {
                            tbList.Add(folder.GlobalInfo);
                        }
                    }
                }

                // Tells an empty server apart from one whose term bases were all removed by the
                // language filter.
                if (tbList.Count == 0)
                {
                    if (folders.Count == 0)
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString(
                            Assembly.GetExecutingAssembly(), "Termbase.NoTBPublished"), AppDefines.AppName);
                    }
                    else
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString(
                            Assembly.GetExecutingAssembly(), "Termbase.NoTBPublishedFiltered"), AppDefines.AppName);
                    }
                }

                offlinePossibleFromSelectedServer =
                    ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 0), this.ServerName);

                // Add is usable as soon as at least one term base is listed.
                btnAdd.Enabled = tbList.Count > 0;
                // Offline copies stay disabled until the selection handler has checked the selected items.
                btnOffline.Enabled = false;

                result = true;
            }
            catch(Exception e)
            {
                // The localized message wraps the original exception as inner cause, and both
                // buttons are disabled before it is handled.
                string s = RentaZoResourceManager.Instance.GetString(
                    Assembly.GetExecutingAssembly(),
                    "Termbase.TBRegisterRemoteForm.QueryTermbases");
                RentazoAppException ex = new RentazoAppException(s, e);
                btnAdd.Enabled = btnOffline.Enabled = false;
                ExceptionHandler.Instance.Process(ex);
            }
            
            // Runs on success and failure alike, so the list always reflects `tbList` after a
            // query.
            UpdateView();
            return result;
        }

        private void tbGlobalInfoList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With nothing listed, the offline button keeps its current state.
            if (tbList == null || tbList.Count == 0)
            {
                return;
            }

            // Disabled first, so every early return below leaves it disabled.
            btnOffline.Enabled = false;

            TBGlobalInfoCollection selection = tbGlobalInfoList.SelectedItems;

            if (selection.Count == 0)
            {
                return;
            }

            // Each selected entry is matched by Guid against `tbList`; one match that is not
            // available offline or not at `TBGlobalInfo.CurrentVersion` stops the check. For
            // example, selecting two term bases where one has `AvailableOffline` false leaves the
            // button disabled.
            for (int j = 0; j < selection.Count; j++)
            {
                for (int i = 0; i < tbList.Count; i++)
                {
                    if (tbList[i].Guid == selection[j].Guid)
                    {
                        if (tbList[i].AvailableOffline == false ||
                            tbList[i].Version != TBGlobalInfo.CurrentVersion)
                        {
                            return;
                        }
                    }
                }
            }

            // Reached only when all selected entries passed, and then only enabled for servers at
            // 3.0.0 or newer.
            btnOffline.Enabled = offlinePossibleFromSelectedServer;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            RentaZo.Controls.HelpHelper.ShowHelp("en_2100_tbregisterremoteform.html");
        }

        private void TBRegisterRemoteForm_KeyDown(object sender, KeyEventArgs e)
        {
            // `KeyPreview` is true, so F1 reaches the form even when a child control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }

        }
	}
}
