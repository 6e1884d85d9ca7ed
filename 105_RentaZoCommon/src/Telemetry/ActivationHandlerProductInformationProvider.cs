using RentaZo.Telemetry;

namespace RentaZo.Common.Telemetry
{
	/// <summary>
	/// Implementation of <see cref="IProductInformationProvider"/> that uses
	/// the methods of <see cref="ActivationHandler"/>.
	/// </summary>
	public class ActivationHandlerProductInformationProvider : IProductInformationProvider
	{
		/// <summary>
		/// Passes the calls through to ActivationHandler's main product details.
		/// </summary>
		public string GetProductName()
		{
			return ActivationHandler.GetMainProductName ();
		}
		
		public string GetProductVersion()
		{
			return ActivationHandler.GetMainProductVersion ( ).ToString ( );
		}
	}
}
