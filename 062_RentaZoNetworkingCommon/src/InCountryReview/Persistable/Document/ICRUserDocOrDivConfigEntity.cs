/*
 * Serializable configuration stored under the XML root ICRUserDocOrDivConfig, combining a settings
 * snapshot, the allowed resources and a message.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Document
{
	[Serializable]
	[XmlRoot("ICRUserDocOrDivConfig")]
	public class ICRUserDocOrDivConfigEntity
	{
		public const string DbKey = "InCountryReview.Configuration.UserDocOrDiv";

		public ICRSettingSnapshot IcrSettingSnapshot { get; set; }

		public AllowedResourcesConfig Resources { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// Creates the snapshot and the resources so both are non-null; Message stays null until it
		/// is set.
		/// </summary>
		public ICRUserDocOrDivConfigEntity()
		{
			IcrSettingSnapshot = new ICRSettingSnapshot();
			Resources = new AllowedResourcesConfig();
		}
	}
}
