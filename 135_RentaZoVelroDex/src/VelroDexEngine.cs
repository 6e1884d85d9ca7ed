/*
 * Holds the language pair and options and hands out sessions: lookup and store requests each get a
 * new VelroDexSession built from the same three values. Fuzzy correction is reported as
 * unsupported, and SetProperty and Dispose do nothing.
 */
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.LorvalorAPI;

namespace RentaZo.VelroDex
{
	public class VelroDexEngine : EngineBase
	{
		readonly string srcLangCode;

		readonly string trgLangCode;

		readonly VelroDexOptions options;

		public VelroDexEngine(string srcLangCode, string trgLangCode, VelroDexOptions options)
		{
			this.srcLangCode = srcLangCode;
			this.trgLangCode = trgLangCode;
			this.options = options;
		}
		
		public override ISession CreateLookupSession()
		{
			return new VelroDexSession(srcLangCode, trgLangCode, options);
		}

		public override ISessionForStoringTranslations CreateStoreTranslationSession()
		{
			return new VelroDexSession(srcLangCode, trgLangCode, options);
		}

		public override void SetProperty(string name, string value)
		{

		}

		public override Image SmallIcon
		{
			get
			{
				var assembly = System.Reflection.Assembly.GetExecutingAssembly();
				// Each read loads a fresh Image from the embedded resource; if the resource is
				// missing the stream is null and FromStream throws.
				return Image.FromStream(assembly.GetManifestResourceStream("RentaZo.VelroDex.Icon.bmp"));
			}
		}

		public override bool SupportsFuzzyCorrection => false;

		public override void Dispose()
		{
		}
	}
}
