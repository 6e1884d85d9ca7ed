using System;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// General data holder of the serial number of productes.
	/// </summary>
	public class SerialNumber
	{
		#region Properties

		/// <summary>
		/// The user who licensed the rentaZo product.
		/// </summary>
		public string LicensedTo = null;
		/// <summary>
		/// The company of the user who licensed the rentaZo product.
		/// </summary>
		public string CompanyName = null;
		/// <summary>
		/// The first part of the serial number of the product.
		/// </summary>
		public string Part1 = null;
		/// <summary>
		/// The second part of the serial number of the product.
		/// </summary>
		public string Part2 = null;
		/// <summary>
		/// The third part of the serial number of the product.
		/// </summary>
		public string Part3 = null;
		/// <summary>
		/// The fourth part of the serial number of the product.
		/// </summary>
		public string Part4 = null;
		/// <summary>
		/// Subols (legacy) uses this as a subscription index. Default: 0.
		/// </summary>
		public int SubLicense = 0;
		/// <summary>
		/// E-mail address of registered user. This will be shown in the ELM
		/// when the licensed user needs to be searched.
		/// 
		/// Must be optinal entry for server (via installer) and manual CAT client/request
		/// generator.
		/// </summary>
		public string Email;

		#endregion

		#region Constructor, destructor

		/// <summary>
		/// This constructor is only for the serializer of the c# xml serialization.
		/// </summary>
		public SerialNumber() {}

		/// <summary>
		/// The only valid constructor.
		/// </summary>
		/// <param name="licensedTo">The name of the registered user. Must not be empty or null.</param>
		/// <param name="companyName">The company of the licensed user. Must not be empty or null.</param>
		/// <param name="part1">The first serial part. Must not be empty or null.</param>
		/// <param name="part2">The second serial part. Must not be empty or null.</param>
		/// <param name="part3">The third serial part. Must not be empty or null.</param>
		/// <param name="part4">The fourth serial part. Must not be empty or null.</param>
		/// <param name="subLicense">The subol of the license. Use 0 if you don't know what's that or it doesn't matter.</param>
		public SerialNumber(string licensedTo, string companyName, string part1, string part2, string part3, string part4, int subLicense)
		{
			this.LicensedTo = licensedTo;
			this.CompanyName = companyName;
			this.Part1 = part1;
			this.Part2 = part2;
			this.Part3 = part3;
			this.Part4 = part4;
			this.SubLicense = subLicense;
		}

		public SerialNumber(string licensedTo, string companyName, string mail, string part1, string part2, string part3, string part4, int subLicense) :
			this(licensedTo, companyName, part1, part2, part3, part4, subLicense)
		{
			this.Email = mail;
		}
		#endregion

		#region Operations

		/// <summary>
		/// Sets all the member data at once.
		/// </summary>
		/// <param name="licensedTo">The name of the registered user. Must not be empty or null.</param>
		/// <param name="companyName">The company of the licensed user. Must not be empty or null.</param>
		/// <param name="part1">The first serial part. Must not be empty or null.</param>
		/// <param name="part2">The second serial part. Must not be empty or null.</param>
		/// <param name="part3">The third serial part. Must not be empty or null.</param>
		/// <param name="part4">The fourth serial part. Must not be empty or null.</param>
		/// <param name="subLicense">The subol of the license. Use 0 if you don't know what's that or it doesn't matter.</param>
		public void SetData(string licensedTo, string companyName, string part1, string part2, string part3, string part4, int subLicense)
		{
			this.LicensedTo = licensedTo;
			this.CompanyName = companyName;
			this.Part1 = part1;
			this.Part2 = part2;
			this.Part3 = part3;
			this.Part4 = part4;
			this.SubLicense = subLicense;
		}

		/// <summary>
		/// Gets the serial number in one string.
		/// </summary>
		/// <returns>The serial which the client sees.</returns>
		public string GetPartsInOne()
		{
			// Negative sub licenses keep their minus sign and are padded only by length, for
			// example -1 becomes "0-1".
			string subRestPart = this.SubLicense.ToString();
			// Pad with zeros if the sub license is few numbers. Don't pass 3 or more numbers, this is intended to 3 characters.
			string subPart;
			// 7 becomes "007" and 42 becomes "042"; three or more digits are used as they are.
			if (subRestPart.Length == 1)
				subPart = "00" + subRestPart;
			else if (subRestPart.Length == 2)
				subPart = "0" + subRestPart;
			else
				subPart = subRestPart;
			return this.Part1 + "-" + this.Part2 + "-" + this.Part3 + "-"  + this.Part4 + "-" + subPart;
		}
		#endregion

		#region Fingerprint

		/// <summary>
		/// Depends only on the four parts, case-insensitive, and the sub license; names and e-mail
		/// do not affect it.
		/// </summary>
		public string Fingerprint
		{
			get {
				uint value = (uint) this.SubLicense;

				string s = (this.Part1 + this.Part2 + this.Part3 + this.Part4).ToUpperInvariant();

				for(int i = 0; i < s.Length; i++)
				{
					char ch = s[i];

					// Each step keeps the low 27 bits shifted left by three and ORs in the top
					// bits shifted right by 24, then adds the character code.
					value = ((value << 3) & 0x7FFFFFF ) | (value >> 24);
					value += (uint)ch;
				}

				// Five characters in mixed radices 62, 62, 10, 62, 62; the middle character is
				// therefore always a digit.
				uint c0 = value % 62; value -= c0; value /= 62;
				uint c1 = value % 62; value -= c1; value /= 62;
				uint c2 = value % 10; value -= c2; value /= 10;
				uint c3 = value % 62; value -= c3; value /= 62;
				uint c4 = value % 62;

				// The most significant digit comes first.
				return "" + getBase62(c4) + getBase62(c3) + getBase62(c2) + getBase62(c1) + getBase62(c0);
			}
		}

		private static char getBase62(uint x)
		{
			// 0 to 9 map to digits, 10 to 35 to lower case, 36 to 61 to upper case.
			if (x < 10) return (char) ('0' + x);
			if (x < 36) return (char) ('a' + x - 10);
			if (x < 62) return (char) ('A' + x - 36);
			throw new ArgumentOutOfRangeException("x", "Expected: 0 <= x < 62");
		} 

		#endregion
	}
}
