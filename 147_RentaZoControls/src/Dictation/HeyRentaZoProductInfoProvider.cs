using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Dictation.Interfaces;

namespace RentaZo.Controls.Dictation
{
	/// <summary>
	/// What the dictation service tells the phone app about this installation (held by no part; written from its
	/// callers, 120's RentaZoApp and the dictation settings): the dictation app id, and the product's version, edition
	/// and stored serial number from the activator (empty when no serial is stored).
	/// </summary>
	public class HeyRentaZoProductInfoProvider : IProductInfoProvider
	{
		public string Id { get; }

		public HeyRentaZoProductInfoProvider(string rentaZoAppId)
		{
			Id = rentaZoAppId;
		}

		public string GetSerialNumber()
		{
			if (!ActivationHandler.IsSerialStored())
				return string.Empty;
			SerialNumber serial = new SerialNumber();
			ActivationHandler.GetSerialInfo(serial);
			return serial.GetPartsInOne();
		}

		public string GetEditionType()
		{
			Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
			return edition == null ? string.Empty : edition.ToString();
		}

		public string GetVersion()
		{
			return ActivationHandler.GetMainProductVersion().ToString();
		}
	}
}
