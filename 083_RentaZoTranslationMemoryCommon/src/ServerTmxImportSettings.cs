/*
 * Plain set of boolean switches for a TMX import, all false by default.
 */
namespace RentaZo.TranslationMemory.Common
{
	public class ServerTmxImportSettings
	{
		public bool ProcessTradosTmx;
		public bool ImportRentaZoFormatting;
		public bool ImportUtAsRentaZoTag;
		public bool CustomTagsAsRentaZoTags;
	}
}
