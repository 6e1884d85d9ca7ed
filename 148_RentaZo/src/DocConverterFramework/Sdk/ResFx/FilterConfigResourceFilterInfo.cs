using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;

namespace RentaZo.DocConverterFramework.Sdk.ResFx
{
	/// <summary>
	/// Lists the filter configurations of one filter. When AdditionalProperty is given, the configuration's additional property
	/// (an XML DTD or namespace) must be one of them; when AdditionalPropertyExtensions is given, one of the configuration's
	/// extensions (such as a root tag) must equal one of them.
	/// </summary>
	[Serializable]
	public class FilterConfigResourceFilterInfo : ResourceFilterInfo
	{
		public string FilterName { get; set; }
		public string[] AdditionalProperty { get; set; }
		public List<string[]> AdditionalPropertyExtensions { get; set; }

		public override bool IsMatch(ResourceInfo resourceInfo)
		{
			var info = resourceInfo as FilterConfigResourceInfo;
			if (info == null || (FilterName != null && info.FilterName != FilterName))
				return false;
			if (AdditionalProperty != null && !AdditionalProperty.Contains(info.AdditionalProperty))
				return false;
			return AdditionalPropertyExtensions == null || (info.AdditionalPropertyExtensions != null
				&& info.AdditionalPropertyExtensions.Any(e => AdditionalPropertyExtensions.Any(f => e.SequenceEqual(f))));
		}
	}
}
