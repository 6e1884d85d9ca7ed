using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Licensing
{
	/// <summary>
	/// Licensing service.
	/// </summary>
	[ ServiceContract( Namespace = "http://bridarix.com/rentazo/v1" ) ]
	public interface ILicenseService
	{
		/// <summary>
		/// Discover the available license features (client-minute counts) 
		/// for the caller, depending on their roles in projects among other things.
		/// </summary>
		[ OperationContract ]
		Task< LicenseFeaturesInfo > GetAvailableFeaturesForCaller();

		/// <summary>
		/// Take a license for the caller. 
		/// </summary>
		[ OperationContract ]
		Task< LicenseInfo > TakeLicenseForCaller( TakeLicenseRequest request );

		/// <summary>
		/// Return the specified licenses.
		/// </summary>
		[ OperationContract ]
		[ Bridarix.Utils.WCF.AnonymMethod( Bridarix.Utils.WCF.AuthorizationClientType.RentaZoVersion910 ) ]
		Task ReturnLicenses( ReturnLicenseRequest request );

		/// <summary>
		/// For certain licensees, especially for desktop clients, the license service may issue a renewal period.
		/// If the client still works after this period expires (returned during TakeLicense),
		/// it has to renew the license during license expiry countdown.
		/// If it doesn't do so, the client has to stop working. 
		///
		/// The license service may also send an expiry date for the license.
		///
		/// If the client renews the license during the countdown, it grows for 
		/// the length of the renewal period and the license will get a new expiry date.
		/// </summary>
		[ OperationContract ]
		[ Bridarix.Utils.WCF.AnonymMethod( Bridarix.Utils.WCF.AuthorizationClientType.RentaZoVersion910 ) ]
		Task< RenewLicenseResponse > RenewLicenses( RenewLicenseRequest request );
	}
}
