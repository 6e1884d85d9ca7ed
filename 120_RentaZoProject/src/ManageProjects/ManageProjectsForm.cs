/*
 * Hosts the project-management window, a ribbon above a dashboard that fills the rest of the form.
 * CreateAndShowOnOwnThread either activates the window already open under the static id, or has a
 * helper build the form through the private constructor and then run ConstructForm. ConstructForm
 * creates the controls, localizes them, builds the ribbon, fills the command table and hooks the
 * close and colour-scheme events. OnLoad registers the dashboard, pinned-template gallery and
 * recent-project menu with shared managers, and the close handlers undo most of that. Project
 * creation and import commands are queued to the main window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Project.ProjectTemplate;
using RentaZo.Controls.ServerSelector;
using RentaZo.ApplicationFramework;
using System.ComponentModel;
using System.Reflection;
using RentaZo.Application;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TabDocuments.Dashboard;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Services;
using Bridarix.Utils;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;

namespace RentaZo.Project.ManageProjects
{
	public class ManageProjectsForm : RibbonCommandForm
	{
		private System.ComponentModel.IContainer components;

		private DashboardControl dashboardControl1;

		private ManageProjectsRibbonControl ribbonControl1;

		/// <summary>
		/// One id per process, shared by every instance, so ParentFormManager can tell whether the
		/// window is already open and reactivate it instead of opening a second one.
		/// </summary>
		private static Guid id = Guid.NewGuid();

		/// <summary>
		/// Private so instances only come from the helper in CreateAndShowOnOwnThread, with
		/// ConstructForm filling them in afterwards.
		/// </summary>
		private ManageProjectsForm()
		{
		}

		private void ManageProjectsForm_Closed(object sender, EventArgs e)
		{
			dashboardControl1.Close(false);
			// The colour-scheme event is static, so without this the closed form would stay
			// referenced and still receive Invoke calls.
			UIColorSchemeManager.UIColorSchemeChanged -= UIColorSchemeManager_UIColorSchemeChanged;
		}

		public override System.Collections.Generic.IEnumerable<CommandControl> GetActiveChildren()
		{
			return new DashboardControl[1] { dashboardControl1 };
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Locks the current size as the minimum, so the window can't be shrunk below its
			// designed client size of 869x499 plus its frame.
			MinimumSize = base.Size;
			DashboardRegistry.Instance.RegisterDashboard(this, dashboardControl1);
			PinnedTemplateManager.Instance.RegisterGallery(this, ribbonControl1.PinnedTemplatesGallery);
			RecentProjectManager.Instance.RegisterRibbonMenu(this, ribbonControl1.RecentMenuList);
			// Runs after the registrations so the ribbon buttons reflect the state that is now
			// registered.
			CommandManager.Instance.UpdateCommandUIStates();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// The managers key registrations by form, so passing this removes only this window's
			// gallery and menu.
			PinnedTemplateManager.Instance.UnRegisterFormGallery(this);
			RecentProjectManager.Instance.UnregisterRibbonMenu(this);
			ribbonControl1.CleanUp();
		}

		private void instantiateDashboardControl()
		{
			// Picks the dashboard type. A null edition or an edition not above FreeTrial gives
			// TProDashboardControl; a stronger edition gives PMDashboardControl.
			Activator.Common.Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));
			bool flag = strongestEdition != null && strongestEdition.EditionType > Activator.Common.Edition.EditionTypes.FreeTrial;
			// With test functions on, the user preference wins: ShowTProDashboard true gives the
			// TPro dashboard whatever the licence is.
			if (ConfigBase<ClientDevConfig>.Instance.ShowDashboardTestFunctions)
			{
				flag = !UserApplicationData.Instance.DashboardPreferences.ShowTProDashboard;
			}
			if (flag)
			{
				dashboardControl1 = new PMDashboardControl(ReservedLoginRegistry.Instance, true);
			}
			else
			{
				dashboardControl1 = new TProDashboardControl(true);
			}
		}

		private static void ConstructForm(System.Windows.Forms.Form form)
		{
			// The helper hands back a plain Form, so the type is checked before any member is
			// used.
			if (!(form is ManageProjectsForm manageProjectsForm))
			{
				throw new System.ArgumentException("Form must be ManageProjectsForm.");
			}
			// Order matters: the controls must exist before texts are localized and the ribbon is
			// built, and initCommandTable then binds handlers to commands the ribbon shows.
			manageProjectsForm.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), manageProjectsForm);
			manageProjectsForm.ribbonControl1.BuildRibbon(manageProjectsForm);
			manageProjectsForm.initCommandTable();
			manageProjectsForm.Closed += manageProjectsForm.ManageProjectsForm_Closed;
			FormIconHelper.SetRentaZoIcon(manageProjectsForm);
			manageProjectsForm.RegisterUIColorSchemeChangedMessage();
		}

		private void RegisterUIColorSchemeChangedMessage()
		{
			UIColorSchemeManager.UIColorSchemeChanged += UIColorSchemeManager_UIColorSchemeChanged;
		}

		private void UIColorSchemeManager_UIColorSchemeChanged(object sender, UIColorSchemeChangedMessage e)
		{
			// Invoke runs the icon update on the thread that owns this form, and the raising
			// thread waits until it finishes.
			Invoke((Delegate)(Action)delegate
			{
				FormIconHelper.SetRentaZoIcon(this);
			});
		}

		public static void CreateAndShowOnOwnThread()
		{
			if (ParentFormManager.IsFormOpenedOnUI(id))
			{
				ParentFormManager.ActivateForm(id);
			}
			else
			{
				ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowFormOnOwnThread(ConstructForm, id);
			}
		}

		protected override void initCommandTable()
		{
			addCommand(AppCommands.NewProject, onNewProject);
			addCommand(AppCommands.NewProjectFromTemplate, onNewProjectFromTemplate);
			addCommand(AppCommands.ImportPackageIntoNewProject, onImportPackageIntoNewProject);
			addCommand(AppCommands.ManageLogins, onManageLogins);
		}

		protected override void handleUpdateCommandUI()
		{
		}

		/// <summary>
		/// Each of these handlers returns true as soon as the work is queued, without waiting for
		/// the main window to finish it.
		/// </summary>
		private bool onNewProject()
		{
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(delegate
			{
				ClientApplication.Instance.OnNewProject();
			});
			return true;
		}

		private bool onNewProjectFromTemplate()
		{
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(delegate
			{
				ClientApplication.Instance.NewProjectWithResult(fromTemplate: true);
			});
			return true;
		}

		private bool onImportPackageIntoNewProject()
		{
			MainWindowManager.Instance.TryExecuteAsyncInMainWindow(delegate
			{
				// dashboardControl1.ServerURL is read when the delegate runs in the main window,
				// not when the command is clicked.
				ClientApplication.Instance.OnImportPackage(null, dashboardControl1.ServerURL);
			});
			return true;
		}

		private bool onManageLogins()
		{
			// Runs synchronously, with this form and its dashboard passed in.
			ManageLoginsHelper.ManageLogins(this, dashboardControl1);
			return true;
		}

		private void addCommand(string id, CommandBinding.CommandHandler commandHandler, bool dispatchAlways = false)
		{
			// The indexer overwrites, so binding the same id twice keeps only the last handler.
			base.CommandBindingTable[id] = new CommandBinding(id, commandHandler, dispatchAlways);
		}

		private void addCommandWithParam(string id, CommandBinding.CommandHandlerWithParam commandHandler)
		{
			base.CommandBindingTable[id] = new CommandBinding(id, commandHandler);
		}

		private void addCommandWithoutHandler(string id)
		{
			// Binds the id with a null handler.
			addCommand(id, null);
		}

		public void UpdateParentForm()
		{
		}

		/// <summary>
		/// Returns the shared static id, the same for every instance.
		/// </summary>
		public Guid ID => id;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			instantiateDashboardControl();
			ribbonControl1 = new ManageProjectsRibbonControl();
			((System.ComponentModel.ISupportInitialize)ribbonControl1).BeginInit();
			SuspendLayout();
			dashboardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			dashboardControl1.Location = new System.Drawing.Point(0, 0);
			dashboardControl1.Name = "dashboardControl1";
			dashboardControl1.Size = new System.Drawing.Size(600, 500);
			dashboardControl1.TabIndex = 0;
			ribbonControl1.ExpandCollapseItem.Id = 0;
			ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[1] { ribbonControl1.ExpandCollapseItem });
			ribbonControl1.Location = new System.Drawing.Point(0, 0);
			ribbonControl1.MaxItemId = 1;
			ribbonControl1.Name = "ribbonControl1";
			ribbonControl1.Size = new System.Drawing.Size(869, 54);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(869, 499);
			base.Controls.AddRange(new System.Windows.Forms.Control[2] { dashboardControl1, ribbonControl1 });
			base.MinimizeBox = false;
			base.Name = "ManageProjectsForm";
			base.Ribbon = ribbonControl1;
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			base.Text = "Manage projects";
			((System.ComponentModel.ISupportInitialize)ribbonControl1).EndInit();
			ResumeLayout(performLayout: false);
			PerformLayout();
		}
	}
}
