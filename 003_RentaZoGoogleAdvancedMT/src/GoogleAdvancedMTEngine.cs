/*
 * Engine for one language pair. It passes its languages and options to each new
 * GoogleAdvancedMTSession made by CreateLookupSession. Storing translations and SetProperty throw
 * NotSupportedException, and Dispose releases nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using RentaZo.MTInterfaces;
namespace RentaZo.GoogleAdvancedMT
{
	internal class GoogleAdvancedMTEngine : EngineBase
	{
		private string srcLangName;
		private string trgLangName;
		private readonly GoogleAdvancedMTOptions mtOptions;
		public GoogleAdvancedMTEngine(string srcLangName, string trgLangName, GoogleAdvancedMTOptions mtOptions)
		{
			this.srcLangName = srcLangName;
			this.trgLangName = trgLangName;
			this.mtOptions = mtOptions;
		}

		public override Image SmallIcon
		{
			get
			{
				Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLMT.deepl.bmp");
				return Image.FromStream(imgStream);
			}
		}

		/// <summary>
		/// Reported to the host as true without any per-session check.
		/// </summary>
		public override bool SupportsFuzzyCorrection
		{
			get
			{
				return true;
			}
		}

		public override ISession CreateLookupSession()
		{

			return new GoogleAdvancedMTSession(this.srcLangName, this.trgLangName, this.mtOptions);
		}

		public override ISessionForStoringTranslations CreateStoreTranslationSession()
		{
			// This engine offers no session for storing translations, so callers always get
			// NotSupportedException.
			throw new NotSupportedException();
		}

		public override void Dispose()
		{
		
		}

		public override void SetProperty(string name, string value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The host is told it may run up to 30 engine requests at once.
		/// </summary>
		public override int MaxDegreeOfParallelism => 30;
	}
}
