/*
 * Named settings identified by a Guid, built on ICRSettingBase and listed by ICRSettingsEntity.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Settings
{
	[Serializable]
	public class ICRSetting : ICRSettingBase
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
	}
}
