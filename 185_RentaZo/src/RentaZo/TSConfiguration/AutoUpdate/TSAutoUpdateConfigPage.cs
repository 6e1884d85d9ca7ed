/*
 * Loads the singleton auto-update settings into this page, lets the user choose whether and how
 * updates are checked, and writes the choices back on apply while keeping a Windows Task Scheduler
 * task in step with them. onInit reads TSAutoUpdateConfig.Instance and looks for an existing
 * scheduled task to decide between automatic and manual scheduling. Control events go through
 * updateControlStates and setChanged, and schedule-related events also raise scheduleChanged.
 * onApply validates e-mail settings in e-mail mode, rebuilds the task only when scheduleChanged is
 * set, and then saves the config.
 */
using System;
using Bridarix.Utils.GUI;
using System.Windows.Forms;
using System.Net.Mail;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Microsoft.Win32.TaskScheduler;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Utils.Gui;
using System.IO;

namespace RentaZo.TSConfiguration.AutoUpdate
{
	/// <summary>
	/// Summary description for TSAutoUpdateConfigPage.
	/// </summary>
	public class TSAutoUpdateConfigPage:
		Controls.ConfigPageBase2
	{
		#region Instances

		/// <summary>
		/// Set by the schedule radios and the schedule control; onApply deletes and recreates the
		/// scheduled task only while this is true.
		/// </summary>
		private bool scheduleChanged = false;

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.RadioButton rbSendEmail;
		private System.Windows.Forms.RadioButton rbAutoInstall;
		private System.Windows.Forms.CheckBox chkAutoUpdateEnable;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbSchedule;
		private System.Windows.Forms.GroupBox gbBehavior;
		private System.Windows.Forms.Label lblAdminRequired;
		private System.Windows.Forms.Label lblWin2003Scheduler;
		private RentaZo.Controls.ScheduledTask.ScheduleTaskControl scheduleControl;
		private RentaZo.Controls.EmailSmtpConfigurationControl emailConfigControl;
		private RadioButton rbScheduleAuto;
		private RadioButton rbScheduleManual;
		private TextBox tbNotifEmailAddress;
		private Label lblNotifEmailAddress;
		private ErrorProvider errorProvider;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.rbSendEmail = new System.Windows.Forms.RadioButton();
            this.rbAutoInstall = new System.Windows.Forms.RadioButton();
            this.chkAutoUpdateEnable = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbSchedule = new System.Windows.Forms.GroupBox();
            this.rbScheduleAuto = new System.Windows.Forms.RadioButton();
            this.lblWin2003Scheduler = new System.Windows.Forms.Label();
            this.rbScheduleManual = new System.Windows.Forms.RadioButton();
            this.lblAdminRequired = new System.Windows.Forms.Label();
            this.scheduleControl = new RentaZo.Controls.ScheduledTask.ScheduleTaskControl();
            this.gbBehavior = new System.Windows.Forms.GroupBox();
            this.tbNotifEmailAddress = new System.Windows.Forms.TextBox();
            this.lblNotifEmailAddress = new System.Windows.Forms.Label();
            this.emailConfigControl = new RentaZo.Controls.EmailSmtpConfigurationControl();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.gbSchedule.SuspendLayout();
            this.gbBehavior.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // rbSendEmail
            // 
            this.rbSendEmail.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSendEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbSendEmail.Location = new System.Drawing.Point(268, 20);
            this.rbSendEmail.Name = "rbSendEmail";
            this.rbSendEmail.Size = new System.Drawing.Size(500, 20);
            this.rbSendEmail.TabIndex = 2;
            this.rbSendEmail.Text = "Send e-mail when an update is available";
            this.rbSendEmail.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbSendEmail.UseVisualStyleBackColor = true;
            this.rbSendEmail.CheckedChanged += new System.EventHandler(this.onControlChanged);
            // 
            // rbAutoInstall
            // 
            this.rbAutoInstall.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAutoInstall.Checked = true;
            this.rbAutoInstall.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbAutoInstall.Location = new System.Drawing.Point(8, 20);
            this.rbAutoInstall.Name = "rbAutoInstall";
            this.rbAutoInstall.Size = new System.Drawing.Size(248, 32);
            this.rbAutoInstall.TabIndex = 3;
            this.rbAutoInstall.TabStop = true;
            this.rbAutoInstall.Text = "Automatically install updates";
            this.rbAutoInstall.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAutoInstall.UseVisualStyleBackColor = true;
            this.rbAutoInstall.CheckedChanged += new System.EventHandler(this.onControlChanged);
            // 
            // chkAutoUpdateEnable
            // 
            this.chkAutoUpdateEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.chkAutoUpdateEnable.Location = new System.Drawing.Point(4, 4);
            this.chkAutoUpdateEnable.Name = "chkAutoUpdateEnable";
            this.chkAutoUpdateEnable.Size = new System.Drawing.Size(556, 24);
            this.chkAutoUpdateEnable.TabIndex = 4;
            this.chkAutoUpdateEnable.Text = "C&heck for updates periodically";
            this.chkAutoUpdateEnable.UseVisualStyleBackColor = true;
            this.chkAutoUpdateEnable.CheckedChanged += new System.EventHandler(this.onControlChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(24, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 72);
            this.label1.TabIndex = 4;
            this.label1.Text = "Running rentaZo instances will be closed automatically when an update is available." +
    "";
            // 
            // gbSchedule
            // 
            this.gbSchedule.Controls.Add(this.rbScheduleAuto);
            this.gbSchedule.Controls.Add(this.lblWin2003Scheduler);
            this.gbSchedule.Controls.Add(this.rbScheduleManual);
            this.gbSchedule.Controls.Add(this.lblAdminRequired);
            this.gbSchedule.Controls.Add(this.scheduleControl);
            this.gbSchedule.Enabled = false;
            this.gbSchedule.Location = new System.Drawing.Point(4, 32);
            this.gbSchedule.Name = "gbSchedule";
            this.gbSchedule.Size = new System.Drawing.Size(776, 156);
            this.gbSchedule.TabIndex = 6;
            this.gbSchedule.TabStop = false;
            this.gbSchedule.Text = "Update schedule";
            // 
            // rbScheduleAuto
            // 
            this.rbScheduleAuto.Checked = true;
            this.rbScheduleAuto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbScheduleAuto.Location = new System.Drawing.Point(8, 44);
            this.rbScheduleAuto.Name = "rbScheduleAuto";
            this.rbScheduleAuto.Size = new System.Drawing.Size(576, 20);
            this.rbScheduleAuto.TabIndex = 4;
            this.rbScheduleAuto.TabStop = true;
            this.rbScheduleAuto.Text = "Schedule the task for me";
            this.rbScheduleAuto.UseVisualStyleBackColor = true;
            this.rbScheduleAuto.CheckedChanged += new System.EventHandler(this.scheduleControl_Changed);
            // 
            // lblWin2003Scheduler
            // 
            this.lblWin2003Scheduler.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblWin2003Scheduler.Location = new System.Drawing.Point(584, 16);
            this.lblWin2003Scheduler.Name = "lblWin2003Scheduler";
            this.lblWin2003Scheduler.Size = new System.Drawing.Size(188, 72);
            this.lblWin2003Scheduler.TabIndex = 0;
            this.lblWin2003Scheduler.Text = "Automatic scheduling not available; Windows 2003 requires account password to sch" +
    "edule the task.";
            this.lblWin2003Scheduler.Visible = false;
            // 
            // rbScheduleManual
            // 
            this.rbScheduleManual.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbScheduleManual.Location = new System.Drawing.Point(8, 20);
            this.rbScheduleManual.Name = "rbScheduleManual";
            this.rbScheduleManual.Size = new System.Drawing.Size(576, 20);
            this.rbScheduleManual.TabIndex = 3;
            this.rbScheduleManual.Text = "Manually schedule auto-update using Task Scheduler";
            this.rbScheduleManual.UseVisualStyleBackColor = true;
            this.rbScheduleManual.CheckedChanged += new System.EventHandler(this.scheduleControl_Changed);
            // 
            // lblAdminRequired
            // 
            this.lblAdminRequired.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblAdminRequired.Location = new System.Drawing.Point(584, 16);
            this.lblAdminRequired.Name = "lblAdminRequired";
            this.lblAdminRequired.Size = new System.Drawing.Size(188, 60);
            this.lblAdminRequired.TabIndex = 0;
            this.lblAdminRequired.Text = "Administrator privileges are required to configure the scheduled update task.";
            this.lblAdminRequired.Visible = false;
            // 
            // scheduleControl
            // 
            this.scheduleControl.Location = new System.Drawing.Point(28, 68);
            this.scheduleControl.Name = "scheduleControl";
            this.scheduleControl.Size = new System.Drawing.Size(556, 83);
            this.scheduleControl.TabIndex = 2;
            this.scheduleControl.Changed += new System.EventHandler(this.scheduleControl_Changed);
            // 
            // gbBehavior
            // 
            this.gbBehavior.Controls.Add(this.rbAutoInstall);
            this.gbBehavior.Controls.Add(this.tbNotifEmailAddress);
            this.gbBehavior.Controls.Add(this.lblNotifEmailAddress);
            this.gbBehavior.Controls.Add(this.emailConfigControl);
            this.gbBehavior.Controls.Add(this.rbSendEmail);
            this.gbBehavior.Controls.Add(this.label1);
            this.gbBehavior.Enabled = false;
            this.gbBehavior.Location = new System.Drawing.Point(4, 192);
            this.gbBehavior.Name = "gbBehavior";
            this.gbBehavior.Size = new System.Drawing.Size(776, 348);
            this.gbBehavior.TabIndex = 6;
            this.gbBehavior.TabStop = false;
            this.gbBehavior.Text = "Automatic updates";
            // 
            // tbNotifEmailAddress
            // 
            this.tbNotifEmailAddress.Location = new System.Drawing.Point(404, 44);
            this.tbNotifEmailAddress.Name = "tbNotifEmailAddress";
            this.tbNotifEmailAddress.Size = new System.Drawing.Size(356, 20);
            this.tbNotifEmailAddress.TabIndex = 8;
            this.tbNotifEmailAddress.TextChanged += new System.EventHandler(this.onControlChanged);
            // 
            // lblNotifEmailAddress
            // 
            this.lblNotifEmailAddress.Location = new System.Drawing.Point(280, 44);
            this.lblNotifEmailAddress.Name = "lblNotifEmailAddress";
            this.lblNotifEmailAddress.Size = new System.Drawing.Size(124, 20);
            this.lblNotifEmailAddress.TabIndex = 7;
            this.lblNotifEmailAddress.Text = "Address";
            this.lblNotifEmailAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // emailConfigControl
            // 
            this.emailConfigControl.Location = new System.Drawing.Point(280, 68);
            this.emailConfigControl.Name = "emailConfigControl";
            this.emailConfigControl.Size = new System.Drawing.Size(488, 273);
            this.emailConfigControl.TabIndex = 6;
            this.emailConfigControl.Changed += new System.EventHandler(this.onControlChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // TSAutoUpdateConfigPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbBehavior);
            this.Controls.Add(this.gbSchedule);
            this.Controls.Add(this.chkAutoUpdateEnable);
            this.Name = "TSAutoUpdateConfigPage";
            this.Size = new System.Drawing.Size(784, 552);
            this.gbSchedule.ResumeLayout(false);
            this.gbBehavior.ResumeLayout(false);
            this.gbBehavior.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// InitializeComponent must run first, because SetAllTexts localizes controls that already
		/// exist.
		/// </summary>
		public TSAutoUpdateConfigPage()
			: base()
		{
			InitializeComponent();

			ControlLocalizerBase.ControlLocalizer.SetAllTexts (
				System.Reflection.Assembly.GetExecutingAssembly(), this);

			AskUserToConfirmLeavingPageIfChanged = true;
			AlwaysInitMode = true;

			RentaZo.Common.DesignHelper.IsDesigning();
		}

		#region Required overrides

		protected override bool onInit()
		{
			// Setting Checked here fires onControlChanged, which also sets the enabled state of
			// both group boxes.
			chkAutoUpdateEnable.Checked = TSAutoUpdateConfig.Instance.AutoUpdateEnabled;

			if (TSAutoUpdateConfig.Instance.Schedule != null)
			{
				scheduleControl.Value = TSAutoUpdateConfig.Instance.Schedule;
			}

			// Without administrator rights the schedule cannot be edited from this page, so manual
			// scheduling is selected and the automatic option is disabled.
			if (!SystemAdminRoleHelper.IsAdministrator)
			{
				lblAdminRequired.Visible = true;
				scheduleControl.Enabled = false;
				rbScheduleAuto.Enabled = false;
				rbScheduleManual.Checked = true;
			}
			else
			{
				lblAdminRequired.Visible = false;
				rbScheduleAuto.Enabled = true;

				bool bScheduled = false;

				// Check if Task Scheduler supports multiple tasks; if not, the auto-schedule option is disabled.
				bool supportsMultipleTasks = true;
				using (TaskService ts = new TaskService())
				{
					// Engines below 1.2 get automatic scheduling disabled and manual scheduling
					// forced.
					if (ts.HighestSupportedVersion < new System.Version(1, 2))
						supportsMultipleTasks = false;

					// The task name is used as a regex filter over the root folder; any match
					// counts as an existing task.
					TaskCollection taskCollection =
						ts.RootFolder.GetTasks(new Regex(AppDefines.TSAutoUpdateScheduledTaskName));
					if (taskCollection.Count > 0)
						bScheduled = true;
				}

				if (!supportsMultipleTasks)
				{
					lblWin2003Scheduler.Visible = true;
					scheduleControl.Enabled = false;
					rbScheduleAuto.Enabled = false;
					rbScheduleManual.Checked = true;
				}
				else
				{
					lblWin2003Scheduler.Visible = false;
				}

				// Whether the task exists, not the saved Schedule, decides which scheduling radio
				// starts out checked.
				if (bScheduled)
				{
					scheduleControl.Enabled = true;
					rbScheduleAuto.Checked = true;
				}
				else
				{
					scheduleControl.Enabled = false;
					rbScheduleManual.Checked = true;
				}
			}

			// A null address is shown as an empty box.
			tbNotifEmailAddress.Text = TSAutoUpdateConfig.Instance.EmailAddress ?? "";

			if (TSAutoUpdateConfig.Instance.EmailNotificationSettings != null)
			{
				emailConfigControl.Value = TSAutoUpdateConfig.Instance.EmailNotificationSettings;
			}

			if (TSAutoUpdateConfig.Instance.UpdateMode == TSAutoUpdateConfig.AutoUpdateModes.AutoUpdate)
			{
				rbAutoInstall.Checked = true;
			}
			else
			{
				rbSendEmail.Checked = true;
			}

			// The Checked assignments above fire scheduleControl_Changed; clearing the flag here
			// keeps that loading from counting as a user edit.
			scheduleChanged = false;

			return true;
		}

		/// <summary>
		/// Empty input is rejected up front; otherwise the address is valid exactly when the
		/// MailAddress constructor accepts it, and any exception means invalid.
		/// </summary>
		private bool isEmailValid(string email)
		{
			if (email.Equals(string.Empty))
				return false;

			try
			{
				new MailAddress(email);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returning false stops the apply before anything is saved. E-mail checks run only when
		/// e-mail notification is selected.
		/// </summary>
		protected override bool onApply()
		{
			if (rbSendEmail.Checked)
			{
				if (!(emailConfigControl.IsSettingsValid()))
				{
					return false;
				}

				if (!isEmailValid(tbNotifEmailAddress.Text))
				{
					// The address label's own text is used as the error message.
					errorProvider.SetError(tbNotifEmailAddress, lblNotifEmailAddress.Text);
					return false;
				}

				// Clears any error marker left by an earlier failed apply.
				errorProvider.SetError(tbNotifEmailAddress, "");
			}

			using (TaskService ts = new TaskService())
			{
				if (scheduleChanged)
				{
					// First remove scheduled tasks
					TaskCollection taskCollection =
						ts.RootFolder.GetTasks(new Regex(AppDefines.TSAutoUpdateScheduledTaskName));
					// The old task is removed first, so disabling updates or switching to manual
					// scheduling leaves no task behind.
					if (taskCollection.Count > 0)
					{
						ts.RootFolder.DeleteTask(AppDefines.TSAutoUpdateScheduledTaskName, true);
					}

					if (chkAutoUpdateEnable.Checked && rbScheduleAuto.Checked)
					{
						// Create new scheduled task
						TaskDefinition taskDefinition = ts.NewTask();

						if (ts.HighestSupportedVersion < new System.Version(1, 2))
						{
							taskDefinition.Settings.RunOnlyIfLoggedOn = false;
						}

						taskDefinition.RegistrationInfo.Author = WindowsIdentity.GetCurrent().Name;
						taskDefinition.RegistrationInfo.Description = AppDefines.TSAutoUpdateScheduledTaskName;
						taskDefinition.Settings.DisallowStartIfOnBatteries = false;
						taskDefinition.Settings.RunOnlyIfNetworkAvailable = false;
						taskDefinition.Settings.StopIfGoingOnBatteries = false;

						Schedule s = scheduleControl.Value;

						if (s.Repeat == Schedule.Period.Daily)
						{
							taskDefinition.Triggers.Add(new DailyTrigger((short)s.DayRecurFrequency) { StartBoundary = s.Start });
						}
						else if(s.Repeat == Schedule.Period.Weekly)
						{
							// WeekOnDays holds indices 0 to 6 for Monday to Sunday; for example
							// {0, 4} gives Monday | Friday.
							DaysOfTheWeek dayFlags = 0;
							if (s.WeekOnDays.Contains((byte)0)) dayFlags |= DaysOfTheWeek.Monday;
							if (s.WeekOnDays.Contains((byte)1)) dayFlags |= DaysOfTheWeek.Tuesday;
							if (s.WeekOnDays.Contains((byte)2)) dayFlags |= DaysOfTheWeek.Wednesday;
							if (s.WeekOnDays.Contains((byte)3)) dayFlags |= DaysOfTheWeek.Thursday;
							if (s.WeekOnDays.Contains((byte)4)) dayFlags |= DaysOfTheWeek.Friday;
							if (s.WeekOnDays.Contains((byte)5)) dayFlags |= DaysOfTheWeek.Saturday;
							if (s.WeekOnDays.Contains((byte)6)) dayFlags |= DaysOfTheWeek.Sunday;

							taskDefinition.Triggers.Add
							(
								new WeeklyTrigger(dayFlags, (short)s.WeekRecurFrequency) { StartBoundary = s.Start }
							);
						}
						else if (s.Repeat == Schedule.Period.Monthly)
						{
							// Fires in every month on the listed days; for example MonthOnDays {1,
							// 15} becomes DaysOfMonth [1, 15].
							taskDefinition.Triggers.Add
							(
								new MonthlyTrigger(1, MonthsOfTheYear.AllMonths)
								{
									DaysOfMonth = (from i in s.MonthOnDays
												   select (int)i).ToArray(),
									StartBoundary = s.Start
								}
							);
						}
						else
						{
							// Any other Repeat value escapes onApply as an exception before the
							// config is saved.
							throw new NotImplementedException();
						}

						taskDefinition.Actions.Add
						(
							new ExecAction
							(
								Path.Combine(Common.Application.InstallationDirectory.Get(), "RentaZo.TSAutoUpdate.exe")
							)
						);

						// The task is registered for the current account with S4U logon, so no
						// password is stored.
						ts.RootFolder.RegisterTaskDefinition
						(
							path: AppDefines.TSAutoUpdateScheduledTaskName,
							definition: taskDefinition,
							createType: TaskCreation.CreateOrUpdate,
							// The identity's Name is its account name (DOMAIN\user), as the SID translated to an
							// NTAccount gives it; Mono has no WindowsIdentity.User.
							userId: WindowsIdentity.GetCurrent().Name,
							password: null,
							logonType: TaskLogonType.S4U,
							sddl: null
						);
					}
				}
			}

			TSAutoUpdateConfig.Instance.AutoUpdateEnabled = chkAutoUpdateEnable.Checked;
			// A schedule is stored only for automatic scheduling; manual scheduling stores null.
			if (rbScheduleAuto.Checked)
			{
				TSAutoUpdateConfig.Instance.Schedule = scheduleControl.Value;
			}
			else
			{
				TSAutoUpdateConfig.Instance.Schedule = null;
			}

			// The e-mail settings and address are saved whichever update mode is chosen.
			TSAutoUpdateConfig.Instance.EmailNotificationSettings = emailConfigControl.Value;
			TSAutoUpdateConfig.Instance.EmailAddress = tbNotifEmailAddress.Text;
			TSAutoUpdateConfig.Instance.UpdateMode = rbAutoInstall.Checked ?
				TSAutoUpdateConfig.AutoUpdateModes.AutoUpdate : TSAutoUpdateConfig.AutoUpdateModes.EmailNotification;
			TSAutoUpdateConfig.Instance.Save();

			// The manual-scheduling notice appears only after a schedule change in this session,
			// once the config has been saved.
			if (rbScheduleManual.Checked && scheduleChanged)
			{
				MessageBox.Show
				(
					ParentForm,
					RentaZoResourceManager.Instance.GetString("TerminalServerConfigurator.AutoUpdate.Schedule.ManualSchedule.Text"),
					RentaZoResourceManager.Instance.GetString("TerminalServerConfigurator.AutoUpdate.Schedule.ManualSchedule.Caption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Information
				);
			}

			return true;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Handles every non-schedule control, so a change refreshes enabled states and marks the
		/// page dirty without touching the scheduled task.
		/// </summary>
		private void onControlChanged(object sender, EventArgs e)
		{
			updateControlStates();
			setChanged();
		}

		private void scheduleControl_Changed(object sender, EventArgs e)
		{
			scheduleChanged = true;
			updateControlStates();
			setChanged();
		}

		#endregion

		#region Private functions

		/// <summary>
		/// The master checkbox enables both group boxes together; the e-mail settings and the
		/// schedule control each follow their own radio button.
		/// </summary>
		private void updateControlStates()
		{
			gbBehavior.Enabled = gbSchedule.Enabled = chkAutoUpdateEnable.Checked;

			emailConfigControl.Enabled = rbSendEmail.Checked;

			scheduleControl.Enabled = rbScheduleAuto.Checked;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
