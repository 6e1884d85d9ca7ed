/*
 * Holds one source and target language code pair and passes it to every translation session it
 * creates. The engine itself offers no fuzzy correction and no small icon.
 */
using System;
using System.Drawing;

using RentaZo.MTInterfaces;

namespace RentaZo.MicrosoftMT
{
	public class Engine : IEngine
    {
        #region members

        private readonly string srcLangCode;
        private readonly string trgLangCode;

        #endregion members

        internal Engine(string srcLangCode, string trgLangCode)
		{
			this.srcLangCode = srcLangCode;
			this.trgLangCode = trgLangCode;
		}

        #region IEngine interface implementation

		public bool SupportsFuzzyCorrection
		{
			get { return false; }
		}

		public Image SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// Each call builds a separate Session from the stored codes, and the session does its own
		/// language code mapping.
		/// </summary>
		public ISession CreateSession()
		{
			return new Session(srcLangCode, trgLangCode);
		}

        public void SetProperty(string name, string value)
		{
			throw new NotImplementedException();
		}

        #endregion IEngine interface implementation

        public void Dispose()
        { }
    }
}
