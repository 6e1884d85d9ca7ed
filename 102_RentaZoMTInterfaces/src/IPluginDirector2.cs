using System.Windows.Forms;

namespace RentaZo.MTInterfaces
{
	public interface IPluginDirector2 : IPluginDirectorCommon
	{
		/// <summary>
		/// The host should check this before calling CreateStoreTranslationSession on an engine
		/// from this director.
		/// </summary>
		bool StoringTranslationSupported { get; }

		IEngine2 CreateEngine(CreateEngineParams args);
		PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings);
		bool IsLanguagePairSupported(LanguagePairSupportedParams args);
		// PluginDirectorBase answers these for every plug-in (false unless the plug-in says otherwise).
		bool SupportFuzzyForwarding { get; }
		bool HasCapability(string what);
	}
}
