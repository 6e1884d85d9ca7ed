using System;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	/// <summary>
	/// The numbers go over the wire; keep existing values and add new ones at the end.
	/// </summary>
	public enum LicenseRequestRejectionReason
	{
		InvalidAddress = 0,					// the address in CC is not valid
		NoServerAnswer = 1,					// no answer from server
		RentaZoServerDoesNotUseCAL = 2,		// the server credential is OK, but there are no serial numbers
		NoValidCredential = 3,				// no valid server credential
		NoLicenseForTheClient = 4,			// the client software is not licensed
		InvalidActivationData = 5,			// the client is licensed, but the activation data is invalid
		LicenseIsNotAcceptedExpiredCredential = 6,	// old activator without updates, when credential is expired
		LicenseIsNotAcceptedDifferentUrl = 7,// old activator without updates, when the rentaZo server address is different
		LicenseIsNotAcceptedExpiredLicense = 8,		// old activator without updates, when the rentaZo server is valid, but the license is outdated
		LicenseIsNotAcceptedOldCALServer = 9,		// old activator without updates, when this version of the client is concerned
		LicenseIsNotAcceptedByActivator = 10,// newly specified error - the activator's refusal including all causes
		LoginToServerFailed = 11,			// can't talk to the user database server
		UnknownError = 12,					// a grab bag including new error reasons in the in the future
		// Other versions' names for the reasons above (sent by number, never by name).
		NoListeningService = NoServerAnswer,
		ServerNotInCALMode = RentaZoServerDoesNotUseCAL,
		InvalidCredential = NoValidCredential,
		NoLicense = NoLicenseForTheClient,
		ExpiredCredential = LicenseIsNotAcceptedExpiredCredential,
		IncorrectUrl = LicenseIsNotAcceptedDifferentUrl,
		ExpiredLicense = LicenseIsNotAcceptedExpiredLicense,
		OldCALServer = LicenseIsNotAcceptedOldCALServer,
		ActivatorError = LicenseIsNotAcceptedByActivator,
		// The names 120's RentaZoApp (terminal server start) and ConnectServerProjectWorker give them (same messages).
		PermanentCALPropertyNotSet = InvalidAddress,
		InvalidAddressFormat = InvalidAddress,
		TimeOut = NoServerAnswer,
		RentaZoServerIsNotConfiguredForCAL = RentaZoServerDoesNotUseCAL,
		NotUsingCALLicenses = RentaZoServerDoesNotUseCAL,
		CALIDisNotExists = NoValidCredential,
		UnauthenticatedInActivation = NoValidCredential,
		NoValidCALwasFoundForTheClients = NoLicenseForTheClient,
		ExpiredClientCredentialInActivation = LicenseIsNotAcceptedExpiredCredential,
		URLDoesNotMatchActivatorInActivation = LicenseIsNotAcceptedDifferentUrl,
		ExpiredLicenseInActivator = LicenseIsNotAcceptedExpiredLicense,
		CALServerOlderThanActivatingClientInActivator = LicenseIsNotAcceptedOldCALServer,
		ErrorInActivator = LicenseIsNotAcceptedByActivator,
		ErrorInActivation = UnknownError,
		// The names 165's CAL configuration page gives them (same messages).
		InvalidCALServerUrl = InvalidAddress,
		InvalidServerResponse = NoServerAnswer,
		ServerNotUsingCALLicensing = RentaZoServerDoesNotUseCAL,
		NoValidLicense = NoLicenseForTheClient,
		HasExpiredCredential = LicenseIsNotAcceptedExpiredCredential,
		DifferentCALServerUrl = LicenseIsNotAcceptedDifferentUrl,
		LicenseIsExpired = LicenseIsNotAcceptedExpiredLicense,
		LicenseRequestedByOldCALServer = LicenseIsNotAcceptedOldCALServer,
		LicenseNotAcceptedByActivator = LicenseIsNotAcceptedByActivator,
		LoginFailed = LoginToServerFailed,
	}

	/// <summary>
	/// Numeric values are serialized; GrantToComputerRequest refuses Web.
	/// </summary>
	public enum LicenseTypes
	{
		TPro = 0,
		PM = 1,
		Web = 2,
		CustomerPortalContact = 3,
	};

	/// <summary>
	/// Stored as a byte with values starting at 1, so a zero value matches no event.
	/// </summary>
	public enum CALLogEvents : byte
	{
		LicenseGranted = 1,
		Denied_PoolEmpty = 2,
		Denied_NoPermission = 3,
		Denied_MultipleCopies = 4,
		Denied_NewerClient = 5,
		LicenseReturned = 6,
		Revoked_ManualKickout = 7,
		Revoked_Timeout = 8,
		Revoked_HandedOverToPriority = 9,
		Revoked_PermissionExpired = 10,
	};

	// ServerCALManager and ActivatorService are not a superset and subset of each other - old methods are repalced with entirely different new types, names, and/or notions.
	[ServiceContract(Namespace = @"http://contracts.example/rentazo/v1")]
	public interface IServerCALManager
	{
		// talk to the CAL server, need to do these once per client startup
		[OperationContract]
		[AnonymMethod(AuthorizationClientType.UnauthorizedClients, OnlyInMultiUserDeploymentMode = true)]
		LicenseRequestResult GetCALLicense(StringAndCrc localData);

		// renew the licence with the given ActivationSession ID (licenseId)
		[OperationContract]
		[AnonymMethod(AuthorizationClientType.UnauthorizedClients, OnlyInMultiUserDeploymentMode = true)]
		LicenseRequestResult RenewCALLicense(StringAndCrc localData, Guid licenseId);

		/// <summary>
		/// Same anonymous access as getting and renewing a licence, so clients can release without
		/// logging in.
		/// </summary>
		[OperationContract]
		[AnonymMethod(AuthorizationClientType.UnauthorizedClients, OnlyInMultiUserDeploymentMode = true)]
		void ReturnCALLicense(Guid licenseGuid);

		// Credential

		[OperationContract]
		CredentialInfo GetCredentialForServer();

		[OperationContract]
		bool UpdateServerCredential();

		[OperationContract]
		CredentialRequestData GetCredentialRequest();

		[OperationContract]
		void ProcessCredentialResponse(StringAndCrc response);




		// functions for gui

		[OperationContract]
		LicensesInUseResponse GetLicensesInUseData();

		/// <summary>
		/// Ids are the LicenseId values from LicensesInUseResponse.
		/// </summary>
		[OperationContract]
		void KickOut(Guid[] licenseIds);

		[OperationContract]
		GrantedComputerPermissionsResponse ListGrantedComputerPermissions();

		/// <summary>
		/// Ids are ComputerPermission.Id values.
		/// </summary>
		[OperationContract]
		void RevokeComputerPermissions(int[] permissionIds);

		[OperationContract]
		void GrantToComputer(GrantToComputerRequest request);

		[OperationContract]
		CALLogEntry[] GetLog(GetLogRequest request);
	}
}
