/*
 * Runs an OIDC sign-in for a desktop app: Login opens a modal wait form on the UI thread and
 * starts the login in the system browser. A BackgroundWorker then polls the server for the status
 * of a freshly generated LoginId. When polling ends, the completion handler raises
 * Authentication_Completed, which closes the wait form with that status. Login maps the status to
 * a LoginResult, which can go through a create-or-migrate user dialog loop. Authenticate must set
 * LoginId before the worker starts, because the poller and every later Login call read it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography;
using RentaZo.Security;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.Login.Oidc;
using Bridarix.Utils;

namespace RentaZo.Controls.Security.Oidc
{
	/// <summary>
	/// Provider for OIDC login for desktop applications
	/// </summary>
	public class OidcLoginDesktopClient : IOidcLoginDesktopClient
	{
		private readonly OidcLoginClient oidcLoginClient;
		private readonly BackgroundWorker backgroundWorker;
		/// <summary>
		/// Upper bound for polling; with a 100 ms sleep per round this is at most about 6000 status
		/// requests before giving up.
		/// </summary>
		private readonly TimeSpan authenticationTimeout = TimeSpan.FromMinutes(10);

		public event AuthenticationCompletedEventHandler Authentication_Completed;
		/// <summary>
		/// Set anew by each Authenticate call; only its hash goes into the browser URL, while the
		/// plain value is used for polling and the server Login calls.
		/// </summary>
		public string LoginId { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public OidcLoginDesktopClient(OidcLoginClient oidcLoginClient)
		{
			this.oidcLoginClient = oidcLoginClient ?? throw new ArgumentNullException(nameof(oidcLoginClient));
			this.backgroundWorker = new BackgroundWorker();
			this.backgroundWorker.DoWork += WaitForOidcAuthenticationStatus;
			this.backgroundWorker.RunWorkerCompleted += OidcAuthenticationStatusCompleted;
			this.backgroundWorker.WorkerSupportsCancellation = true;
		}
		public bool IsOidcLoginEnabled()
		{
			return oidcLoginClient.ServerLoginInfo.IsOidcLoginEnabled;
		}

		/// <inheritdoc />
		public LoginResult Login()
		{
			DialogResult dialogResult = DialogResult.None;
			OidcAuthenticationStatus oidcAuthenticationStatus = OidcAuthenticationStatus.NotSet;

			Form formToOpen = System.Windows.Forms.Application.OpenForms[0];
			// Runs on the thread of the first open form, so the modal dialog has a UI-thread
			// owner; Invoke blocks until ShowDialog returns, which is why the locals captured here
			// are safe to read afterwards.
			formToOpen.Invoke(new Action(() =>
			{
				var form = new WaitAuthenticationForm<OidcAuthenticationStatus>()
				{
					Owner = System.Windows.Forms.Application.OpenForms[0]
				};
				// The worker's completed event is raised on the UI thread that started it, so
				// LoginSuccess can set DialogResult and close the dialog directly.
				Authentication_Completed += (s, args) =>
				{
					form.LoginSuccess(args);
				};
				// Started before ShowDialog, so the browser opens and polling runs while the
				// dialog blocks.
				Authenticate();
				dialogResult = form.ShowDialog();
				oidcAuthenticationStatus = form.AuthenticationResult;
			}));

			OidcLoginResult oidcLoginResult = null;
			switch (dialogResult)
			{
				case DialogResult.OK:
					oidcLoginResult = GetOidcLoginResult(oidcAuthenticationStatus);
					break;
				case DialogResult.Cancel:
					// Cancel comes from the form's button while polling may still be running;
					// CancelAsync only sets a flag that the poll loop checks between requests.
					if (backgroundWorker.IsBusy)
					{
						backgroundWorker.CancelAsync();
					}
					oidcLoginResult = new OidcLoginResult(AuthenticationResult.RestoreUserCancelled, null);
					break;
				default:
					throw new InvalidOperationException("Unhandled OIDC login authentication result exception.");
			}

			return new LoginResult(oidcLoginResult.AuthenticationResult, oidcLoginResult.SecurityUserInfo,
				LoginMode.OIDC, oidcLoginClient.ServerLoginInfo.ServerVersion, oidcLoginClient.ServerLoginInfo.MinClientVersion,
				oidcLoginClient.ServerLoginInfo.IsCloudServer,
				oidcLoginClient.ServerLoginInfo.LoginTicket.ServerPublicKey);
		}

		/// <summary>
		/// Returns with OIDC login result
		/// </summary>
		private OidcLoginResult GetOidcLoginResult(OidcAuthenticationStatus oidcAuthenticationStatus)
		{
			OidcLoginResult oidcLoginResult = null;

			switch (oidcAuthenticationStatus)
			{
				// NotSet here means polling ended without an answer (timeout or manual cancel),
				// and SystemError means it threw; both are reported as a user cancel.
				case OidcAuthenticationStatus.NotSet:
				case OidcAuthenticationStatus.SystemError:
					oidcLoginResult = new OidcLoginResult(AuthenticationResult.RestoreUserCancelled, null);
					break;
				case OidcAuthenticationStatus.CreateUserRequested:
				case OidcAuthenticationStatus.MigrateUserRequested:
					oidcLoginResult = oidcLoginClient.Login(LoginId, null, null);
					break;
				case OidcAuthenticationStatus.UserRemoved:
					oidcLoginResult = new OidcLoginResult(AuthenticationResult.UserDeleted, null);
					break;
				case OidcAuthenticationStatus.UserBlocked:
					oidcLoginResult = new OidcLoginResult(AuthenticationResult.UserBlocked, null);
					break;
				case OidcAuthenticationStatus.UserNotInLicense:
					oidcLoginResult = new OidcLoginResult(AuthenticationResult.UserNotInLicense, null);
					break;
				case OidcAuthenticationStatus.UserAlreadyConnected:
					// Shows a modal dialog, so it is marshalled back to the UI thread.
					System.Windows.Forms.Application.OpenForms[0].Invoke(new Action(() =>
						{
							oidcLoginResult = ShowMigrateCreateUser();
						}));
					break;
				default:
					throw new InvalidOperationException($"Unhandled OidcAuthencticationStatus value: {oidcAuthenticationStatus}");
			}
			return oidcLoginResult;
		}

		private OidcLoginResult ShowMigrateCreateUser()
		{
			OidcLoginResult loginResult;

			CreateUpdateUserForm createUpdateUserForm = new CreateUpdateUserForm()
			{
				Owner = System.Windows.Forms.Application.OpenForms[0]
			};
			DialogResult dialogResult;
			// Shows the dialog again until the login succeeds, the user is blocked, or the user
			// cancels; any other result, such as a rejected migration, shows the same form again.
			do
			{
				dialogResult = createUpdateUserForm.ShowDialog();
				switch (dialogResult)
				{
					case DialogResult.OK:
						if (createUpdateUserForm.CreateUser)
						{
							loginResult = oidcLoginClient.Login(LoginId, null, null);
						}
						else
						{
							loginResult = MigrateUser(createUpdateUserForm);
						}
						break;
					case DialogResult.Cancel:
						loginResult = new OidcLoginResult(AuthenticationResult.RestoreUserCancelled, null);
						break;
					default:
						throw new InvalidOperationException("Unhandled OIDC login form result exception.");
				}
			} while (loginResult.AuthenticationResult != AuthenticationResult.Success &&
				loginResult.AuthenticationResult != AuthenticationResult.UserBlocked &&
				dialogResult != DialogResult.Cancel);

			return loginResult;
		}

		private OidcLoginResult MigrateUser(CreateUpdateUserForm createUpdateUserForm)
		{
			var migrateUserResult = oidcLoginClient.Login(LoginId, createUpdateUserForm.Username, createUpdateUserForm.Password);
			// The flag is set on the form whatever the result was, so if the loop shows the form
			// again, it still carries that flag.
			createUpdateUserForm.LoginError = true;
			return migrateUserResult;
		}

		private void Authenticate(CancellationTokenSource cancellationTokenSource = null)
		{
			LoginId = OidcLoginClient.GenerateLoginId();
			var loginIdHash = OidcLoginClient.GetLoginIdHash(LoginId);
			string url = oidcLoginClient.ServerLoginInfo.GetOidcLoginPageUrl(loginIdHash);

			var info = new ProcessStartInfo(url);
			info.UseShellExecute = true;
			Process.Start(info);
			// Throws if the worker is still busy from an earlier call.
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Waits for OIDC authentication status
		/// </summary>
		private void WaitForOidcAuthenticationStatus(object sender, DoWorkEventArgs e)
		{
			try
			{
				var worker = sender as BackgroundWorker;
				Stopwatch stopwatch = Stopwatch.StartNew();
				OidcAuthenticationStatus status;
				do
				{
					Log.WriteVerbose($"Calling oidcLoginClient.GetOidcAuthenticationStatus...");

					status = oidcLoginClient.GetOidcAuthenticationStatus(LoginId);
					Log.WriteVerbose($"oidcLoginClient.GetOidcAuthenticationStatus returned with the result: {status}.");

					// Any status other than NotSet is a final answer from the server and ends
					// polling.
					if (status != OidcAuthenticationStatus.NotSet)
					{
						break;
					}
					// Cancellation is checked both before and after the sleep, so a cancel is
					// noticed without waiting for another server round trip.
					if (worker.CancellationPending)
					{
						Log.WriteWarning($"WaitForOidcAuthentication cancelled manually, cancelling the login process.");
						break;
					}

					Thread.Sleep(100);
					if (stopwatch.Elapsed > authenticationTimeout)
					{
						Log.WriteWarning($"WaitForOidcAuthentication timed out, cancelling the login process.");
						break;
					}
					if (worker.CancellationPending)
					{
						Log.WriteWarning($"WaitForOidcAuthentication cancelled manually, cancelling the login process.");
						break;
					}
				}
				while (true);

				Log.WriteVerbose($"WaitForOidcAuthentication returns with the value: {status}");
				// On timeout or cancel this is still NotSet, so e.Cancel is never set and the
				// completed handler can read e.Result.
				e.Result = status;
			}
			catch (Exception ex)
			{
				Log.WriteError($"An error occured during retrieving OIDC authentication static", ex);
				// Exceptions are turned into a status here, so e.Error in the completed handler is
				// normally null.
				e.Result = OidcAuthenticationStatus.SystemError;
			}
		}

		/// <summary>
		/// Waiting process completed callback
		/// </summary>
		private void OidcAuthenticationStatusCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			OidcAuthenticationStatus status;
			if (e.Error != null)
			{
				Log.WriteError($"An error occured during OIDC authentication", e.Error);
				status = OidcAuthenticationStatus.SystemError;
			}
			else
			{
				// Converts the boxed result back to the enum by its name, ignoring case.
				status = (OidcAuthenticationStatus)Enum.Parse(typeof(OidcAuthenticationStatus), e.Result.ToString(), ignoreCase: true);
			}
			Authentication_Completed?.Invoke(this, status);
		}
	}
}
