using System;
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.DocConverterFramework.Sdk.ResFx
{
	/// <summary>
	/// Resource information of a filter configuration: the filter it is for and, for a chained
	/// configuration, the filter of its first link.
	/// </summary>
	[Serializable]
	public class FilterConfigResourceInfo : ResourceInfo
	{
		public string FilterName { get; set; }
		public string AdditionalProperty { get; set; }
		public List<List<string>> AdditionalPropertyExtensions { get; set; }
		public string FirstFilterConfigurationConverterName { get; set; }

		public FilterConfigResourceInfo()
		{
		}

		public FilterConfigResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, string filterName)
			: base(guid, name, description, isReadonly, isDefault)
		{
			FilterName = filterName;
		}

		// Keeps the filter fields, which the base class's Clone would drop.
		public override ResourceInfo Clone()
		{
			return (ResourceInfo)MemberwiseClone();
		}
	}
}
