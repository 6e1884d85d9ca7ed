using Bridarix.Utils.WCF;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Licensing
{
	/// <summary>
	/// servicing request and download of licenses
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface ILicenseService
	{
		/// <summary>
		/// Returns the available license features for the caller.
		/// </summary>
		[OperationContract]
		Task<LicenseFeaturesInfo> GetAvailableFeaturesForCaller();

		/// <summary>
		/// Takes a feature license for the client
		/// </summary>
		[OperationContract]
		Task<LicenseInfo> TakeLicenseForCaller(TakeLicenseRequest request);

		/// <summary>
		/// Marked anonymous for the web client, so it can be called without a signed-in user,
		/// unlike taking a license.
		/// </summary>
		[OperationContract]
		[AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexClient)]
		Task ReturnLicenses(ReturnLicenseRequest request);

		/// <summary>
		/// Also anonymous for the web client; the request carries what identifies the licenses to
		/// renew.
		/// </summary>
		[OperationContract]
		[AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexClient)]
		Task<RenewLicenseResponse> RenewLicenses(RenewLicenseRequest request);
	}
}
