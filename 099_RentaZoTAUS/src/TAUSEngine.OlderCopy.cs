/*
 * Holds one language pair, converted once in the constructor to the API's locale codes, and hands
 * each new session both converted codes plus the original host source code.
 */
using System;
using RentaZo.TMInterfaces;
using RentaZo.Addins.Common.DataStructures;
using System.Windows.Forms;

namespace RentaZo.TAUS
{
	internal class TAUSEngine: EngineBase
	{
		private readonly string srcLang;
		private readonly string trgLang;
		private readonly string rentaZoSrcLang;
		private bool disposed = false;

		public TAUSEngine(string sourceLang, string targetLang)
		{
			// GetTAUSLangCode returns null for an unmapped code, so an unsupported pair leaves
			// these fields null and passes the nulls on to every session.
			this.srcLang = TAUSHelper.Instance.GetTAUSLangCode(sourceLang);
			this.trgLang = TAUSHelper.Instance.GetTAUSLangCode(targetLang);
			this.rentaZoSrcLang = sourceLang;
		}

		public override ISession CreateSession() { return new TAUSSession(this.srcLang, this.trgLang, this.rentaZoSrcLang); }

		public override void Dispose()
		{
			dispose(true);
			GC.SuppressFinalize(this);
		}

		~TAUSEngine()
		{
			dispose(false);
		}

		private void dispose(bool disposing)
		{

			if (!this.disposed)
			{
			}

			this.disposed = true;
		}

    }


}
