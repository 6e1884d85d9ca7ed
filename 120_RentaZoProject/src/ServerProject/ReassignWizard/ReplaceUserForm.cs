/*
 * Runs a four-step wizard inside one form. Each step swaps a WPF control into elementHost1, and
 * the step counter decides which view model and control are shown and which buttons appear. Later
 * steps read earlier selections: step 2 uses the step 1 user, step 3 uses the step 2 projects and
 * the step 1 user, and step 4 combines all three. View model Changed events call update, which
 * re-enables Next. Reassign sends the collected choices as ReplaceUserParams to a client job with
 * a progress form, then closes the form with OK.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.ServiceModel;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms.Integration;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject.ReplaceUser;
using RentaZo.Project;
using RentaZo.Controls.Job;
using RentaZo.Controls.Application;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public partial class ReplaceUserForm : Form
    {
        private ReassignWizardStep1Control reassignWizardStep1Control;
        private ReassignWizardStep2Control reassignWizardStep2Control;
        private ReassignWizardStep3Control reassignWizardStep3Control;
        private ReassignWizardStep4Control reassignWizardStep4Control;
        private ReassignWizardStep1ViewModel step1ViewModel;
        private ReassignWizardStep2ViewModel step2ViewModel;
        private ReassignWizardStep3ViewModel step3ViewModel;
        private ReassignWizardStep4ViewModel step4ViewModel;
        /// <summary>
        /// Starts at 0, so the constructor's doStep(true) lands on step 1.
        /// </summary>
        private int step;

        private string serverUrl;
        private Guid[] projectGuids;
        private string step1FormText;
        /// <summary>
        /// Applied only on the first visit to step 1, then cleared so going Back does not reset the
        /// user's choice.
        /// </summary>
        private Guid? selectedUserGuid;
        private Guid[] restrictedProjects;

        public ReplaceUserForm(string serverUrl, Guid[] projectGuids = null, Guid? selectedUserGuid = null, Guid[] restrictedProjects = null)
        {
            if (String.IsNullOrEmpty(serverUrl))
            {
                throw new ArgumentNullException("serverUrl");
            }
            // The local-machine URL is rejected, so the wizard only runs against a remote server.
            if (Defines.IsMyComputerUrl(serverUrl))
            {
                throw new InvalidOperationException();
            }

            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // Keeps the localized step 1 caption so returning to step 1 can restore it.
            this.step1FormText = this.Text;
            this.serverUrl = serverUrl;
            this.projectGuids = projectGuids;
            this.selectedUserGuid = selectedUserGuid;
            this.restrictedProjects = restrictedProjects;
            doStep(true);
        }

        /// <summary>
        /// View models and controls are created on first entry and reused afterwards, so selections
        /// survive Back and Next. Step 4 hides Back, so its view model is built once from the final
        /// selections.
        /// </summary>
        private void doStep(bool forward)
        {
            if (forward)
            {
                step++;
            }
            else
            {
                step--;
            }
            switch (step)
            {
                case 1:
                    if (step1ViewModel == null)
                    {
                        step1ViewModel = new ReassignWizardStep1ViewModel(serverUrl, projectGuids);
                    }
                    if (reassignWizardStep1Control == null)
                    {
                        reassignWizardStep1Control = new ReassignWizardStep1Control();
                        reassignWizardStep1Control.DataContext = step1ViewModel;
                        // Subscribed only when the control is first created, so update is never
                        // attached twice.
                        step1ViewModel.Changed += new ChangedEventHandler(update);
                    }
                    elementHost1.Child = reassignWizardStep1Control;

                    this.Text = step1FormText;
                    if (this.selectedUserGuid.HasValue)
                    {
                        step1ViewModel.SelectUserWithGuid(this.selectedUserGuid.Value);
                        this.selectedUserGuid = null;
                    }
                    elementHost1.Focus();
                    break;
                case 2:
                    if (step2ViewModel == null)
                    {
                        step2ViewModel = new ReassignWizardStep2ViewModel(serverUrl, restrictedProjects);
                    }
                    if (reassignWizardStep2Control == null)
                    {
                        reassignWizardStep2Control = new ReassignWizardStep2Control();
                        reassignWizardStep2Control.DataContext = step2ViewModel;
                        step2ViewModel.Changed += new ChangedEventHandler(update);
                    }
                    // Runs on every entry to step 2, including Back from step 3, so the project
                    // list follows the current step 1 user.
                    step2ViewModel.SetUser(step1ViewModel.SelectedUser.Sid);
                    elementHost1.Child = reassignWizardStep2Control;

                    var s2ResHandler = RentaZoResourceManager.Instance;
                    this.Text = s2ResHandler.GetString("ReplaceUserForm.Step2.Caption");
                    elementHost1.Focus();
                    break;
                case 3:
                    if (step3ViewModel == null)
                    {
                        step3ViewModel = new ReassignWizardStep3ViewModel(serverUrl);
                    }
                    if (reassignWizardStep3Control == null)
                    {
                        reassignWizardStep3Control = new ReassignWizardStep3Control();
                        reassignWizardStep3Control.DataContext = step3ViewModel;
                        step3ViewModel.Changed += new ChangedEventHandler(update);
                    }
                    // Refreshed on each entry so the candidate list reflects the current projects
                    // and the replaced user.
                    step3ViewModel.Refresh(step2ViewModel.SelectedProjects, step1ViewModel.SelectedUser);
                    elementHost1.Child = reassignWizardStep3Control;

                    var s3ResHandler = RentaZoResourceManager.Instance;
                    this.Text = s3ResHandler.GetString("ReplaceUserForm.Step3.Caption");
                    elementHost1.Focus();
                    break;
                case 4:
                    if (this.step4ViewModel == null)
                    {
                        // The first user is the one being replaced (step 1), and the second is the
                        // replacement (step 3).
                        this.step4ViewModel = new ReassignWizardStep4ViewModel(step1ViewModel.SelectedUser, step3ViewModel.SelectedUser, step2ViewModel.SelectedProjects);
                    }
                    
                    if (reassignWizardStep4Control == null)
                    {
                        reassignWizardStep4Control = new ReassignWizardStep4Control();
                        // No Changed subscription here, because step 4 has nothing that enables or
                        // disables Next.
                        reassignWizardStep4Control.DataContext = this.step4ViewModel;
                    }
                    elementHost1.Child = reassignWizardStep4Control;

                    var resHandler = RentaZoResourceManager.Instance;
                    this.Text = resHandler.GetString("ReplaceUserForm.Step4.Caption");
                    elementHost1.Focus();
                    break;
            }
            update();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            doStep(false);
        }

        /// <summary>
        /// Sets button states for the current step. States a step does not touch carry over:
        /// Reassign stays hidden from step 1 until step 4.
        /// </summary>
        private void update()
        {
            switch (step)
            {
                case 1:
                    btnNext.Enabled = step1ViewModel.SelectedUser != null;
                    btnBack.Visible = false;
                    btnReassign.Visible = false;
                    break;
                case 2:
                    btnBack.Visible = true;
                    btnNext.Enabled = step2ViewModel.SelectedProjects.Any();
                    break;
                case 3:
                    btnNext.Enabled = step3ViewModel.SelectedUser != null;
                    break;
                case 4:
                    btnBack.Visible = btnNext.Visible = false;
                    btnReassign.Visible = true;
                    // Lines up Reassign's right edge with the now hidden Next button. With the
                    // designer layout, 496 - 108 gives Left 388.
                    btnReassign.Left = btnNext.Right - btnReassign.Width;
                    break;
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            doStep(true);
        }

        private void btnReassign_Click(object sender, EventArgs e)
        {
            // One ProjectAndRole per selected project, so a project selected under two roles
            // produces two entries.
            var projectRoles = new List<ProjectAndRole>();
            foreach (var project in step2ViewModel.SelectedProjects)
            {
                projectRoles.Add(new ProjectAndRole(project.ProjectGuid, project.Role));
            }

            var replaceParams = new ReplaceUserParams(step1ViewModel.SelectedUser.Sid, step3ViewModel.SelectedUser.Sid, projectRoles);

            ReplaceUserClientJob<IGuiContextProgressForm> monitoringJob = new ReplaceUserClientJob<IGuiContextProgressForm>(serverUrl, replaceParams);
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(monitoringJob, this);

            // Set after the progress-form call returns.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Reassign-work.html");
        }

        /// <summary>
        /// F1 reaches this handler from any child control because the designer sets KeyPreview.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                this.btnHelp_Click(this, EventArgs.Empty);
            }
        }
    }
}
