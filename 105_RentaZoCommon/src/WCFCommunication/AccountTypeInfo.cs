using System;

namespace RentaZo.Common.WCFCommunication
{
	/// <summary>
	/// Serializable so it can travel across the WCF boundary.
	/// </summary>
	[Serializable]
	public class AccountTypeInfo
	{
		/// <summary>
		/// The parameterless constructor lets serializers (protobuf-net, see 057's ProtobufExtensions.AddAccountTypeInfo)
		/// create the object and then set its properties; taken from 057's copy of this class.
		/// </summary>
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
