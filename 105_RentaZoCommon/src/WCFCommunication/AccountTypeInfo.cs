using System;

namespace RentaZo.Common.WCFCommunication
{
	/// <summary>
	/// Serializable so it can travel across the WCF boundary.
	/// </summary>
	[Serializable]
	public class AccountTypeInfo
	{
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
