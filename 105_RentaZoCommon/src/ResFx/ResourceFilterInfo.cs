/*
 * Three serializable filters, each deciding by one field whether a resource matches: its Guid, its
 * name ignoring case, or its restricted project Guid.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using RentaZo.Common.Resources;

namespace RentaZo.Common.ResFx
{
	[Serializable]
	public class ResourceFilterInfoByGuid : ResourceFilterInfo
	{
		public Guid ResourceGuid;

		public override bool IsMatch(ResourceInfo resourceInfo)
		{
			return resourceInfo.Guid == this.ResourceGuid;
		}
	}

	[Serializable]
	public class ResourceFilterInfoByExactName : ResourceFilterInfo
	{
		public string Name;

		public override bool IsMatch(ResourceInfo resourceInfo)
		{
			// Both sides are lower-cased with the invariant culture, so "Glossary" matches
			// "GLOSSARY". A null name on either side throws.
			return resourceInfo.Name.ToLower(CultureInfo.InvariantCulture) == this.Name.ToLower(CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public class ResourceFilterInfoByRestrictedProjectId : ResourceFilterInfo
	{
		public Guid RestrictedProjectGuid;

		public override bool IsMatch(ResourceInfo resourceInfo)
		{
			return resourceInfo.RestrictedProjectId == this.RestrictedProjectGuid;
		}
	}
}
