/*
 * Holds a localized name and a localized file type as read-only fields, set once by the
 * constructor.
 */
namespace RentaZo.DocConverterConfiguration
{
	public class DefaultConverterForItemModel
	{
		public readonly string LocalizedName;
		public readonly string LocalizedFileType;

		public DefaultConverterForItemModel(string localizedname, string localizedFileType)
		{
			this.LocalizedName = localizedname;
			this.LocalizedFileType = localizedFileType;
		}
	}
}
