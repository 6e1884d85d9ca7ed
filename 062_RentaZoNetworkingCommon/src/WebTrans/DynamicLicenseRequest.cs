/*
 * Serializable request for a license of the given edition type, optionally tied to a project;
 * ProjectGuid may be null, and both values are fixed at construction.
 */
using System;
using static RentaZo.Activator.Common.Edition;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class DynamicLicenseRequest
	{
		public readonly EditionTypes LicenseType;
		public readonly Guid? ProjectGuid;
		public DynamicLicenseRequest(EditionTypes edition, Guid? projectGuid)
		{
			LicenseType = edition;
			ProjectGuid = projectGuid;
		}
	}
}
