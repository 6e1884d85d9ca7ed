using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Networking.Client.DefaultResources;
using RentaZo.Networking.Client.Discussion;
using RentaZo.Networking.Client.StorageSpaceStatistics;
using RentaZo.Security;
using RentaZo.Security.Client;

namespace RentaZo.Networking.Client
{
	/// <summary>
	/// The server administration window (part 160: it fills the default resources page through
	/// that page's internal CreateContent). It runs on its own thread; one is open at a time.
	/// The user chooses a server, is checked for the administrator role there, and works on the
	/// server's settings pages (SAConfigPageBase), one shown at a time; a page is set up when first
	/// shown and its changes are applied when the user leaves it or closes the window.
	/// </summary>
	public class ServerAdministratorForm : Form
	{
		/// <summary>Shared by every instance, so an open window is activated instead of opening another.</summary>
		private static readonly Guid id = Guid.NewGuid();

		private CreateDefaultResourcesControlDlgt createDefaultResourcesControl;
		private IServerReferenceCounter serverReferenceCounter;
		private string serverAddress;
		private readonly List<PageEntry> pages = new List<PageEntry>();
		private SAConfigPageBase activePage;
		private bool changingPageSelection;

		private sealed class PageEntry
		{
			public readonly string Name;
			public readonly string Caption;
			public readonly Func<ServerAdministratorForm, SAConfigPageBase> Create;
			public SAConfigPageBase Page;

			public PageEntry(string name, string caption, Func<ServerAdministratorForm, SAConfigPageBase> create)
			{
				Name = name;
				Caption = caption;
				Create = create;
			}
		}

		/// <summary>
		/// Private: instances are made only through CreateAndShowOnOwnThread, which sets them up
		/// with ConstructForm after this constructor.
		/// </summary>
		private ServerAdministratorForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens the window on its own thread, or activates the open one (the arguments are then
		/// ignored). With useGivenServer the window connects to serverAddress at once; with
		/// selectPage it then shows the page called pageName.
		/// </summary>
		public static void CreateAndShowOnOwnThread(CreateDefaultResourcesControlDlgt createDefaultResourcesControl, IServerReferenceCounter serverReferenceCounter, bool useGivenServer, string serverAddress, bool selectPage, string pageName)
		{
			if (ParentFormManager.IsFormOpenedOnUI(id))
			{
				ParentFormManager.ActivateForm(id);
				return;
			}
			ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowFormOnOwnThread(delegate(Form form)
			{
				ConstructForm(form, createDefaultResourcesControl, serverReferenceCounter, useGivenServer, serverAddress, selectPage, pageName);
			}, id);
		}

		private static void ConstructForm(Form form, CreateDefaultResourcesControlDlgt createDefaultResourcesControl, IServerReferenceCounter serverReferenceCounter, bool useGivenServer, string serverAddress, bool selectPage, string pageName)
		{
			if (!(form is ServerAdministratorForm saForm))
			{
				throw new ArgumentException("Form must be ServerAdministratorForm.");
			}
			saForm.createDefaultResourcesControl = createDefaultResourcesControl;
			saForm.serverReferenceCounter = serverReferenceCounter;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), saForm);
			saForm.addPages();
			if (useGivenServer && !string.IsNullOrEmpty(serverAddress))
			{
				saForm.serverConnectControl.ServerAddress = serverAddress;
				saForm.Shown += delegate
				{
					if (saForm.selectServer(serverAddress) && selectPage)
					{
						saForm.SelectPage(pageName);
					}
				};
			}
		}

		/// <summary>
		/// The settings pages of a server, in the order listed.
		/// </summary>
		private void addPages()
		{
			pages.Add(new PageEntry("DefaultResources", RentaZoResourceManager.Instance.GetString("ServerAdministratorForm.Page.DefaultResources"), f =>
			{
				DefaultServerResourcesConfigPage page = new DefaultServerResourcesConfigPage();
				page.CreateContent(f.createDefaultResourcesControl, f.serverAddress);
				return page;
			}));
			pages.Add(new PageEntry("StorageSpaceStatistics", RentaZoResourceManager.Instance.GetString("ServerAdministratorForm.Page.StorageSpaceStatistics"), f => new StorageSpaceStatisticsConfigPage()));
			pages.Add(new PageEntry("Discussion", RentaZoResourceManager.Instance.GetString("ServerAdministratorForm.Page.Discussion"), f => new DiscussionConfigurationControl()));
			lbPages.BeginUpdate();
			lbPages.Items.Clear();
			foreach (PageEntry entry in pages)
			{
				lbPages.Items.Add(entry.Caption);
			}
			lbPages.EndUpdate();
			lbPages.Enabled = false;
		}

		/// <summary>
		/// Shows the page of the given name (the names are those addPages lists); an unknown name
		/// leaves the current page.
		/// </summary>
		public void SelectPage(string pageName)
		{
			int index = pages.FindIndex(p => string.Equals(p.Name, pageName, StringComparison.OrdinalIgnoreCase));
			if (index >= 0 && lbPages.Enabled)
			{
				lbPages.SelectedIndex = index;
			}
		}

		private bool serverConnectControl_ServerSelected(string address)
		{
			return selectServer(address);
		}

		/// <summary>
		/// Logs in to the server and checks the administrator role; only then are the pages shown,
		/// for this server. Pages of the previous server are closed (their changes applied first).
		/// </summary>
		private bool selectServer(string address)
		{
			if (string.IsNullOrEmpty(address) || Defines.IsMyComputerUrl(address) || Defines.IsLanguageTerminalUrl(address))
			{
				return false;
			}
			if (!leaveActivePage())
			{
				return false;
			}
			try
			{
				ClientSessionManager.Instance.ValidateAndGetUserSession(address, RemotingGuiBehavior.Interactive, SessionLookupMode.Global);
			}
			catch (Exception ex)
			{
				RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
				return false;
			}
			if (!ClientSessionManager.Instance.ValidateRoleUI(address, true, Role.Admin))
			{
				return false;
			}
			closePages();
			if (serverReferenceCounter != null)
			{
				serverReferenceCounter.ReleaseAllServer(this);
				serverReferenceCounter.UseServer(this, address, ServerReferenceReason.OpenedServerWindow);
			}
			serverAddress = address;
			SAController.ServerAddress = address;
			Text = string.Format("{0} - {1}", RentaZoResourceManager.Instance.GetString("ServerAdministratorForm.Caption"), address);
			lbPages.Enabled = true;
			if (lbPages.Items.Count > 0)
			{
				lbPages.SelectedIndex = -1;
				lbPages.SelectedIndex = 0;
			}
			return true;
		}

		private void lbPages_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (changingPageSelection || lbPages.SelectedIndex < 0)
			{
				return;
			}
			PageEntry entry = pages[lbPages.SelectedIndex];
			if (entry.Page != null && entry.Page == activePage)
			{
				return;
			}
			if (!leaveActivePage())
			{
				// The page keeps the user: the list goes back to it.
				changingPageSelection = true;
				lbPages.SelectedIndex = pages.FindIndex(p => p.Page == activePage);
				changingPageSelection = false;
				return;
			}
			if (entry.Page == null)
			{
				try
				{
					entry.Page = entry.Create(this);
				}
				catch (Exception ex)
				{
					RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
					return;
				}
				entry.Page.ServerURL = serverAddress;
				entry.Page.Dock = DockStyle.Fill;
			}
			pnlPage.Controls.Clear();
			pnlPage.Controls.Add(entry.Page);
			activePage = entry.Page;
			if (!activePage.Initialized)
			{
				activePage.Init();
			}
		}

		/// <summary>
		/// Asks the shown page to apply (or drop) its changes; false when it keeps the user.
		/// </summary>
		private bool leaveActivePage()
		{
			if (activePage == null)
			{
				return true;
			}
			return activePage.ValidateLeavePage();
		}

		private void closePages()
		{
			pnlPage.Controls.Clear();
			activePage = null;
			foreach (PageEntry entry in pages)
			{
				if (entry.Page != null)
				{
					entry.Page.OnClose();
					entry.Page.Dispose();
					entry.Page = null;
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!e.Cancel && !leaveActivePage())
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			closePages();
			serverReferenceCounter?.ReleaseAllServer(this);
			base.OnFormClosed(e);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private Label lblServer;
		private ServerConnectControl serverConnectControl;
		private ListBox lbPages;
		private Panel pnlPage;
		private Button btnClose;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblServer = new Label();
			this.serverConnectControl = new ServerConnectControl();
			this.lbPages = new ListBox();
			this.pnlPage = new Panel();
			this.btnClose = new Button();
			this.SuspendLayout();
			// 
			// lblServer
			// 
			this.lblServer.AutoSize = true;
			this.lblServer.Location = new System.Drawing.Point(12, 15);
			this.lblServer.Name = "lblServer";
			this.lblServer.Text = "&Server:";
			// 
			// serverConnectControl
			// 
			this.serverConnectControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.serverConnectControl.Location = new System.Drawing.Point(70, 12);
			this.serverConnectControl.Name = "serverConnectControl";
			this.serverConnectControl.Size = new System.Drawing.Size(700, 21);
			this.serverConnectControl.TabIndex = 0;
			this.serverConnectControl.ServerSelected += new ServerConnectControl.ServerSelectedDelegate(this.serverConnectControl_ServerSelected);
			// 
			// lbPages
			// 
			this.lbPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbPages.IntegralHeight = false;
			this.lbPages.Location = new System.Drawing.Point(12, 45);
			this.lbPages.Name = "lbPages";
			this.lbPages.Size = new System.Drawing.Size(180, 530);
			this.lbPages.TabIndex = 1;
			this.lbPages.SelectedIndexChanged += new EventHandler(this.lbPages_SelectedIndexChanged);
			// 
			// pnlPage
			// 
			this.pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlPage.Location = new System.Drawing.Point(200, 45);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(570, 530);
			this.pnlPage.TabIndex = 2;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(695, 585);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "&Close";
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// ServerAdministratorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(782, 620);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.serverConnectControl);
			this.Controls.Add(this.lbPages);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.btnClose);
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "ServerAdministratorForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Server administrator";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
