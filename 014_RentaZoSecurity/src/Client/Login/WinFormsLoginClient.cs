/*
 * Logs in to one server through a LoginClient and turns failures into an invalid session key,
 * showing error UI according to the requested GUI behaviour.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.WCF.Client;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Security;

namespace RentaZo.Security.Client.Login
{
	public class WinFormsLoginClient
	{
		public WinFormsLoginClient(string serverUrl) {
			// The cast throws if the factory returns a different client type.
			loginClient = (LoginClient)new LoginClientFactory().CreateLoginClient(serverUrl);
		}

		public SessionKey Login(WinFormsClientLoginParam loginParam, RemotingGuiBehavior guiBehavior, out LoginResult loginResult, out bool? unresolvableError, ServerLoginInfo serverLoginInfo = null)
		{
			unresolvableError = default(bool?);

			try
			{
				loginResult = loginClient.Login(loginParam, serverLoginInfo);
				SessionKey result = loginResult.SessionKey;

				// A failed login that raises no exception shows an error, and sets
				// unresolvableError, only when GUI is allowed; otherwise unresolvableError stays
				// null.
				if(!result.IsValid() && guiBehavior != RemotingGuiBehavior.NoGuiOnError)
				{
					RentaZo.Security.ClientSessionManager.Instance.DisplayLoginError(
						loginClient.ServerUrl,
						loginResult.AuthResult,
						result,
						new LoginExtraInfo(loginResult.ServerVersion, loginResult.MinClientVersion));

					unresolvableError = ClientSessionManagerLogic.IsErrorUnresolvable(loginResult);
				}

				return result;
			}
			catch(Exception ex)
			{
				bool serverCommunicationError = ExceptionHandlerHelper.IsServerCommunicationError(ex, false, false);

				// Default always reports exceptions; NoGuiOnConnectError still reports them unless
				// they are server communication errors.
				if(guiBehavior == RemotingGuiBehavior.Default
					|| (!serverCommunicationError && guiBehavior == RemotingGuiBehavior.NoGuiOnConnectError))
				{
					bool handled = RentaZo.Security.ClientSessionManager.Instance.HandleException(ex, loginClient.ServerUrl);

					if(!handled)
					{
						string str = ClientSessionManagerLogic.FormatLoginErrorMessage(loginClient.ServerUrl);
						Bridarix.Utils.Log.WriteWarning("loginServer Error", ex, "ClientSessionManager", string.Empty);
						Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, str, false);
					}
				}

				// Any exception ends with a null result, an unresolvable error and the invalid
				// session key returned below.
				loginResult = null;
				unresolvableError = true;
			}

			return SessionKey.InvalidSessionKey;
		}

		readonly LoginClient loginClient;
	}
}
