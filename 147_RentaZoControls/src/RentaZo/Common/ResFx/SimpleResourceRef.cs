using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Names one resource by its server URL (null or empty for a local one) and its guid, the pair that
	/// ResourceInfoGui.IsResourceOf matches a listed resource by.
	/// </summary>
	public class SimpleResourceRef
	{
		public string Url { get; }
		public Guid Guid { get; }

		public SimpleResourceRef(string url, Guid guid)
		{
			Url = url;
			Guid = guid;
		}

		public SimpleResourceRef(ResourceInfo resourceInfo)
			: this(resourceInfo.Url, resourceInfo.Guid)
		{
		}
	}
}
