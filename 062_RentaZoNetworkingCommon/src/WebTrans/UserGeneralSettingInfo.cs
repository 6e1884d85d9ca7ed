/*
 * Holds a user's general WebTrans setting, a language, stored under KeyName.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class UserGeneralSettingInfo
	{
		[XmlIgnore]
		public const string KeyName = "WebTrans.User.General";
		public string Lang;
	}
}
