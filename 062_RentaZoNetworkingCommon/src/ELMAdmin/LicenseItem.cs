/*
 * Describes one user license line: the license and user IDs, the product, a LicenseInfo built from
 * the version and expiry details, the return time and a manual flag. One constructor fills a full
 * assigned license and the other only a product entry. ToString gives a short summary, and
 * ToStringFull lists every field.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Common.ELMAdmin
{
	/// <summary>
	/// Information for one line in a ListUserLicensesResponse.
	/// </summary>
	public class LicenseItem
	{
		public Guid ID;
		
		public Guid User;
		public Guid Product;
		public string ProductName;

		/// <summary>
		/// LicenseInfo data, for future usage.
		/// </summary>
		public LicenseInfo License;
		
		public DateTime? Returned;
		
		public bool IsManual;

		public LicenseItem( Guid id, Guid user, Guid product, string productName,
			string productTypeStr, string editionTypeStr, int verMajor, int verMinor, int verBuild, string description,
			DateTime? expiryUTC, DateTime? serverExpiryUTC,
			DateTime? returnedUTC, string elmUrl, bool isManual )
		{
			this.ID = id;
			this.User = user;
			this.Product = product;
			this.ProductName = productName;
			License = new LicenseInfo( productTypeStr, editionTypeStr, verMajor, verMinor, verBuild, description,
				expiryUTC, serverExpiryUTC, elmUrl, id.ToString() );
			this.Returned = returnedUTC;
			this.IsManual = isManual;
		}
		
		/// <summary>
		/// Leaves ID and User as Guid.Empty and Returned as null. LicenseInfo gets build 0, no
		/// expiry or URL, and an empty-Guid identifier.
		/// </summary>
		public LicenseItem( Guid product, string productName,
			string productTypeStr, string editionTypeStr, int verMajor, int verMinor, string description, bool isManual )
		{
			this.Product = product;
			this.ProductName = productName;
			this.IsManual = isManual;
			this.License = new LicenseInfo( productTypeStr, editionTypeStr, verMajor, verMinor, 0,
				description, null, null, null, Guid.Empty.ToString() );
		}

		public string ToStringFull()
		{
			return String.Format( "User: {0}, Id: {1}, Product: {2}, ProductName: {3}, License: {4}, Returned: {5}, IsManual: {6}",
				User, ID, Product, ProductName, License, Returned, IsManual );
		}

		public override string ToString()
		{
			return String.Format( "User: {0}, LicProductType: {1}, LicProductEdition: {2}, Returned: {3}, IsManual: {4}",
				User, License.LicProduct.ProductType, License.LicEdition, 
				( this.Returned == null ? "-" : this.Returned.Value.ToLocalTime().ToString() ), IsManual );
		}
	}
}
