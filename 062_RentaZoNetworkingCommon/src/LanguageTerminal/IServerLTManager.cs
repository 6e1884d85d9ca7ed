using System;
using System.ServiceModel;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Networking.Common.LanguageTerminal.Data;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	/// <summary>
	/// WCF contract for linking this server with LT and reading its settings.
	/// </summary>
	[ServiceContract(Namespace = "http://service.example/v1")]
	public interface IServerLTManager
	{
		/// <summary>
		/// Ask LT to register the server on the LT side using the specified credentials.
		/// </summary>
		/// <param name="request">Credentials to authenticate against LT.</param>
		/// <returns>Success info and error description.</returns>
		[OperationContract]
		RegisterQuaroRexResponse RegisterQuaroRex(RegisterQuaroRexRequest request);

		/// <summary>
		/// Unregister the QuaroRex from LT.
		/// </summary>
		[OperationContract]
		void UnregisterQuaroRex();

		/// <summary>
		/// Ask LT to restore the connection
		/// </summary>
		[OperationContract]
		void RestoreConnection();

		/// <summary>
		/// Ask LT to update the account
		/// </summary>
		/// <param name="request">New username and password</param>
		[OperationContract]
		void TryUpdateAccount(RegisterQuaroRexRequest request);

		/// <summary>
		/// Force unregister from LT without notifying it.
		/// </summary>
		[OperationContract]
		void ForceUnregister();

		/// <summary>
		/// Get LT configuration and state.
		/// </summary>
		/// <returns>LT configuration and state.</returns>
		[OperationContract]
		LTConfigAndState GetConfigAndState();

		/// <summary>
		/// Gets LT state.
		/// </summary>
		/// <returns>LT state.</returns>
		[OperationContract]
		LTState GetLTState();

		/// <summary>
		/// Gets LT connection state.
		/// </summary>
		[OperationContract]
		LTConnectionState GetServerLTConnectionState();

		/// <summary>
		/// Starts manual synchronization
		/// </summary>
		/// <param name="request">The request that initiates the sync</param>
		[OperationContract]
		Guid BeginManualSynchronization(BeginManualSynchronizationRequest request);


		/// <summary>
		/// Returns a link to the LT page named in the request.
		/// </summary>
		[OperationContract]
		GetAuthenticatedLinkResponse GetAuthenticatedLink(GetAuthenticatedLinkRequest request);

		[OperationContract]
		void SetLTUserSynchronization(LTUserSynchronization usersync);

		[OperationContract]
		void TestImpersonatingCall();

		/// <summary>
		/// Checks candidates before creating them; the result lists the problems found.
		/// </summary>
		[OperationContract]
		CreateLTUserError[] CanCreateUsersInLT(LTUserCandidate[] users);

		/// <summary>
		/// Returns the current default unit settings.
		/// </summary>
		[OperationContract]
		LTDefaultUnitSettings GetDefaultUnitSettings();

		/// <summary>
		/// Refreshes the default unit settings from LT, then returns them.
		/// </summary>
		[OperationContract]
		LTDefaultUnitSettings RefreshAndGetDefaultUnitSettings();

		[OperationContract]
		string[] GetSupportedCurrencies();

		[OperationContract]
		void UpdateWebAddress();
	}
}
