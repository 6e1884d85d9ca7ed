using System;
using System.ServiceModel;
using Bridarix.Utils.Net.Proxy;
using Bridarix.Utils.WCF;
using RentaZo.Activator.Common;

namespace RentaZo.Licensing.Common
{
	/// <summary>
	/// Admin contract; it inherits every client operation from IServerCALManager, so changes there
	/// change it too.
	/// </summary>
	[Obsolete("Implementation not found.")]
	// ICALServerCALManager is the CAL options and maintenance API published by the CAL server for the rentaZo Server Manager.
	// The IServerCALManager (named before programming this GUI) is for the client applications.
	[ServiceContract(Namespace = @"http://contracts.example/rentazo/v1")]
	public interface ICALServerCALManager : IServerCALManager
	{
		// talk to the CAL server, need to do these once per client startup

		// server is activated, can sucessfully connect to the borkership server, password is supplied
		// use this when menu launched
		[OperationContract]
		bool ServerHasStoredSerial();

		/// <summary>
		/// Returns false when no details are available; the out value should not be used then.
		/// </summary>
		[OperationContract]
		bool TryGetActivationDetails(out CALServerActivationDetails activationDetails);

		// store serial entered by the user
		[OperationContract]
		CALServerActivationDetails StoreSerial(SerialNumber serialNumber);

		[OperationContract]
		StringAndCrc RetrieveActivationData();

		// update the license pools of the serial - add all the pools
		[OperationContract]
		bool UpdateLicensePools(StringAndCrc activationData);

		// check and update licence pools online using serial number
		[OperationContract]
		OnlineLicensePoolUpdateResult UpdateLicensePoolsOnline();

		// UI sets server connect addresses via this call
		[OperationContract]
		void StoreClientConnectAddresses(string clientConnectAddress, string secondaryClientConnectAddress);

		// Server cal asks for CC page when password is not stored yet
		[OperationContract]
		bool ChangeAdminPassword(string currentPasswordHash, string newPasswordHash);

		/// <summary>
		/// Callers must handle null, which covers both failure and having no proxy.
		/// </summary>
		[OperationContract]
		ProxySettings GetProxySettings(); // null if failed or if no proxy was found

		[OperationContract]
		void SetProxySettings(ProxySettings proxySettings);

		[OperationContract]
		CALConfiguration GetConfiguration();

		[OperationContract]
		void SetConfiguration(CALConfiguration config);

		[OperationContract]
		LoginResponse Login(LoginRequest request);

		[OperationContract]
		void Logout();
	}
}
