using System.Globalization;
using System.Resources;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// Localized strings. A product may register a subclass as the instance; without one, the
	/// strings shipped in this assembly are served.
	/// </summary>
	public class ResourceMgr
	{
		protected static ResourceMgr instance;

		private static readonly ResourceManager utilsStrings =
			new ResourceManager("Bridarix.Utils.Resources.Strings", typeof(ResourceMgr).Assembly);

		public static ResourceMgr Instance
		{
			get { return instance ?? (instance = new ResourceMgr()); }
		}

		/// <summary>
		/// A string of this assembly's own screens; the name itself when there is no such string.
		/// </summary>
		public virtual string GetStringFromUtils(string stringName)
		{
			return utilsStrings.GetString(stringName) ?? stringName;
		}

		/// <summary>
		/// The language's name in the UI language, from the culture of its locale; the code itself
		/// when the code has no known locale.
		/// </summary>
		public virtual string GetLanguageString(string langCode)
		{
			string locale = LanguageCodeMapper.GetLocaleCodeFromIsoCode3Letter(langCode);
			return locale == null ? langCode : CultureInfo.GetCultureInfo(locale).DisplayName;
		}
	}
}
