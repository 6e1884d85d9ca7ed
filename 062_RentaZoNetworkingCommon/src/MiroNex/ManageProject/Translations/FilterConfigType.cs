/*
 * Plain enum with no data contract attributes; Default is value 0.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	public enum FilterConfigType
	{
		Default,
		Custom,
		Stored
	}
}
