using RentaZo.Activator.Common;

namespace RentaZo.Desktop.Client.QuaroRex
{
	/// <summary>
	/// An interface to provide information about the product version.
	/// </summary>
	public interface IProductVersionProvider
	{
		/// <summary>
		/// Returns the product version.
		/// </summary>
		/// <returns>The product version.</returns>
		RentaZoVersion GetVersion();
	}
}
