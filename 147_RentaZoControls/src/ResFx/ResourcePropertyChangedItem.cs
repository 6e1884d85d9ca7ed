using System;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The new name and description of a resource, sent with ClientResourceManager's property changed event.
	/// Written from its callers.
	/// </summary>
	public class ResourcePropertyChangedItem
	{
		public string ServerUrl { get; set; }
		public Guid Guid { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}
}
