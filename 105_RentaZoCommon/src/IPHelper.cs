using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// Utility class for checking IP addresses against IP masks
	/// </summary>
	public class IPHelper
	{
		/// <summary>
		/// If IP address matches the mask, 
		/// i.e if all numbers in IP match mask numbers or if in mask asterix (*) is set in that octet position,
		/// than method returns true.
		/// Example: IP 89.233.25.23 matches mask 89.233.*.*
		/// </summary>
		/// <param name="ip">IP address to be checked against mask</param>
		/// <param name="mask">IP address mask</param>
		public static bool IsMatch(string ip, string mask)
		{
			if (ip == null) throw new ArgumentNullException("ip");
			if (mask == null) throw new ArgumentNullException("mask");

			// Split keeps empty parts, so "1..2.3" gives four parts and fails validation on the
			// empty one, while "1.2.3" throws from ValidateIPParts.
			string[] ipParts = ip.Split(new char[] { '.' });
			if (!ValidateIPParts(ipParts, false))
			{
				throw new ArgumentException("Invalid IP address.");
			}
			string[] maskParts = mask.Split(new char[] { '.' });
			if (!ValidateIPParts(maskParts, true))
			{
				throw new ArgumentException("Invalid IP mask.");
			}

			// check if numbers match the mask
			for (int i = 0; i < 4; i++)
			{
				// Parts are compared as numbers, so "010" matches mask "10". Parsing cannot fail
				// here because both arrays passed validation.
				if (maskParts[i] != "*" &&
					int.Parse(maskParts[i]) != int.Parse(ipParts[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Check if given IP matches any mask in masks collection.
		/// </summary>
		/// <param name="ip">IP address to check</param>
		/// <param name="masks">Collection of masks</param>
		/// <returns>Returns true if IP matches any one of the given masks.</returns>
		public static bool IsAnyMatch(string ip, IEnumerable<string> masks)
		{
			// An empty collection gives false. Masks are checked in order, so an invalid mask
			// throws only if no earlier mask matched.
			foreach (string mask in masks)
			{
				if (IsMatch(ip, mask))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if model of IP address is 4 parts separated with a dot.
		/// Checking logic:
		/// => If acceptMask is true, each part may be an aberisque (*), or any number from
		/// 0 to 255.
		/// => If acceptMask is false, each part must be a number from 0 to 255.
		/// </summary>
		public static bool ValidateIPParts(string[] ipParts, bool acceptMask)
		{
			// A wrong part count throws instead of returning false, so callers see this message
			// rather than their own.
			if (ipParts.Length != 4)
			{
				throw new ArgumentException("ipParts has to have four items.");
			}

			foreach (string ipPart in ipParts)
			{
				if (!validateIPPart(ipPart, acceptMask))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Check if ipPart is a number between 0 and 255.
		/// If acceptMask is true, accepts aberisque (*) as ok.
		/// </summary>
		private static bool validateIPPart(string ipPart, bool acceptMask)
		{
			// A wildcard must be the whole part, so "1*" is rejected.
			if (acceptMask && ipPart == "*")
			{
				return true;
			}

			int nr;
			if (!int.TryParse(ipPart, out nr))
			{
				return false;
			}

			if (nr < 0 || nr > 255)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Test method.
		/// </summary>
		public static void SelfTest()
		{
			testMatch("127.0.0.1", "127.0.0.1", true);
			testMatch("127.0.0.1", "127.0.0.2", false);
			testMatch("127.0.0.1", "127.0.0.*", true);
			testMatch("127.0.0.1", "127.0.*.2", false);
			testMatch("1.2.3.4", "1.2.*.*", true);
			testMatch("1.2.3.4", "1.3.*.*", false);
		}

		private static void testMatch(string ip, string mask, bool expectedResult)
		{
			if (IsMatch(ip, mask) != expectedResult)
			{
				throw new Exception(string.Format("IPHelper.IsMatch test failed. IP={0}, Mask={1}, Expected result={2}", ip, mask, expectedResult));
			}
		}
    }
}
