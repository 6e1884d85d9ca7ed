using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.ServerSelector;

namespace RentaZo.Project
{
	/// <summary>
	/// The resource center: every kind of resource of this computer or of a server, one category
	/// at a time (translation memories, termbases, LiveDocs corpora, Muses, project templates and
	/// the light resources). It runs on its own thread; one is open at a time. A category's list
	/// is built when first shown and follows the server chosen at the top.
	/// </summary>
	public class ResourceCenterForm : Form
	{
		/// <summary>Shared by every instance, so an open window is activated instead of opening another.</summary>
		private static readonly Guid id = Guid.NewGuid();

		private IServerReferenceCounter serverReferenceCounter;
		private string serverAddress = Defines.MyComputerUrl;
		private readonly List<CategoryEntry> categories = new List<CategoryEntry>();
		private ResourceCenterPageBase activePage;

		private sealed class CategoryEntry
		{
			public readonly string Id;
			public readonly Func<ResourceCenterPageBase> Create;
			public ResourceCenterPageBase Page;

			public CategoryEntry(string id, Func<ResourceCenterPageBase> create)
			{
				Id = id;
				Create = create;
			}
		}

		/// <summary>
		/// Private: instances are made only through CreateAndShowOnOwnThread, which sets them up
		/// with ConstructForm after this constructor.
		/// </summary>
		private ResourceCenterForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens the resource center on its own thread, or activates the open one (the category is
		/// then ignored). A null or unknown category shows the first one.
		/// </summary>
		public static void CreateAndShowOnOwnThread(IServerReferenceCounter serverReferenceCounter, string selectedCategory)
		{
			if (ParentFormManager.IsFormOpenedOnUI(id))
			{
				ParentFormManager.ActivateForm(id);
				return;
			}
			ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowFormOnOwnThread(delegate(Form form)
			{
				ConstructForm(form, serverReferenceCounter, selectedCategory);
			}, id);
		}

		private static void ConstructForm(Form form, IServerReferenceCounter serverReferenceCounter, string selectedCategory)
		{
			if (!(form is ResourceCenterForm resourceCenterForm))
			{
				throw new ArgumentException("Form must be ResourceCenterForm.");
			}
			resourceCenterForm.serverReferenceCounter = serverReferenceCounter;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), resourceCenterForm);
			resourceCenterForm.Text = RentaZoResourceManager.Instance.GetString("ResourceCenterForm.Caption");
			resourceCenterForm.serverConnectControl.ShowMyComputer = true;
			resourceCenterForm.serverConnectControl.RemoteEnabled = true;
			resourceCenterForm.serverConnectControl.ServerAddress = Defines.MyComputerUrl;
			resourceCenterForm.addCategories();
			resourceCenterForm.selectCategory(selectedCategory);
		}

		/// <summary>
		/// The categories, by the resource type names the resource handlers register.
		/// </summary>
		private void addCategories()
		{
			categories.Add(new CategoryEntry("TM", () => new RentaZo.TranslationMemory.GUI.TMResourceControl(true)));
			categories.Add(new CategoryEntry("TB", () => new RentaZo.Termbase.GUI.TBResourceControl(true)));
			categories.Add(new CategoryEntry("Corpus", () => new CorpusPage()));
			categories.Add(new CategoryEntry("Muse", () => new RentaZo.Muse.GUI.MuseResourceControl(true)));
			categories.Add(new CategoryEntry("ProjectTemplate", () => new ProjectTemplateResourceControl()));
			categories.Add(new CategoryEntry("SegRules", () => new RentaZo.TranslationEnvironment.GUI.Segmentation.SegmentationRulesResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("PathRules", () => new RentaZo.Project.Dialogs.ExportPath.ExportPathResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("TMSettings", () => new RentaZo.TranslationMemory.GUI.TMSettingsResourceControl()));
			categories.Add(new CategoryEntry("IgnoreLists", () => new RentaZo.Translation.IgnoreListResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("LQA", () => new RentaZo.TranslationEnvironment.LQA.LQAResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("MTSettings", () => new RentaZo.TranslationEnvironment.MT.GUI.MTSettingsResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("FontSubstitution", () => new RentaZo.Controls.FontSubstitution.FontSubstitutionResourceControl(ResourceControlDisplayMode.Global)));
			categories.Add(new CategoryEntry("Stopwords", () => new RentaZo.TEX.Stopwords.StopwordsResourceControl(ResourceControlDisplayMode.Global)));
			lbCategories.BeginUpdate();
			lbCategories.Items.Clear();
			foreach (CategoryEntry category in categories)
			{
				lbCategories.Items.Add(ResourceUI.GetResourceCategoryName(category.Id));
			}
			lbCategories.EndUpdate();
		}

		/// <summary>
		/// The LiveDocs page: the corpus list (a command control of its own, not a console page) filling a page that
		/// hands it the chosen server and the page's activation.
		/// </summary>
		private sealed class CorpusPage : ResourceCenterPageBase
		{
			private readonly RentaZo.ReferenceDocuments.GUI.ReferenceDocumentResourceControl list =
				new RentaZo.ReferenceDocuments.GUI.ReferenceDocumentResourceControl(true) { Dock = DockStyle.Fill, ShownFrom = "ResourceCenter" };

			public CorpusPage()
			{
				Controls.Add(list);
			}

			protected override void OnServerUrlChanged() => list.ServerURL = ServerURL;

			public override void OnActivated() => list.OnActivated();
		}

		private void selectCategory(string categoryId)
		{
			int index = categories.FindIndex(c => string.Equals(c.Id, categoryId, StringComparison.OrdinalIgnoreCase));
			if (index < 0 && categories.Count > 0)
			{
				index = 0;
			}
			lbCategories.SelectedIndex = index;
		}

		private void lbCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lbCategories.SelectedIndex < 0)
			{
				return;
			}
			CategoryEntry category = categories[lbCategories.SelectedIndex];
			if (category.Page != null && category.Page == activePage)
			{
				return;
			}
			if (category.Page == null)
			{
				try
				{
					category.Page = category.Create();
				}
				catch (Exception ex)
				{
					RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(ex, true);
					return;
				}
				category.Page.Dock = DockStyle.Fill;
				category.Page.Visible = false;
				pnlPage.Controls.Add(category.Page);
				category.Page.ServerURL = serverAddress;
			}
			if (activePage != null)
			{
				activePage.Visible = false;
				activePage.OnDeactivated();
			}
			activePage = category.Page;
			activePage.Visible = true;
			activePage.OnActivated();
		}

		/// <summary>
		/// The lists built so far show the resources of the chosen server (or of this computer).
		/// </summary>
		private bool serverConnectControl_ServerSelected(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return false;
			}
			if (serverReferenceCounter != null)
			{
				serverReferenceCounter.ReleaseAllServer(this);
				if (!Defines.IsMyComputerUrl(address))
				{
					serverReferenceCounter.UseServer(this, address, ServerReferenceReason.OpenedServerWindow);
				}
			}
			serverAddress = address;
			foreach (CategoryEntry category in categories)
			{
				if (category.Page != null)
				{
					category.Page.ServerURL = address;
				}
			}
			return true;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (activePage != null)
			{
				activePage.OnDeactivated();
				activePage = null;
			}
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
		private ListBox lbCategories;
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
			this.lbCategories = new ListBox();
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
			this.serverConnectControl.Size = new System.Drawing.Size(800, 21);
			this.serverConnectControl.TabIndex = 0;
			this.serverConnectControl.ServerSelected += new ServerConnectControl.ServerSelectedDelegate(this.serverConnectControl_ServerSelected);
			// 
			// lbCategories
			// 
			this.lbCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbCategories.IntegralHeight = false;
			this.lbCategories.Location = new System.Drawing.Point(12, 45);
			this.lbCategories.Name = "lbCategories";
			this.lbCategories.Size = new System.Drawing.Size(180, 580);
			this.lbCategories.TabIndex = 1;
			this.lbCategories.SelectedIndexChanged += new EventHandler(this.lbCategories_SelectedIndexChanged);
			// 
			// pnlPage
			// 
			this.pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlPage.Location = new System.Drawing.Point(200, 45);
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(670, 580);
			this.pnlPage.TabIndex = 2;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(795, 635);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "&Close";
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// ResourceCenterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(882, 670);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.serverConnectControl);
			this.Controls.Add(this.lbCategories);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.btnClose);
			this.MinimumSize = new System.Drawing.Size(720, 520);
			this.Name = "ResourceCenterForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Resource center";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
