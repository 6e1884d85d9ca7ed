using System;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// Engine contract: one session kind for lookups and one for storing translations, both
	/// disposable alongside the engine.
	/// </summary>
	public interface IEngine2 : IEngineCommon, IDisposable
	{
		ISession CreateLookupSession();
		ISessionForStoringTranslations CreateStoreTranslationSession();
		// EngineBase throws NotSupportedException unless the engine offers rich lookups.
		IRichSession CreateRichLookupSession();
	}
}
