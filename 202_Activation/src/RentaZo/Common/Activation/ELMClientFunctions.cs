using RentaZo.Activator.Common;

namespace RentaZo.Common.Activation;

public static class ELMClientFunctions
{
	/// <summary>
	/// Whether the desktop client's strongest edition may connect to server projects (120's ProjectDocument and
	/// ConnectServerProjectWorker): a paid edition, above every edition that 147's server selector counts as free.
	/// </summary>
	public static bool IsEditionOkForProjectConnect()
	{
		Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
		return edition != null && edition.EditionType > Edition.EditionTypes.Free;
	}

	/// <summary>A licence's expiry as 165's licence list shows it: its local date, in the current culture's short form.</summary>
	public static string FormatExpiry(System.DateTime localExpiry)
	{
		return localExpiry.ToShortDateString();
	}
}
