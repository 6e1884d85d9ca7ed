using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Makes the list item (ResourceInfoGui) of a plain ResourceInfo for GuiFactory. Written from its caller.
	/// </summary>
	public class ResourceInfoGuiFactory : IGuiFactory
	{
		public virtual object CreateGuiObject(object sourceData)
		{
			return new ResourceInfoGui((ResourceInfo)sourceData);
		}

		public TTargetGui CreateGuiObject<TTargetGui>(object sourceData)
		{
			return (TTargetGui)CreateGuiObject(sourceData);
		}
	}
}
