using System.Drawing;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// Abstract base that fixes the IEngine2 contract; subclasses must supply every member,
	/// including Dispose, since nothing is implemented here.
	/// </summary>
	public abstract class EngineBase : IEngine2
	{
		public abstract Image SmallIcon { get; }
		public abstract bool SupportsFuzzyCorrection { get; }

		public abstract ISession CreateLookupSession();
		public abstract ISessionForStoringTranslations CreateStoreTranslationSession();

		public abstract void Dispose();
		public abstract void SetProperty(string name, string value);
	}
}
