using System;
using System.Collections.Generic;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Raised by ConfigWrapper when a config is registered (a server config that arrives late):
	/// the filter's display name and the full sorted key list of that filter, so a listener can
	/// replace its list wholesale. (In no part of the first commit; written from ConfigWrapper.)
	/// </summary>
	public class ConfigRegisteredEventArgs : EventArgs
	{
		public string FilterName { get; private set; }

		public List<Guid> GuidList { get; private set; }

		public ConfigRegisteredEventArgs(string filterName, List<Guid> guidList)
		{
			FilterName = filterName;
			GuidList = guidList;
		}
	}
}
