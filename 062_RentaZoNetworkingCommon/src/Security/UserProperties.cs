/*
 * Holds a user's full name, address, email, phone number and mobile number, and stores them
 * compactly as one flag per non-empty field followed by the present strings in flag order. The
 * ByteBuffer constructor reads them back in the same order, so the flag numbers and the write
 * order must agree. No skip region is ever written, but the reader still skips one if the stream
 * has it.
 */
using System;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// String properties of RentaZo.Security.IUser that can be serialized along with the user
	/// </summary>
	public class UserProperties : ICompactSerializable
	{
		private string fullName;

		/// <summary>
		/// Full name
		/// </summary>
		public string FullName
		{
			get { return fullName; }
			set { fullName = value; }
		}

		private string address;

		/// <summary>
		/// Address
		/// </summary>
		public string Address
		{
			get { return address; }
			set { address = value; }
		}

		private string emailAddress;

		/// <summary>
		/// Email address
		/// </summary>
		public string EmailAddress
		{
			get { return emailAddress; }
			set { emailAddress = value; }
		}

		private string phoneNumber;

		/// <summary>
		/// Phone number
		/// </summary>
		public string PhoneNumber
		{
			get { return phoneNumber; }
			set { phoneNumber = value; }
		}

		private string mobilePhoneNumber;

		/// <summary>
		/// Mobile phone number
		/// </summary>
		public string MobilePhoneNumber
		{
			get { return mobilePhoneNumber; }
			set { mobilePhoneNumber = value; }
		}

		/// <summary>
		/// Initializes new UserProperties object.
		/// </summary>
		/// <param name="fullName">Full name.</param>
		/// <param name="address">Address.</param>
		/// <param name="emailAddress">Email address.</param>
		/// <param name="mobilePhoneNumber">Mobile phone number.</param>
		/// <param name="phoneNumber">Phone number.</param>
		public UserProperties(string fullName, string address,
			string emailAddress, string mobilePhoneNumber, string phoneNumber)
		{
			this.fullName = fullName;
			this.address = address;
			this.emailAddress = emailAddress;
			this.mobilePhoneNumber = mobilePhoneNumber;
			this.phoneNumber = phoneNumber;
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			// Always false, so this writer never opens a skip region.
			bool bHasBytes = false;
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, bHasBytes, false);
			if (!string.IsNullOrEmpty(fullName))
			{
				csh.SetFlag(1);
			}
			if (!string.IsNullOrEmpty(address))
			{
				csh.SetFlag(2);
			}
			if (!string.IsNullOrEmpty(emailAddress))
			{
				csh.SetFlag(3);
			}
			if (!string.IsNullOrEmpty(phoneNumber))
			{
				csh.SetFlag(4);
			}
			if (!string.IsNullOrEmpty(mobilePhoneNumber))
			{
				csh.SetFlag(5);
			}
			csh.SaveFlags();
			// These null-and-length checks match the IsNullOrEmpty tests above, so a string is
			// written exactly when its flag is set.
			if (null != fullName && fullName.Length > 0)
				buf.WriteString(fullName);
			if (null != address && address.Length > 0)
				buf.WriteString(address);
			if (null != emailAddress && emailAddress.Length > 0)
				buf.WriteString(emailAddress);
			// Phone (flag 4) is written before mobile (flag 5), the reverse of the constructor's
			// parameter order.
			if (null != phoneNumber && phoneNumber.Length > 0)
				buf.WriteString(phoneNumber);
			if (null != mobilePhoneNumber && mobilePhoneNumber.Length > 0)
				buf.WriteString(mobilePhoneNumber);
		}

		/// <summary>
		/// Fields whose flag is clear stay null, unlike LTUserProperties, which returns empty
		/// strings. For example, with only email and mobile set, flags 3 and 5 are on and two
		/// strings are read in that order.
		/// </summary>
		public UserProperties(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			if (csh.IsFlagSet(1))
			{
				fullName = buf.ReadString();
			}
			if (csh.IsFlagSet(2))
			{
				address = buf.ReadString();
			}
			if (csh.IsFlagSet(3))
			{
				emailAddress = buf.ReadString();
			}
			if (csh.IsFlagSet(4))
			{
				phoneNumber = buf.ReadString();
			}
			if (csh.IsFlagSet(5))
			{
				mobilePhoneNumber = buf.ReadString();
			}
			// Moves past a skip region when the stream carries one, although this class's writer
			// never emits it.
			if (csh.GetSkipBytes())
				csh.SkipToEndOfSkipRegion();
		}
		#endregion
	}
}
