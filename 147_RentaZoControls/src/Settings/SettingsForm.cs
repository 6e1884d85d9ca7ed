/*
 * Shows a settings dialog with a list of registered page descriptors on the left and a tab control
 * whose page controls are only built the first time their entry is selected. Selecting an entry
 * goes through selectConfigPage, which asks the current page whether it may be left, builds the
 * page through reflection if needed, switches tab, and then Init runs on the page. Pages report
 * edits through ControlChanged, which sets subControlChanged and drives the Apply/OK buttons;
 * apply() confirms, validates and applies every initialized page. Subclasses add pages in
 * initPages, which OnLoad calls before selecting the first entry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Controls.Settings
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed as the server address when a page is created from the list box handler.
		/// </summary>
		public string ServerURL;
		protected bool selectServerAutomatically;
		public enum ModeEnum { Close, ApplyOkCancel }

        protected System.Windows.Forms.ListBox listBoxSettings;
        protected TabControlEx tabControl;
        protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnApply;
		protected System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set by any page's ControlChanged and cleared only after a confirmed apply; FormClosing
		/// reads it to decide whether to ask before discarding edits.
		/// </summary>
		protected bool subControlChanged = false;
		protected System.Windows.Forms.Label lblCategory;
		protected System.Windows.Forms.Label lblDescription;
		protected System.Windows.Forms.Label lblDescriptionVal;
		protected System.Windows.Forms.Label lblHeader;

		protected System.Windows.Forms.Button buttonClose;

		/// <summary>
		/// Null until the first selection, so the first selection skips the leave check.
		/// </summary>
		protected string selectedPageName = null;
		/// <summary>
		/// Set by the Cancel button's Click handler so FormClosing skips the discard prompt for
		/// that close.
		/// </summary>
		private bool cancelCicked = false;
		/// <summary>
		/// Makes SelectedIndexChanged return at once while the list selection is reset in code, so
		/// the reset does not select or init a page again.
		/// </summary>
		private bool suspendPageInit = false;
		/// <summary>
		/// ANDed with each page as it is created, so once one page lacks IConfigPage2 it stays
		/// false; pages not yet created do not count.
		/// </summary>
		private bool allPagesSupportIConfigPage2 = true;

        public SettingsForm() {
			InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

		private ModeEnum mode = ModeEnum.ApplyOkCancel;
		/// <summary>
		/// Besides the buttons, the mode also decides what FormClosing checks.
		/// </summary>
		public ModeEnum Mode { 
			get { return mode;}
			set { 
				mode = value; 
				if(mode == ModeEnum.Close) { 
					buttonClose.Visible = true; 
					btnApply.Visible = false; 
					btnOK.Visible = false; 
					btnCancel.Visible = false; 
				} else { 
					buttonClose.Visible = false; 
					btnApply.Visible = true; 
					btnOK.Visible = true; 
					btnCancel.Visible = true; 
				}
			}
		}

		/// <summary>
		/// configPageInfos holds every registered descriptor by name; configTabPages holds only
		/// pages whose tab has been created.
		/// </summary>
		private Dictionary<string, ConfigPageInfo> configPageInfos = new Dictionary<string, ConfigPageInfo>();
		private Dictionary<string, TabPage> configTabPages = new Dictionary<string, TabPage>();

		public void RegisterConfigPage(ConfigPageInfo configPageInfo) {
			// A duplicate name makes Dictionary.Add throw before the list box is touched, so the
			// list and dictionary stay in step.
			configPageInfos.Add(configPageInfo.ConfigPageName, configPageInfo);
			listBoxSettings.Items.Add(configPageInfo);
		}

		public void UnregisterConfigPage(string configPageName) {
			ConfigPageInfo temp;
			configPageInfos.TryGetValue(configPageName, out temp);
			if(configPageInfos.ContainsKey(configPageName)) {
				configPageInfos.Remove(configPageName);
			}
			if(temp != null) {
				listBoxSettings.Items.Remove(temp);
			}
		}

		private bool enableTabChange = true;
		public bool EnableTabChange { 
			get { return this.enableTabChange; }
			// While false, the list box is disabled and tabControl_Selecting cancels any tab
			// switch, so the shown page cannot change.
			set { this.enableTabChange = value; listBoxSettings.Enabled = enableTabChange;}
		}

		/// <summary>
		/// Clears changed and initialized state on every created page and locks navigation; Enable
		/// lifts the lock and calls the OnEnable hook.
		/// </summary>
		public void ReinitAndDisable() {
			if(this.Mode != ModeEnum.Close) {
				throw new NotSupportedException("SettingsForm.ReinitAndDisable supports Mode= ModeEnum.Close only.");
			}
			if(!allPagesSupportIConfigPage2) {
				throw new NotSupportedException("SettingsForm.ReinitAndDisable can be called only if all config pages support IConfigPage2.");
			}
			for(int i = 0; i < tabControl.TabPages.Count; i++) {
				IConfigPage2 c = (IConfigPage2) GetInterfaceToContainedControl(tabControl.TabPages[i]);
				c.ResetChangedAndInitialized();
			}
			this.EnableTabChange = false;
		}

		public void Enable() {
			this.EnableTabChange = true;
			OnEnable();
		}

		#region InitializeComponent
		private void InitializeComponent() {
			this.listBoxSettings = new System.Windows.Forms.ListBox();
			this.tabControl = new TabControlEx();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblCategory = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblDescriptionVal = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxSettings
			// 
			this.listBoxSettings.Location = new System.Drawing.Point(8, 24);
			this.listBoxSettings.Name = "listBoxSettings";
			this.listBoxSettings.Size = new System.Drawing.Size(152, 134);
			this.listBoxSettings.TabIndex = 0;
			this.listBoxSettings.SelectedIndexChanged += new System.EventHandler(this.listBoxSettings_SelectedIndexChanged);
			// 
			// tabControl
			// 
			this.tabControl.ItemSize = new System.Drawing.Size(0, 21);
			this.tabControl.Location = new System.Drawing.Point(168, 48);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(364, 288);
			this.tabControl.SizeMode = TabSizeMode.Fixed;
			this.tabControl.TabIndex = 1;
			this.tabControl.TabStop = false;
			this.tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControl_Selecting);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			// OK sets the form's result in its Click handler, after the pages are applied: a button's
			// DialogResult can close the form (and raise FormClosing) before its Click handler runs.
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnOK.Location = new System.Drawing.Point(372, 402);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnApply.Location = new System.Drawing.Point(548, 402);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(80, 24);
			this.btnApply.TabIndex = 9;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnCancel.Location = new System.Drawing.Point(460, 402);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblCategory
			// 
			this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCategory.Location = new System.Drawing.Point(8, 0);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(152, 24);
			this.lblCategory.TabIndex = 11;
			this.lblCategory.Text = "Category";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDescription
			// 
			this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblDescription.Location = new System.Drawing.Point(8, 192);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(152, 24);
			this.lblDescription.TabIndex = 12;
			this.lblDescription.Text = "Description";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblDescriptionVal
			// 
			this.lblDescriptionVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.lblDescriptionVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblDescriptionVal.Location = new System.Drawing.Point(8, 216);
			this.lblDescriptionVal.Name = "lblDescriptionVal";
			this.lblDescriptionVal.Size = new System.Drawing.Size(152, 178);
			this.lblDescriptionVal.TabIndex = 13;
			// 
			// lblHeader
			// 
			this.lblHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));

			this.lblHeader.BackColor = Color.DarkBlue;
			this.lblHeader.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));

			this.lblHeader.ForeColor = Color.White;
			this.lblHeader.Location = new System.Drawing.Point(168, 8);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(476, 32);
			this.lblHeader.TabIndex = 0;
			this.lblHeader.Text = "Current category";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonClose.Location = new System.Drawing.Point(548, 402);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 24);
			this.buttonClose.TabIndex = 14;
			this.buttonClose.Text = "Close";
			this.buttonClose.Visible = false;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(645, 434);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.lblDescriptionVal);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.listBoxSettings);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.ResumeLayout(false);
		}
		#endregion

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		protected virtual void OnEnable() {
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The form can grow but not shrink below its designed size.
			this.MinimumSize = this.Size;
			this.tabControl.SuspendLayout();
			initPages();
			this.tabControl.ResumeLayout(false);

			if(listBoxSettings.Items.Count > 0) {
				// Setting the index raises SelectedIndexChanged, which creates and inits the first
				// page.
				listBoxSettings.SelectedIndex = 0;
			}
		}

		protected virtual void initPages() {}

		/// <summary>
		/// Returning false leaves every page and subControlChanged untouched.
		/// </summary>
		protected virtual bool applyConfirmed() {
			string msg = RentaZoResourceManager.Instance.GetString("Common.ConfirmApplyChanges");
			string caption = this.Text ;
			return MessageBox.Show(this, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes;
		}

		protected void addPage(ConfigPageInfo configPageInfo) {
			this.RegisterConfigPage(configPageInfo);
		}

		protected void SubControlChanged(object sender) {
			// With full IConfigPage2 support, Apply follows IsChanged, so undoing an edit can
			// disable it again; otherwise any change only enables it.
			if(this.allPagesSupportIConfigPage2) {
				this.subControlChanged = true;
				this.updateButtonStates();
			} else {
				this.btnApply.Enabled = true;
				subControlChanged = true;
			}
		}

		protected void selectConfigPage(string pageName, bool customProtocol, string serverAddress, out bool cantBeChanged) {
			cantBeChanged = false;
			if(selectedPageName != null && selectedPageName != pageName) {
				cantBeChanged = !this.currentPageCanBeLeft();
			}
			if(cantBeChanged) {
				this.selectListBoxItemWithoutPageInit(this.selectedPageName);
				return;
			}
			if(!configTabPages.ContainsKey(pageName)) {
				createConfigPageAndTab(pageName, customProtocol, serverAddress);
			}
			tabControl.SelectTab(configTabPages[pageName]);
			selectedPageName = pageName;
			// Header and description come from the list's selected item, not from pageName, so the
			// matching list entry must already be selected.
			ConfigPageInfo configPageInfo = (ConfigPageInfo)listBoxSettings.SelectedItem;
			this.lblHeader.Text = configPageInfo.Label;
			this.lblDescriptionVal.Text = configPageInfo.Description;
			this.onPageChanged();
		}

		protected virtual void onPageChanged() {}

		private void btnOK_Click(object sender, System.EventArgs e) {
			// The OK result is set only after apply returns.
			this.apply();
			this.DialogResult = DialogResult.OK;
		}

		protected void apply() {
			if(this.allPagesSupportIConfigPage2) {
				// With full IConfigPage2 support nothing happens without a change; otherwise the
				// prompt always shows.
				if(!this.subControlChanged) {
					return;
				}
			}
			if(this.applyConfirmed()) {
				for(int i = 0; i < tabControl.TabPages.Count; i++) {
					IConfigPage c = this.GetInterfaceToContainedControl(tabControl.TabPages[i]);
					// Stops at the first initialized invalid page. With tabs A (valid), B
					// (invalid), C: A.Apply runs, B is selected in the list, C is skipped and
					// subControlChanged stays true.
					if(c != null && c.Initialized && !c.IsValid) {
						// Reverse lookup from tab to page name, needed because the list is keyed
						// by name.
						foreach(KeyValuePair<string, TabPage> kv in configTabPages) {
							if(kv.Value == tabControl.TabPages[i]) {
								selectListBoxItem(kv.Key);
								break;
							}
						}
						string msg = RentaZoResourceManager.Instance.GetString("Project.InvalidConfigPageData.Text");
						string caption = RentaZoResourceManager.Instance.GetString("Project.InvalidConfigPageData.Caption");
						return;
					}
					// Pages never initialized were never shown, so they are not applied.
					if(c != null && c.Initialized) { // apply
						c.Apply();
					}
				}
				if(this.allPagesSupportIConfigPage2) {
					this.updateButtonStates();
				} else {
					this.btnApply.Enabled = false;
				}
				this.subControlChanged = false;
			}
		}

		private void createConfigPageAndTab(string pageName, bool selectServer, string serverAddress) {
			ConfigPageInfo pageInfo = configPageInfos[pageName];
			Type type = pageInfo.ControlType;
			// Type.EmptyTypes finds only a public parameterless constructor; a page type without
			// one makes this method throw.
			ConstructorInfo ctr = type.GetConstructor(Type.EmptyTypes);
			if(ctr == null) {
				throw new Exception("Failed to access the constructor of ConfigPage.");
			}
			Control control = (Control)ctr.Invoke(null);
			if(pageInfo.CPCreatedDelegate != null) {
				// The callback sees the control before it is placed on a tab.
				pageInfo.CPCreatedDelegate(control);
			}
			control.Text = "";
			TabPage tabPage = new TabPage();
			if(control != null) {
				control.Text = pageInfo.Label;
				this.allPagesSupportIConfigPage2 = this.allPagesSupportIConfigPage2 && control is IConfigPage2;
				tabPage.SuspendLayout();
				tabPage.Controls.Add(control);
				control.Dock = DockStyle.Fill;
				tabPage.ResumeLayout(false);
				IConfigPage2 iConfigPage = control as IConfigPage2;
				if(iConfigPage != null) {
					iConfigPage.ControlChanged += new ControlChangedDelegate(SubControlChanged);
					iConfigPage.AlwaysInitMode = pageInfo.AlwaysInitMode;
				}
				// Only the page named "SAConnectPage" gets the server address, and only when
				// selectServer is true.
				if(iConfigPage != null && pageName == "SAConnectPage") {
					if(selectServer) {
						iConfigPage.SelectForURIProcessing(serverAddress);
					}
				}
			}
			tabControl.Controls.Add(tabPage);
			// configTabPages is filled after this line, so for the first page Count is 0 and Apply
			// turns off while all pages support IConfigPage2; a page without it forces Apply on.
			this.btnApply.Enabled = (this.btnApply.Enabled && this.configTabPages.Count > 0) || !this.allPagesSupportIConfigPage2;
			this.btnOK.Enabled = true;
			configTabPages.Add(pageName, tabPage);
		}

		protected void removeConfigPageAndTab(string pageName) {
			// Only the name-to-tab mapping is dropped, so the next selection of that name builds a
			// new page and tab.
			if(this.configTabPages.ContainsKey(pageName)) {
				this.configTabPages.Remove(pageName);
    		}
		}

		// this implementation would check only the currently selected page:
		private bool currentPageCanBeLeft() {
			// With nothing selected or no tabs, leaving is allowed; pages without IConfigPage2 can
			// always be left.
			if(tabControl.SelectedIndex == -1 || tabControl.TabPages.Count == 0) {
				return true;
			}
			IConfigPage iConfigPage = GetInterfaceToContainedControl(tabControl.TabPages[tabControl.SelectedIndex]);
			IConfigPage2 iConfigPage2 = iConfigPage as IConfigPage2;
			if(iConfigPage2 != null) {
				if(!iConfigPage2.ValidateLeavePage()) {
					return false;
				}
			}
			return true;
		}

		private void btnApply_Click(object sender, System.EventArgs e) {
			this.apply();
		}

		/// <summary>
		/// OK stays enabled; Apply mirrors whether any IConfigPage2 page reports IsChanged.
		/// </summary>
		protected virtual void updateButtonStates() {
			bool anyChanged = this.isAnyPageChanged();
			this.btnApply.Enabled = anyChanged;
			this.btnOK.Enabled = true;
		}

		protected bool isAnyPageChanged() {
			foreach(TabPage tabPage in tabControl.TabPages) {
				IConfigPage iConfigPage = this.GetInterfaceToContainedControl(tabPage);
				if(iConfigPage != null) {
					IConfigPage2 iConfigPage2 = iConfigPage as IConfigPage2;
					if(iConfigPage2 != null) {
						if(iConfigPage2.IsChanged) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first child that is both a UserControl and an IConfigPage; a page that is
		/// not a UserControl yields null and is then skipped by apply, the leave check and Init.
		/// </summary>
		private IConfigPage GetInterfaceToContainedControl(TabPage tabPage) {
			foreach(System.Windows.Forms.Control c in tabPage.Controls) {
				IConfigPage ret = c as IConfigPage;
				if(c is UserControl && c is IConfigPage) {
					return ret;
				}
			}
			return null;
		}

		private void listBoxSettings_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(this.suspendPageInit) {
				return;
			}
			if(listBoxSettings.SelectedIndex >= 0) {
				ConfigPageInfo configPageInfo = (ConfigPageInfo)listBoxSettings.SelectedItem;
				bool cantbeChanged;
				selectConfigPage(configPageInfo.ConfigPageName, this.selectServerAutomatically, this.ServerURL, out cantbeChanged);
				IConfigPage iConfigPage = GetInterfaceToContainedControl(tabControl.SelectedTab);
				if(iConfigPage != null) {
					// Init runs the first time a page is shown, or on every visit with
					// AlwaysInitMode, but not when the switch was refused and the old page is
					// still shown.
					if(!iConfigPage.Initialized || configPageInfo.AlwaysInitMode) {
						if(!cantbeChanged) {
							iConfigPage.Init();
						}
					}
				}
				listBoxSettings.Focus();
			}
		}

		private void selectListBoxItem(string pageName) {
			foreach(ConfigPageInfo configPageInfo in listBoxSettings.Items) {
				if(configPageInfo.ConfigPageName == pageName) {
					listBoxSettings.SelectedItem = configPageInfo;
					return;
				}
			}
		}

		private void selectListBoxItemWithoutPageInit(string pageName) {
			foreach(ConfigPageInfo configPageInfo in listBoxSettings.Items) {
				if(configPageInfo.ConfigPageName == pageName) {
					// Setting SelectedItem raises SelectedIndexChanged at once, so the flag must
					// wrap the assignment.
					suspendPageInit = true;
					listBoxSettings.SelectedItem = configPageInfo;
					suspendPageInit = false;
					return;
				}
			}
		}

		private void buttonClose_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		private void SettingsForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
			// In ApplyOkCancel mode unsaved changes prompt unless Cancel was clicked; in Close
			// mode the current page's leave check decides.
			if(mode == ModeEnum.ApplyOkCancel) {
				if(!cancelCicked && subControlChanged) {
					if(MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Common.SettingsForm.ConfirmCancelChanges"), AppDefines.AppName, MessageBoxButtons.YesNo) == DialogResult.No) {
						e.Cancel = true;
					}
				}

			} else {
				if(!this.currentPageCanBeLeft()) {
					e.Cancel = true;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
			this.cancelCicked = true;
		}

		private void tabControl_Selecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e) {
			if(!this.enableTabChange) {
				e.Cancel = true;
			}
		}

		protected override void OnClosed(EventArgs e) {
			base.OnClosed(e);
			// Every created page gets OnClose after the form has closed.
			foreach(TabPage tabPage in tabControl.TabPages) {
				foreach(Control c in tabPage.Controls) {
					IConfigPage iConfigPage = c as IConfigPage;
					if(c is UserControl && iConfigPage != null) {
						iConfigPage.OnClose();
					}
				}
			}
		}
    }
}
