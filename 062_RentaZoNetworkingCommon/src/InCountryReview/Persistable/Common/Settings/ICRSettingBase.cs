/*
 * Abstract settings shared by ICRSetting and ICRSettingSnapshot; the KnownType attributes let a
 * data contract serializer accept either derived type wherever this base type is declared.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings.Display;
using RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings.QA;
using RentaZo.Networking.Common.InCountryReview.Persistable.Document;
using RentaZo.Networking.Common.InCountryReview.Persistable.Settings;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings
{
	[KnownType(typeof(ICRSetting))]
	[KnownType(typeof(ICRSettingSnapshot))]
	[Serializable]
	public abstract class ICRSettingBase
	{
		public ReadAndWritePermission ReadAndWritePermission { get; set; }

		public DefaultDisplayConfig DefaultDisplayConfig { get; set; }

		public QAConfig QAConfig { get; set; }

		/// <summary>
		/// Creates both nested configs so they are not null; ReadAndWritePermission is left at its
		/// default 0, which is CommentOnly.
		/// </summary>
		public ICRSettingBase()
		{
			DefaultDisplayConfig = new DefaultDisplayConfig();
			QAConfig = new QAConfig();
		}
	}
}
