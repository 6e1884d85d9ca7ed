using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.LanguageTerminal.User;

namespace RentaZo.Controls.LanguageTerminal
{
	/// <summary>
	/// The language terminal account wizard (in no part; written from its caller, 120's
	/// DashboardUpdatesLicensesControl, and the pages it hosts): sign in with an existing account,
	/// forget the stored one, or register a new account, confirm it from the e-mail and sign in.
	/// A successful sign-in stores the account in the user's LT preferences (UserDataStore) and
	/// closes with OK. 160's LT configuration page opens it for registering a new user only
	/// (InitializeForSANewUserRegistration) and reads the registered NewUserName.
	/// </summary>
	public class LanguageTerminalAccountWizardForm : Form
	{
		private readonly Header header = new Header();
		private readonly Panel pagePanel = new Panel();
		private readonly Button btnBack = new Button();
		private readonly Button btnNext = new Button();
		private readonly Button btnCancel = new Button();

		private readonly LTOperationSelectorControl selectorPage = new LTOperationSelectorControl();
		private readonly LTAccountDetailsControl detailsPage = new LTAccountDetailsControl();
		private readonly LTConfirmationControl confirmationPage = new LTConfirmationControl();
		private readonly LTOperationResultControl resultPage = new LTOperationResultControl();

		private readonly bool credentialAlreadyExists;
		private bool saNewUserRegistration;
		private Control currentPage;

		public LanguageTerminalAccountWizardForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("LanguageTerminalAccountWizard.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(560, 420);

			header.Dock = DockStyle.Top;
			header.Height = 64;
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			btnNext.Text = RentaZoResourceManager.Instance.GetString("Common.Next");
			btnBack.Text = RentaZoResourceManager.Instance.GetString("Common.Back");
			btnCancel.Location = new Point(470, 8);
			btnNext.Location = new Point(385, 8);
			btnBack.Location = new Point(300, 8);
			btnCancel.DialogResult = DialogResult.Cancel;
			buttons.Controls.AddRange(new Control[] { btnBack, btnNext, btnCancel });
			pagePanel.Dock = DockStyle.Fill;
			Controls.Add(pagePanel);
			Controls.Add(buttons);
			Controls.Add(header);
			CancelButton = btnCancel;

			btnNext.Click += btnNext_Click;
			btnBack.Click += btnBack_Click;
			FormClosing += (s, e) => LanguageTerminalAccountManager.Instance.CancelPendingRequest();

			ILanguageTerminalUserData userData = UserDataStore.Load();
			credentialAlreadyExists = userData != null && userData.IsSet();
			selectorPage.Initialize(credentialAlreadyExists);
			showPage(selectorPage);
		}

		/// <summary>
		/// Starts at the new account's details; the registered user is not signed in here.
		/// </summary>
		public void InitializeForSANewUserRegistration()
		{
			saNewUserRegistration = true;
			detailsPage.BackIsEnabled = false;
			showPage(detailsPage);
		}

		/// <summary>
		/// The user name registered in the new user registration mode.
		/// </summary>
		public string NewUserName { get; private set; }

		private void showPage(Control page)
		{
			pagePanel.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pagePanel.Controls.Add(page);
			currentPage = page;
			(page as ILanguageTerminalAccountWizardControl)?.SetWizardHeaderTexts(header);
			updateButtons();
		}

		private void updateButtons()
		{
			ILanguageTerminalAccountWizardControl wizardPage = currentPage as ILanguageTerminalAccountWizardControl;
			bool busy = LanguageTerminalAccountManager.Instance.IsPendingRequest;
			btnBack.Enabled = !busy && (wizardPage != null ? wizardPage.BackIsEnabled : detailsPage.BackIsEnabled);
			btnCancel.Enabled = wizardPage == null || wizardPage.CancelIsEnabled;
			btnNext.Enabled = !busy;
			btnNext.Text = RentaZoResourceManager.Instance.GetString(wizardPage != null && wizardPage.IsLastPage ? "Common.Finish" : "Common.Next");
		}

		private void showResult(LTOperationResultControl.DisplayMode mode)
		{
			resultPage.Initialize(mode);
			showPage(resultPage);
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			if (currentPage == detailsPage)
			{
				showPage(selectorPage);
			}
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			if (currentPage == resultPage)
			{
				if (resultPage.OpenUserProfile)
				{
					LTHelper.OpenAuthenticatedPageInBrowser(UserServiceWrapper.UserLinks.Profile);
				}
				DialogResult = DialogResult.OK;
				Close();
				return;
			}
			if (currentPage == selectorPage)
			{
				if (!selectorPage.ConfigurationIsValid)
				{
					return;
				}
				if (!selectorPage.CreateNewOrForgetAccount)
				{
					selectorPage.ShowProgress();
					login(selectorPage.EMailAddress, selectorPage.Password, result =>
					{
						selectorPage.HideProgress();
						if (result.IsSuccess)
						{
							showResult(credentialAlreadyExists ? LTOperationResultControl.DisplayMode.Change : LTOperationResultControl.DisplayMode.Login);
						}
						else
						{
							showError(result.Exception);
						}
					});
				}
				else if (credentialAlreadyExists)
				{
					UserDataStore.ClearCredentials();
					showResult(LTOperationResultControl.DisplayMode.Forget);
				}
				else
				{
					detailsPage.BackIsEnabled = true;
					showPage(detailsPage);
				}
				return;
			}
			if (currentPage == detailsPage)
			{
				if (!detailsPage.ConfigurationIsValid)
				{
					return;
				}
				detailsPage.ShowProgress();
				LanguageTerminalAccountManager.Instance.RegisterAccount(detailsPage.UserName, detailsPage.EMailAddress, detailsPage.Password,
					detailsPage.FirstName, detailsPage.LastName, result =>
					{
						detailsPage.HideProgress();
						if (result.IsSuccess)
						{
							showPage(confirmationPage);
						}
						else
						{
							showError(result.Exception);
						}
					});
				updateButtons();
				return;
			}
			if (currentPage == confirmationPage)
			{
				if (saNewUserRegistration)
				{
					NewUserName = detailsPage.UserName;
					showResult(LTOperationResultControl.DisplayMode.RegisterInSA);
					return;
				}
				// The account is confirmed from the link of the e-mail; signing in with the new
				// account's details shows whether that has happened.
				confirmationPage.ShowProgress();
				login(detailsPage.EMailAddress, detailsPage.Password, result =>
				{
					confirmationPage.HideProgress();
					if (result.IsSuccess)
					{
						showResult(LTOperationResultControl.DisplayMode.Register);
					}
					else
					{
						confirmationPage.ShowErrorMessage();
						updateButtons();
					}
				});
			}
		}

		/// <summary>
		/// Signs in and, on success, stores the account (the clients, subjects and settings of the
		/// stored data kept) before the callback runs.
		/// </summary>
		private void login(string emailAddress, string password, Action<LoginResult> done)
		{
			LanguageTerminalAccountManager.Instance.Login(emailAddress, password, result =>
			{
				if (result.IsSuccess)
				{
					LanguageTerminalUserData old = UserDataStore.Load() as LanguageTerminalUserData;
					LanguageTerminalUserData data = new LanguageTerminalUserData();
					if (old != null)
					{
						data.Clients = old.Clients;
						data.Subjects = old.Subjects;
						data.CreateLTProject = old.CreateLTProject;
					}
					data.UserName = result.UserName;
					data.Password = password;
					data.UserFullName = result.UserName;
					UserDataStore.Save(data);
				}
				done(result);
				updateButtons();
			});
			updateButtons();
		}

		private void showError(Exception ex)
		{
			updateButtons();
			MessageBox.Show(this, ex != null ? ex.Message : string.Empty, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The wizard's header: the pages set its title and messages.
		/// </summary>
		private class Header : Wizard.WizardHeader
		{
		}
	}
}
