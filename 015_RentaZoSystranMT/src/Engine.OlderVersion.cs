using System;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using System.Drawing;

namespace RentaZo.SystranMT
{
	/// <summary>
	/// Creates sessions for one fixed language pair; holds no resources, so Dispose does nothing.
	/// </summary>
	public class Engine : IEngine, IDisposable
	{
		private readonly string srcLangCode;
		private readonly string trgLangCode;
		private readonly Options options;

		internal Engine(string srcLangCode, string trgLangCode, Options options)
		{
			this.options = options;
			this.srcLangCode = srcLangCode;
			this.trgLangCode = trgLangCode;
		}

		#region IEngine Members

		public bool SupportsFuzzyCorrection
		{
			get { return false; }
		}

		public Image SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Each session gets the options the engine was created with (the older session read the saved
		/// options when it was created).
		/// </summary>
		public ISession CreateSession()
		{
			return new Session(srcLangCode, trgLangCode, options);
		}

		/// <summary>The current engine contract's properties: this engine takes none.</summary>
		public void SetProperty(string name, string value)
		{
		}

		#endregion

		public void Dispose()
		{
		}
	}
}
