// A resource as an item of a list box or combo box (in no part of the first commit), written from
// ChainedFilterConfigResourcePropertyForm: an item shows its resource's name, or a custom text for an item with no
// resource (the "none" entry).
using RentaZo.Common.ResFx;

namespace RentaZo.DocConverterConfiguration.ResFx
{
	public class ResourceInfoGuiInListbox
	{
		private readonly string customText;

		public ResourceInfoGuiInListbox(ResourceInfo resourceInfo)
		{
			ResourceInfo = resourceInfo;
		}

		private ResourceInfoGuiInListbox(string customText)
		{
			this.customText = customText;
		}

		public static ResourceInfoGuiInListbox CreateWithCustomText(string text)
		{
			return new ResourceInfoGuiInListbox(text);
		}

		public ResourceInfo ResourceInfo { get; private set; }

		public override string ToString()
		{
			return ResourceInfo != null ? ResourceInfo.Name : customText;
		}
	}
}
