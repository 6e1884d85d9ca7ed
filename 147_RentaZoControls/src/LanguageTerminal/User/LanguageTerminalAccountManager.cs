/*
 * Runs account registration, account confirmation and login against the remote service on one
 * shared BackgroundWorker, so only one of them can be in flight at a time. Each start method
 * throws while the worker is busy, stores its callback, attaches its core and finished handlers,
 * and starts the worker. Each finished handler detaches both handlers so they don't pile up across
 * calls, invokes the callback unless cancelled, and then clears it. The manager is a lazily
 * created singleton.
 */
using System;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Controls.LanguageTerminal.Proxies.OpenRentazoService;
using System.ComponentModel;
using RentaZo.Controls.LanguageTerminal.Preferences;

using RentaZo.Common.LanguageTerminal.Cas;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Controls.LanguageTerminal.User
{
	public class LanguageTerminalAccountManager
	{
		public delegate void ConfirmAccountFinishedDelegate( ConfirmAccountResult result );
		public delegate void RegisterAccountFinishedDelegate( RegisterAccountResult result );
		public delegate void LoginFinishedDelegate( LoginResult result );



		private BackgroundWorker worker;
		private bool cancelled;
		private RegisterAccountFinishedDelegate registerAccountFinishedCallback;
		private ConfirmAccountFinishedDelegate confirmAccountFinishedCallback;
		private LoginFinishedDelegate loginFinishedCallback;

		/// <summary>
		/// Created on first read of Instance, without locking.
		/// </summary>
		private static LanguageTerminalAccountManager instance;

		public static LanguageTerminalAccountManager Instance
		{
			get
			{
				if ( instance == null )
				{
					instance = new LanguageTerminalAccountManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Becomes true after the first read of Instance.
		/// </summary>
		public static bool AlreadyInitialized
		{
			get
			{
				return instance != null;
			}
		}


		private LanguageTerminalAccountManager()
		{
			worker = new BackgroundWorker();
		}
		            

		/// <summary>
		/// BackgroundWorker clears IsBusy before raising RunWorkerCompleted, and the finished
		/// handlers detach before invoking callbacks, so a callback can start the next operation.
		/// </summary>
		public bool IsPendingRequest
		{
			get
			{
				return worker.IsBusy;
			}
		}

        
		/// <summary>
		/// The flag does not stop the service call; it only suppresses the callback in the finished
		/// handler. Each core method resets the flag when it starts on the worker thread, so only a
		/// cancel issued after that point takes effect.
		/// </summary>
		public void CancelPendingRequest()
		{
			cancelled = true;
		}


		public void RegisterAccount( string userName, string emailAddress, string password, string firstName, string lastName, RegisterAccountFinishedDelegate finishedCallback )
		{
			if ( worker.IsBusy ) throw new ApplicationException( "An other operation is already running" );

			registerAccountFinishedCallback = finishedCallback;

			// Handlers must be attached before RunWorkerAsync; the matching finished handler
			// removes them again.
			worker.DoWork += registerAccountCore;
			worker.RunWorkerCompleted += registerAccountFinished;
			worker.RunWorkerAsync( new RegisterAccountParams( userName, emailAddress, password, firstName, lastName ) );
		}



		private void registerAccountCore( object sender, DoWorkEventArgs e )
		{
			RegisterAccountParams pars = e.Argument as RegisterAccountParams;
			cancelled = false;

			using ( OpenRentazoServiceClient client = OpenRentazoServiceClient.CreateClient() )
			{
				client.register( pars.UserName, pars.EMailAddress, pars.Password, pars.FirstName, pars.LastName );
				// A null exception marks success. An exception thrown by register skips this line
				// and reaches registerAccountFinished as e.Error.
				e.Result = new RegisterAccountResult( null );
			}
		}


		private void registerAccountFinished( object sender, RunWorkerCompletedEventArgs e )
		{
			worker.DoWork -= registerAccountCore;
			worker.RunWorkerCompleted -= registerAccountFinished;

			if ( !cancelled )
			{
				if ( e.Error == null )
				{
					// e.Result is read only when there is no error, because reading it after a
					// failure would rethrow.
					registerAccountFinishedCallback.Invoke( (RegisterAccountResult)e.Result );
				}
				else
				{
					registerAccountFinishedCallback.Invoke( new RegisterAccountResult( e.Error ) );
				}
			}
			// Cleared even when cancelled, so a stale callback is never reused.
			registerAccountFinishedCallback = null;
		}











		public void ConfirmAccount( string confirmationCode, string email, ConfirmAccountFinishedDelegate finishedCallback )
		{
			if ( worker.IsBusy ) throw new ApplicationException( "An other operation is already running" );

			confirmAccountFinishedCallback = finishedCallback;

			worker.DoWork += confirmAccountCore;
			worker.RunWorkerCompleted += confirmAccountFinished;
			worker.RunWorkerAsync( new ConfirmAccountParams( confirmationCode, email ) );
		}



		private void confirmAccountCore( object sender, DoWorkEventArgs e )
		{
			ConfirmAccountParams pars = e.Argument as ConfirmAccountParams;
			cancelled = false;

			using ( OpenRentazoServiceClient client = OpenRentazoServiceClient.CreateClient() )
			{
				bool success = client.activate( pars.EMail, pars.ConfirmationCode );
				// The argument is the negation of activate's return value; a thrown exception
				// instead becomes a ConfirmAccountResult built from e.Error.
				e.Result = new ConfirmAccountResult( (!success) );
			}
		}


		private void confirmAccountFinished( object sender, RunWorkerCompletedEventArgs e )
		{
			worker.DoWork -= confirmAccountCore;
			worker.RunWorkerCompleted -= confirmAccountFinished;

			if ( !cancelled )
			{
				if ( e.Error == null )
				{
					confirmAccountFinishedCallback.Invoke( (ConfirmAccountResult)e.Result );
				}
				else
				{
					confirmAccountFinishedCallback.Invoke( new ConfirmAccountResult( e.Error ) );
				}
			}
			confirmAccountFinishedCallback = null;
		}







		public void Login( string emailAddress, string password, LoginFinishedDelegate finishedCallback )
		{
			if ( worker.IsBusy ) throw new ApplicationException( "An other operation is already running" );

			loginFinishedCallback = finishedCallback;

			worker.DoWork += loginCore;
			worker.RunWorkerCompleted += loginFinished;
			worker.RunWorkerAsync( new LoginParams( emailAddress, password ) );
		}



		private void loginCore( object sender, DoWorkEventArgs e )
		{
			LoginParams pars = e.Argument as LoginParams;
			cancelled = false;

			var service = new SerialNumber();
			ActivationHandler.GetSerialInfo( service );
			
			// The username download runs inside a ForcedLTCredentialScope built from the entered
			// credentials, and the scope is disposed when the block ends.
			using ( var credentialScope = new RentaZo.Common.LanguageTerminal.ForcedLTCredentialScope( pars.UserNameOrEmail, pars.Password ) )
			{
				// Starts as the entered name or email and is replaced by the downloaded username
				// when the download succeeds.
				string username = pars.UserNameOrEmail;
				try
				{
					username = UserServiceWrapper.DownloadUsername();
				}
				catch ( InvalidCredentialCasException ex )
				{
					e.Result = new LoginResult( ex );
					return;
				}

				// The LoginResult(string) constructor throws on a null or empty name, so an empty
				// downloaded username also surfaces as e.Error.
				e.Result = new LoginResult( username );
			}
		}


		private void loginFinished( object sender, RunWorkerCompletedEventArgs e )
		{
			worker.DoWork -= loginCore;
			worker.RunWorkerCompleted -= loginFinished;

			if ( !cancelled )
			{
				if ( e.Error == null )
				{
					loginFinishedCallback.Invoke( (LoginResult)e.Result );
				}
				else
				{
					loginFinishedCallback.Invoke( new LoginResult( e.Error ) );
				}
			}
			loginFinishedCallback = null;
		}



		#region Url getters



		/// <summary>
		/// Runs synchronously on the calling thread, outside the worker, and any exception from the
		/// service reaches the caller.
		/// </summary>
		public string TryGetTermsOfUseUrl()
		{
			using( var client = OpenRentazoServiceClient.CreateClient() )
			{
				return client.getStaticLink( staticLink.termsOfUse );
			}			
		}

		public string TryGetBenefitsUrl()
		{
			using ( var client = OpenRentazoServiceClient.CreateClient() )
			{
				return client.getStaticLink( staticLink.whatIs );
			}
		}

		#endregion

	}
}
