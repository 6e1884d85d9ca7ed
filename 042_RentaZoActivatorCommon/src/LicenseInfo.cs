using System;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// Describes a license and its optional ELM pool data. LicExpiry and LicServerExpiry hold UTC,
	/// and the Local properties convert on access.
	/// </summary>
	public class LicenseInfo
	{
		public Product LicProduct;
		public Edition LicEdition;
		public RentaZoVersion LicVersion;
		public String LicDescription;
		public DateTime? LicExpiry;
		public DateTime? LicExpiryLocal
		{
			get { return LicExpiry.HasValue ? (DateTime?) LicExpiry.Value.ToLocalTime() : null; }
			// ToUniversalTime treats an Unspecified Kind as local time.
			set { this.LicExpiry = (value != null) ? (DateTime?) (value.Value.ToUniversalTime()) : null; }
		}
		public DateTime? LicServerExpiry;
		public DateTime? LicServerExpiryLocal
		{
			get { return LicServerExpiry.HasValue ? (DateTime?)LicServerExpiry.Value.ToLocalTime() : null; }
			set { this.LicServerExpiry = (value != null) ? (DateTime?)(value.Value.ToUniversalTime()) : null; }
		}
		public Product ELMProduct;
		public Edition ELMEdition;
		public RentaZoVersion ELMVersion;
		public int ELMPoolSize;
		public String ELMUrl;
		public String ELMGuid;

		public SerialNumber SignSerial = null;
		public String SignPcId = null;
        public bool IsSubscription = false;
        public uint GracePeriodDays = 0;

		public LicenseInfo(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description)
		{
			this.LicProduct = product;
			this.LicEdition = edition;
			this.LicVersion = version;
			this.LicDescription = description;
			this.LicExpiry = null;
		}

        /// <summary>
        /// This is the only constructor that marks the license as a subscription and sets a grace
        /// period.
        /// </summary>
        public LicenseInfo(
            Product product,
            Edition edition,
            RentaZoVersion version,
            String description,
            DateTime expiryDate,
            uint gracePeriodInDays)
        {
            this.LicProduct = product;
            this.LicEdition = edition;
            this.LicVersion = version;
            this.LicDescription = description;
            this.LicExpiry = expiryDate;
            this.IsSubscription = true;
            this.GracePeriodDays = gracePeriodInDays;
        }

		public LicenseInfo(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description,
			int poolSize)
		{
			this.LicProduct = product;
			this.LicEdition = edition;
			this.LicVersion = version;
			this.LicDescription = description;
			this.LicExpiry = null;
			this.ELMPoolSize = poolSize;
		}

		public LicenseInfo(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description,
			DateTime? expiryUTC,
			DateTime? serverExpiryUTC,
			String elmUrl,
			String elmGuid)
		{
			this.LicProduct = product;
			this.LicEdition = edition;
			this.LicVersion = version;
			this.LicDescription = description;
			this.LicExpiry = expiryUTC;
			this.LicServerExpiry = serverExpiryUTC;
			this.ELMUrl = elmUrl;
			this.ELMGuid = elmGuid;
		}

		/// <summary>
		/// This overload leaves LicExpiry untouched, so each constructor that calls it sets the
		/// expiry itself when it needs one.
		/// </summary>
		private void init(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description,
			DateTime? serverExpiryUTC,
			Product elmProduct,
			Edition elmEdition,
			RentaZoVersion elmVersion,
			int poolSize,
			String elmUrl,
			String elmGuid)
		{
			LicProduct = product;
			LicEdition = edition;
			LicVersion = version;
			LicDescription = description;
			LicServerExpiry = serverExpiryUTC;
			ELMUrl = elmUrl;
			ELMGuid = elmGuid;
			ELMProduct = elmProduct;
			ELMEdition = elmEdition;
			ELMVersion = elmVersion;
			ELMPoolSize = poolSize;
		}

		public LicenseInfo(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description,
			DateTime? expiryUTC,
			DateTime? serverExpiryUTC,
			Product elmProduct,
			Edition elmEdition,
			RentaZoVersion elmVersion,
			int poolSize,
			String elmUrl,
			String elmGuid)
		{
			this.init(product,
				edition,
				version,
				description,
				serverExpiryUTC,
				elmProduct,
				elmEdition,
				elmVersion,
				poolSize,
				elmUrl,
				elmGuid);
			this.LicExpiry = expiryUTC;
		}

		public LicenseInfo(
			Product product,
			Edition edition,
			RentaZoVersion version,
			String description,
			DateTime? serverExpiryUTC,
			Product elmProduct,
			Edition elmEdition,
			RentaZoVersion elmVersion,
			int poolSize,
			String elmUrl,
			String elmGuid)
		{
			this.init(product,
					  edition,
					  version,
					  description,
					  serverExpiryUTC,
					  elmProduct,
					  elmEdition,
					  elmVersion,
					  poolSize,
					  elmUrl,
					  elmGuid);
		}

		private void init(
				String productTypeStr,
				String editionTypeStr,
				int verMajor, int verMinor, int verBuild,
				String description,
				DateTime? serverExpiryUTC,
				String elmUrl,
				String elmGuid)
		{
			// Product and edition names are matched case-insensitively. Unknown, null or empty
			// names become prUnknown or edUnknown instead of throwing.
			Product.ProductTypes productType = Product.ProductTypes.prUnknown;
			try
			{
				productType =
					(Product.ProductTypes) Enum.Parse(typeof (Product.ProductTypes), productTypeStr, true);
			}
			catch
			{
			}
			this.LicProduct = new Product(productType);

			Edition.EditionTypes editionType = Edition.EditionTypes.edUnknown;
			try
			{
				editionType =
					(Edition.EditionTypes) Enum.Parse(typeof (Edition.EditionTypes), editionTypeStr, true);
			}
			catch
			{
			}
			this.LicEdition = new Edition(editionType);


			this.LicVersion = new RentaZoVersion(verMajor, verMinor, verBuild);
			this.LicDescription = description;
			this.LicServerExpiry = serverExpiryUTC;
			this.ELMUrl = elmUrl;
			this.ELMGuid = elmGuid;
		}

		/// <summary>
		/// This overload takes only a server expiry, so LicExpiry stays null.
		/// </summary>
		public LicenseInfo(
				String productTypeStr,
				String editionTypeStr,
				int verMajor, int verMinor, int verBuild,
				String description,
				DateTime? serverExpiry,
				String elmUrl,
				String elmGuid)
		{
			this.init(productTypeStr, editionTypeStr, verMajor, verMinor, verBuild, description, serverExpiry, elmUrl, elmGuid);
		}

		public LicenseInfo(
				String productTypeStr,
				String editionTypeStr,
				int verMajor, int verMinor, int verBuild,
				String description,
				DateTime? expiry, 
				DateTime? serverExpiry,
				String elmUrl,
				String elmGuid)
		{
			this.init(productTypeStr, editionTypeStr, verMajor, verMinor, verBuild, description, serverExpiry, elmUrl, elmGuid);
			this.LicExpiry = expiry;
		}

		/// <summary>
		/// Any non-empty ELM URL marks the license as ELM, whatever the pool size or GUID.
		/// </summary>
		public bool IsElm()
		{
			return (!String.IsNullOrEmpty(this.ELMUrl));
		}

		/// <summary>
		/// Returns the string representation of the LicenseInfo instance.
		/// </summary>
		/// <returns>The string representation of the LicenseInfo instance.</returns>
		public override String ToString()
		{
			return
				String.Format("LicProduct: {0}, LicEdition: {1}, " +
				              "LicVersion: {2}, LicDescription: {3}, " +
				              "LicExpiry: {4}, LicServerExpiry: {5}, " +
				              "ElmProduct: {6}, ElmEdition: {7}, " +
				              "ElmVersion: {8}, ElmPoolSize: {9}, " +
				              "ElmUrl: {10}, ElmGuid: {11}, " +
				              "SignSerial: {12}, SignPcId: {13}, " +
				              "LicServerExpiryLocal: {14}, LicExpiryLocal: {15}",
				              LicProduct,
				              LicEdition,
				              LicVersion,
				              LicDescription,
				              LicExpiry,
				              LicServerExpiry,
				              ELMProduct,
				              ELMEdition,
				              ELMVersion,
				              ELMPoolSize,
				              ELMUrl,
				              ELMGuid,
				              SignSerial,
				              SignPcId,
				              LicServerExpiryLocal,
				              LicExpiryLocal
				);
		}
	}
}
