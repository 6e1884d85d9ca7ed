/*
 * Serializable array of ICRSetting stored under the XML root ICRSettings.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Settings
{
	[Serializable]
	[XmlRoot("ICRSettings")]
	public class ICRSettingsEntity
	{
		public const string DbKey = "InCountryReview.Configuration.Settings";
		public ICRSetting[] Settings { get; set; }

		public ICRSettingsEntity()
		{
			Settings = Array.Empty<ICRSetting>();
		}

		/// <summary>
		/// Stores the given array as is, so a null argument leaves Settings null, unlike the empty
		/// array of the parameterless constructor.
		/// </summary>
		public ICRSettingsEntity(
			ICRSetting[] settings
			)
		{
			Settings = settings;
		}
	}
}
