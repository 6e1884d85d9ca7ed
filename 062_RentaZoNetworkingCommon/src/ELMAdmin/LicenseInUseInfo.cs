/*
 * Serializable record of one license in use: its ID, user, product and three optional times. The
 * times are stored in UTC. Each plain property returns the stored value, while its Local twin
 * converts to local time on read and back to UTC on write, passing null through. The lowercase
 * fields are public as well, and LicenseInUseInfoCollection reads licenseID directly.
 */
using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class LicenseInUseInfo
	{
		public Guid licenseID;
		public string userName;
		public Guid productID;
		public string productName;
		public DateTime? expiry;
		public DateTime? dateReceived;
		public DateTime? assigned;

		/// <summary>
		/// Expects the three times already in UTC, and stores them without conversion.
		/// </summary>
		public LicenseInUseInfo(Guid licenseID, string userName, Guid productID, string productName,
			DateTime? expiryUTC, DateTime? dateReceivedUTC, DateTime? assignedUTC)
		{
			this.licenseID = licenseID;
			this.userName = userName;
			this.productID = productID;
			this.productName = productName;
			this.expiry = expiryUTC;
			this.dateReceived = dateReceivedUTC;
			this.assigned = assignedUTC;
		}
		
		public LicenseInUseInfo()
		{
		}

		public Guid LicenseId
		{
			get
			{
				return this.licenseID;
			}
			set
			{
				this.licenseID = value;
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}
		
		public Guid ProductId
		{
			get
			{
				return this.productID;
			}
			set
			{
				this.productID = value;
			}
		}
				
		public string ProductName
		{
			get
			{
				return this.productName;
			}
			set
			{
				this.productName = value;
			}
		}
		
		public DateTime? Expiry
		{
			get
			{
				return this.expiry;
			}
			set
			{
				this.expiry = value;
			}
		}
		
		public DateTime? ExpiryLocal
		{
			get
			{
				// For example, in a UTC+2 zone a stored 10:00 reads as 12:00. A value of
				// Unspecified kind is treated as UTC.
				return this.expiry == null ? null : (DateTime?)( ( (DateTime)( this.expiry ) ).ToLocalTime() );
			}
			set
			{
				// Setting 12:00 local in UTC+2 stores 10:00. A value already of Utc kind is kept
				// unchanged.
				this.expiry = ( value == null ? null : (DateTime?)( ( (DateTime)( value ) ).ToUniversalTime() ) );
			}
		}

		public DateTime? DateReceived
		{
			get
			{
				return this.dateReceived;
			}
			set
			{
				this.dateReceived = value;
			}
		}
		
		public DateTime? DateReceivedLocal
		{
			get
			{
				return this.dateReceived == null ? null : (DateTime?)( ( (DateTime)( this.dateReceived ) ).ToLocalTime() );
			}
			set
			{
				this.dateReceived = ( value == null ? null : (DateTime?)( ( (DateTime)( value ) ).ToUniversalTime() ) );
			}
		}
		
		public DateTime? Assigned
		{
			get
			{
				return this.assigned;
			}
			set
			{
				this.assigned = value;
			}
		}
		
		public DateTime? AssignedLocal
		{
			get
			{
				return this.assigned == null ? null : (DateTime?)( ( (DateTime)( this.assigned ) ).ToLocalTime() );
			}
			set
			{
				this.assigned = ( value == null ? null : (DateTime?)( ( (DateTime)( value ) ).ToUniversalTime() ) );
			}
		}
	}
}
