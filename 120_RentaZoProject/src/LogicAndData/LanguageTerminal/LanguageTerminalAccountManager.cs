/*
 * Runs account registration, account confirmation and login against a web service client one at a
 * time on one shared BackgroundWorker, and reports each outcome to a callback supplied by the
 * caller. Each start method throws if the worker is busy, stores its callback, attaches its own
 * DoWork and RunWorkerCompleted handlers and starts the worker with a parameter object. The
 * matching finished handler detaches both handlers, calls the callback unless cancelled is set,
 * and then clears the callback. A single lazily created instance holds the worker, the client and
 * the shared cancelled flag.
 */
using System;
using System.ComponentModel;
using RentaZo.Common.LTService;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	class LanguageTerminalAccountManager
	{
		private BackgroundWorker worker;
		private RentaZo.Common.LanguageTerminal.RentazoWSClientEx evMemoQWSClient;
		/// <summary>
		/// Set by CancelPendingRequest and reset to false at the start of each core method on the
		/// worker thread, so a cancel made before that reset is overwritten; it suppresses the
		/// callback but does not stop the service call.
		/// </summary>
		private bool cancelled;
		private RegisterAccountFinishedDelegate registerAccountFinishedCallback;
		private ConfirmAccountFinishedDelegate confirmAccountFinishedCallback;
		private LoginFinishedDelegate loginFinishedCallback;

		private static LanguageTerminalAccountManager instance;
		public static LanguageTerminalAccountManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageTerminalAccountManager();
				}
				return instance;
			}
		}
		/// <summary>
		/// Reports whether Instance has been read at least once, without creating the instance.
		/// </summary>
		public static bool AlreadyInitialized { get { return instance != null; } }

		private LanguageTerminalAccountManager()
		{
			worker = new BackgroundWorker();
			evMemoQWSClient = RentaZo.Common.LanguageTerminal.LTServiceProvider.GetEVService(false);
		}

		public bool IsPendingRequest
		{
			get { return worker.IsBusy; }
		}

		public void CancelPendingRequest()
		{
			cancelled = true;
		}

		public void RegisterAccount(string userName,string emailAddress,string password,string firstName,string lastName
		    ,RegisterAccountFinishedDelegate finishedCallback)
		{
			// Handlers are attached per call, so this check keeps a second operation's handlers
			// from being added while another operation is still running.
			if (worker.IsBusy) throw new ApplicationException("An other operation is already running");
			registerAccountFinishedCallback = finishedCallback;
			// Detached again in registerAccountFinished, so the worker runs only the current
			// operation's core method; removal through a new delegate instance works because
			// delegate equality compares target and method.
			worker.DoWork +=new DoWorkEventHandler(registerAccountCore);
			worker.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(registerAccountFinished);
			worker.RunWorkerAsync(new RegisterAccountParams(userName,emailAddress,password,firstName,lastName));
		}

		void registerAccountCore(object sender, DoWorkEventArgs e)
		{
			RegisterAccountParams Params =  e.Argument as RegisterAccountParams;
			cancelled = false;
			evMemoQWSClient.register(Params.UserName, Params.EMailAddress, Params.Password, Params.FirstName, Params.LastName);
			// A null error marks success; an exception thrown by register skips this line and
			// arrives in the finished handler as e.Error.
			e.Result = new RegisterAccountResult(null);
		}

		void registerAccountFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			worker.DoWork -= new DoWorkEventHandler(registerAccountCore);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(registerAccountFinished);

			// When cancelled, the callback is skipped but still cleared below, so the result is
			// dropped.
			if (!cancelled)
			{
				if (e.Error == null)
				{
					registerAccountFinishedCallback((RegisterAccountResult)e.Result);
				}
				else
				{
					registerAccountFinishedCallback(new RegisterAccountResult(e.Error));
				}
			}
			registerAccountFinishedCallback = null;
		}

		public delegate void RegisterAccountFinishedDelegate(RegisterAccountResult result);

		public void ConfirmAccount(string confirmationCode, string email, ConfirmAccountFinishedDelegate finishedCallback)
		{
			if (worker.IsBusy) throw new ApplicationException("An other operation is already running");
			confirmAccountFinishedCallback = finishedCallback;
			worker.DoWork += new DoWorkEventHandler(confirmAccountCore);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(confirmAccountFinished);
			worker.RunWorkerAsync(new ConfirmAccountParams(confirmationCode, email));
		}

		void confirmAccountCore(object sender, DoWorkEventArgs e)
		{
			ConfirmAccountParams Params = e.Argument as ConfirmAccountParams;
			cancelled = false;
			bool activated = evMemoQWSClient.activate(Params.EMail, Params.ConfirmationCode);
			// The result takes the negation of activated: a true return from activate produces
			// ConfirmAccountResult(false), and a false return produces ConfirmAccountResult(true).
			if (activated)
				e.Result = new ConfirmAccountResult(false);
			else
				e.Result = new ConfirmAccountResult(true);
		}

		void confirmAccountFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			worker.DoWork -= new DoWorkEventHandler(confirmAccountCore);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(confirmAccountFinished);
			// Follows the same detach, cancel-check and clear order as registerAccountFinished.
			if (!cancelled)
			{
				if (e.Error == null)
				{
					confirmAccountFinishedCallback((ConfirmAccountResult)e.Result);
				}
				else
				{
					confirmAccountFinishedCallback(new ConfirmAccountResult(e.Error));
				}
			}
			confirmAccountFinishedCallback = null;
		}

		public delegate void ConfirmAccountFinishedDelegate(ConfirmAccountResult result);

		public void Login(string emailAddress, string password, LoginFinishedDelegate finishedCallback)
		{
			if (worker.IsBusy) throw new ApplicationException("An other operation is already running");
			loginFinishedCallback = finishedCallback;
			worker.DoWork += new DoWorkEventHandler(loginCore);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loginFinished);
			worker.RunWorkerAsync(new LoginParams(emailAddress,password));
		}

		void loginCore(object sender, DoWorkEventArgs e)
		{
			LoginParams Params = e.Argument as LoginParams;
			cancelled = false;
			Activator.Common.SerialNumber serialNumber = new Activator.Common.SerialNumber();
			Common.Activation.ActivationHandler.GetSerialInfo(serialNumber);

			// Any exception from the login call ends this method and reaches loginFinished as
			// e.Error.
			var userInfo = RentaZo.Common.LanguageTerminal.LTLoginManager.Instance.LoginOnClient(evMemoQWSClient, Params.EMailAddress, Params.Password);
			
			string displayName;
			// Falls back to the entered email address when the returned name is null or empty.
			if (string.IsNullOrEmpty(userInfo.name))
			{
				displayName = Params.EMailAddress;
			}
			else
			{
				displayName = userInfo.name;
			}
			e.Result = new LoginResult(displayName);
		}

		void loginFinished(object sender, RunWorkerCompletedEventArgs e)
		{
			worker.DoWork -= new DoWorkEventHandler(loginCore);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(loginFinished);
			// Follows the same detach, cancel-check and clear order as registerAccountFinished.
			if (!cancelled)
			{
				if (e.Error == null)
				{
					loginFinishedCallback((LoginResult)e.Result);
				}
				else
				{
					loginFinishedCallback(new LoginResult(e.Error));
				}
			}
			loginFinishedCallback = null;
		}

		public delegate void LoginFinishedDelegate(LoginResult result);

		/// <summary>
		/// Runs synchronously on the caller's thread using the shared client, not through the
		/// worker, so it is not blocked by IsPendingRequest.
		/// </summary>
		public string TryGetProfileUrl()
		{
			return evMemoQWSClient.getAuthenticatedLink(authenticatedLink.LOGGED_USER_SETTINGS);
		}

		public string TryGetTermsOfUseUrl()
		{
			return evMemoQWSClient.getStaticLink(staticLink.LANGUAGE_TERMINAL_TERMS_OF_USE);
		}

		public string TryGetBenefitsUrl()
		{
			return evMemoQWSClient.getStaticLink(staticLink.BENEFITS);
		}
	}
}
