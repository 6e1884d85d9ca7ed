/*
 * Immutable bundle of language codes and plug-in settings that a director's
 * IsLanguagePairSupported checks, with the same shape as CreateEngineParams.
 */
namespace RentaZo.MTInterfaces
{
	public class LanguagePairSupportedParams
	{
		public readonly string SourceLangCode;
		public readonly string TargetLangCode;

		public readonly PluginSettings PluginSettings;

		public LanguagePairSupportedParams(string srcLangCode, string trgLangCode, PluginSettings pluginSettings)
		{
			this.SourceLangCode = srcLangCode;
			this.TargetLangCode = trgLangCode;
			this.PluginSettings = pluginSettings;
		}
	}
}
