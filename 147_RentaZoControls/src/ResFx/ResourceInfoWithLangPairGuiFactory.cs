using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Makes the list item of a resource with a language pair for GuiFactory. Written from its caller.
	/// </summary>
	public class ResourceInfoWithLangPairGuiFactory : ResourceInfoGuiFactory
	{
		public override object CreateGuiObject(object sourceData)
		{
			return new ResourceInfoWithLangPairGui((ResourceInfoWithLangPair)sourceData);
		}
	}
}
