/*
 * Serializable product record with an ID, a name string and total and free license counts, each
 * exposed through a public field and a matching property.
 */
using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ProductInfo
	{
		public Guid productId;
		public string nameVer;
		public int licenseNumber;
		public int freeLicenseNumber;
	
		public ProductInfo()
		{
		}
		
		/// <summary>
		/// Stores the counts as given without comparing them. The parameterless constructor leaves
		/// them at zero.
		/// </summary>
		public ProductInfo( Guid productId, string nameVer, int licenseNumber, int freeLicenseNumber )
		{
			this.productId = productId;
			this.nameVer = nameVer;
			this.licenseNumber = licenseNumber;
			this.freeLicenseNumber = freeLicenseNumber;
		}

		public Guid ProductId
		{
			get
			{
				return this.productId;
			}
			set
			{
				this.productId = value;
			}
		}
		public string NameVer
		{
			get
			{
				return this.nameVer;
			}
			set
			{
				this.nameVer = value;
			}
		}
		public int LicenseNumber
		{
			get
			{
				return this.licenseNumber;
			}
			set
			{
				this.licenseNumber = value;
			}
		}
		public int FreeLicenseNumber
		{
			get
			{
				return this.freeLicenseNumber;
			}
			set
			{
				this.freeLicenseNumber = value;
			}
		}
	}
}
