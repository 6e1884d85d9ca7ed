/*
 * Serializable record of one account type, built empty for setters or filled in one step with its
 * key, display name and origin flag.
 */
using System;

namespace RentaZo.Common.WCFCommunication
{
	[Serializable]
	public class AccountTypeInfo
	{
		public AccountTypeInfo()
		{
		}

		public AccountTypeInfo(string key, string displayName, bool isOriginType)
		{
			Key = key;
			DisplayName = displayName;
			IsOriginType = isOriginType;
		}

		public string Key { get; set; }

		public string DisplayName { get; set; }

		public bool IsOriginType { get; set; }
	}
}
