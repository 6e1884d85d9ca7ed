using System;
using System.Drawing;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// Abstract base that fixes the IEngine2 contract; subclasses must supply every member,
	/// including Dispose, since nothing is implemented here.
	/// </summary>
	public abstract class EngineBase : IEngine2, IParallelEngine
	{
		public abstract Image SmallIcon { get; }
		public abstract bool SupportsFuzzyCorrection { get; }

		public abstract ISession CreateLookupSession();
		public abstract ISessionForStoringTranslations CreateStoreTranslationSession();
		/// <summary>Only engines whose director reports a rich capability (e.g. AGT) offer this.</summary>
		public virtual IRichSession CreateRichLookupSession() => throw new NotSupportedException();
		/// <summary>One request at a time unless the engine says otherwise.</summary>
		public virtual int MaxDegreeOfParallelism => 1;

		public abstract void Dispose();
		public abstract void SetProperty(string name, string value);
	}
}
