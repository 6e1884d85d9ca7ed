/*
 * Immutable bundle of source and target language codes plus plug-in settings, passed to a plug-in
 * director's CreateEngine.
 */
namespace RentaZo.MTInterfaces
{
	public class CreateEngineParams
	{
		public readonly string SourceLangCode;
		public readonly string TargetLangCode;

		public readonly PluginSettings PluginSettings;

		public CreateEngineParams(string srcLangCode, string trgLangCode, PluginSettings pluginSettings)
		{
			this.SourceLangCode = srcLangCode;
			this.TargetLangCode = trgLangCode;
			this.PluginSettings = pluginSettings;
		}
	}
}
