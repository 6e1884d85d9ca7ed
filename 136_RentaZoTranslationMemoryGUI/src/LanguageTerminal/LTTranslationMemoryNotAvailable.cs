using RentaZo.Common;

namespace RentaZo.TranslationMemory.GUI.LanguageTerminal
{
	/// <summary>
	/// A Language Terminal TM service call that failed with a fault of no known reason (in no part;
	/// written from its caller, LTProxyWrapper): the user sees that the service is not available.
	/// </summary>
	internal class LTTranslationMemoryNotAvailable : UserException
	{
		public LTTranslationMemoryNotAvailable()
			: base(ExceptionMessageSources.RentaZoResourceManager, "Common.LanguageTerminal.ServiceNotAvailable.Msg")
		{
		}
	}
}
