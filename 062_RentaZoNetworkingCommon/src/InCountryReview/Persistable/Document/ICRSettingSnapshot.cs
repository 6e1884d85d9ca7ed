/*
 * Concrete settings type that adds nothing to ICRSettingBase and is held by the per-document
 * configuration entity.
 */
using System;
using RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Document
{
	[Serializable]
	public class ICRSettingSnapshot : ICRSettingBase
	{
	}
}
