using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Makes the list item of a resource with a language for GuiFactory. Written from its caller.
	/// </summary>
	public class ResourceInfoWithLangGuiFactory : ResourceInfoGuiFactory
	{
		public override object CreateGuiObject(object sourceData)
		{
			return new ResourceInfoWithLangGui((ResourceInfoWithLang)sourceData);
		}
	}
}
