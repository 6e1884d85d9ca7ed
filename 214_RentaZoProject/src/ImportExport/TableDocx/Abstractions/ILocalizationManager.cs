/*
 * Maps keys to localized strings and language codes to names, locale IDs, RTL status.
 */
namespace RentaZo.Project.ImportExport.TableDocx.Abstractions
{
	internal interface ILocalizationManager
	{
		string GetString(string key);

		string GetLanguageString(string langCode);

		int? GetLocaleId(string langCode);

		bool IsRtlLanguage(string langCode);
	}
}
