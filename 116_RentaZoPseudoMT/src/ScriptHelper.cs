/*
 * Converts between the PseudoMTConfiguration.Script enum, fixed English script names, and display
 * names read from RentaZoResourceManager for the current UI language. GetNormalizedScript maps a
 * name written in any of ten hard-coded languages to the enum. GetLocalizedScriptName(string)
 * passes its input through that mapping first, so a name in any of those languages yields the
 * current-language label. GetNonLocalizedScriptName(string) compares only against the current
 * resource strings, so it recognises names in the active language alone. Unrecognised input makes
 * every method throw ArgumentException, except GetNormalizedScript, which returns Script.None.
 */
using RentaZo.Common;
using System;
using System.Linq;
using System.Text;

namespace RentaZo.PseudoMT {
	class ScriptHelper {

		/// <summary>
		/// Script.None maps to an empty string rather than a resource label, and any enum value not
		/// listed here throws.
		/// </summary>
		public static string GetLocalizedScriptName(PseudoMTConfiguration.Script script) {
			switch (script) {
				case PseudoMTConfiguration.Script.Arabic:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Arabic");
				case PseudoMTConfiguration.Script.Cyrillic:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Cyrillic");
				case PseudoMTConfiguration.Script.Greek:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Greek");
				case PseudoMTConfiguration.Script.Hanzi:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Hanzi");
				case PseudoMTConfiguration.Script.Japanese:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Japanese");
				case PseudoMTConfiguration.Script.Latin:
					return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Latin");
				case PseudoMTConfiguration.Script.None:
					return string.Empty;
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// For example, "Griechisch" normalizes to Script.Greek, becomes "Greek", and returns the
		/// Greek resource string. A name found in no table normalizes to None, whose name "None"
		/// matches no branch, so the method throws.
		/// </summary>
		public static string GetLocalizedScriptName(string nonLocalizedScritpName) {
			nonLocalizedScritpName = GetNormalizedScript(nonLocalizedScritpName).ToString();
			if (nonLocalizedScritpName.Equals("Latin"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Latin");
			if (nonLocalizedScritpName.Equals("Cyrillic"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Cyrillic");
			if (nonLocalizedScritpName.Equals("Japanese"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Japanese");
			if (nonLocalizedScritpName.Equals("Greek"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Greek");
			if (nonLocalizedScritpName.Equals("Arabic"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Arabic");
			if (nonLocalizedScritpName.Equals("Hanzi"))
				return RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Hanzi");

			throw new ArgumentException();
		}

		/// <summary>
		/// Unlike the localized overload, Script.None has no case here and throws.
		/// </summary>
		public static string GetNonLocalizedScriptName(PseudoMTConfiguration.Script script) {
			switch (script) {
				case PseudoMTConfiguration.Script.Arabic:
					return "Arabic";
				case PseudoMTConfiguration.Script.Cyrillic:
					return "Cyrillic";
				case PseudoMTConfiguration.Script.Greek:
					return "Greek";
				case PseudoMTConfiguration.Script.Hanzi:
					return "Hanzi";
				case PseudoMTConfiguration.Script.Japanese:
					return "Japanese";
				case PseudoMTConfiguration.Script.Latin:
					return "Latin";
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Returns the enum value rather than a string. Matching is an exact, case-sensitive
		/// string.Equals against each resource string, fetched again for every comparison. A null
		/// argument fails on the first Equals call.
		/// </summary>
		public static PseudoMTConfiguration.Script GetNonLocalizedScriptName(string localizedScriptName) {
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Latin")))
				return PseudoMTConfiguration.Script.Latin;
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Cyrillic")))
				return PseudoMTConfiguration.Script.Cyrillic;
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Japanese")))
				return PseudoMTConfiguration.Script.Japanese;
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Greek")))
				return PseudoMTConfiguration.Script.Greek;
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Arabic")))
				return PseudoMTConfiguration.Script.Arabic;
			if (localizedScriptName.Equals(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.Scripts.Hanzi")))
				return PseudoMTConfiguration.Script.Hanzi;

			throw new ArgumentException();

		}

		/// <summary>
		/// The arrays are parallel: position 0 to 5 always means Latin, Cyrillic, Japanese, Greek,
		/// Arabic, Hanzi. This order must match the switch below, and any added language array must
		/// keep it.
		/// </summary>
		public static PseudoMTConfiguration.Script GetNormalizedScript(string scriptName) {
			var english = new string[] { "Latin", "Cyrillic", "Japanese", "Greek", "Arabic", "Hanzi" };
			var german = new string[] { "Latein", "Kyrillisch", "Japanisch", "Griechisch", "Arabisch", "Hanzi" };
			var spanish = new string[] { "Latín", "Cirílico", "Japonés", "Griego", "Árabe", "Hanzi" };
			var french = new string[] { "Latin", "Cyrillique", "Japonais", "Grec", "Arabe", "Hanzi" };
			var hungarian = new string[] { "Latin", "Cirill betűs", "Japán", "Görög", "Arab", "Hanzi" };
			var japanese = new string[] { "ラテン語", "キリル文字", "日本語", "ギリシア語", "アラビア語", "漢字" };
			var polish = new string[] { "łaciński", "cyrylica", "japoński", "grecki", "arabski", "hanzi" };
			var portuguese = new string[] { "Latino", "Cirílico", "Japonês", "Grego", "Árabe", "Hanzi" };
			var russian = new string[] { "Латынь", "Кириллица", "Японский", "Греческий", "Арабский", "Ханьцзы" };
			var chinese = new string[] { "拉丁文", "斯拉夫字母", "日语", "希腊语", "阿拉伯语", "汉字" };

			// -1 is kept when no array contains the name, so the switch falls through to None.
			// Arrays are tried in order and the first one containing the name wins. Shared words
			// such as "Latin" or "Cirílico" sit at the same position in every array that has them,
			// so the order does not change the result. Lookup is exact and case-sensitive, so
			// "latin" gives None, and a null name is found nowhere.
			int index = -1;
			if (english.Contains(scriptName))
				index = Array.IndexOf(english, scriptName);
			else if (german.Contains(scriptName))
				index = Array.IndexOf(german, scriptName);
			else if (spanish.Contains(scriptName))
				index = Array.IndexOf(spanish, scriptName);
			else if (french.Contains(scriptName))
				index = Array.IndexOf(french, scriptName);
			else if (hungarian.Contains(scriptName))
				index = Array.IndexOf(hungarian, scriptName);
			else if (japanese.Contains(scriptName))
				index = Array.IndexOf(japanese, scriptName);
			else if (polish.Contains(scriptName))
				index = Array.IndexOf(polish, scriptName);
			else if (portuguese.Contains(scriptName))
				index = Array.IndexOf(portuguese, scriptName);
			else if (russian.Contains(scriptName))
				index = Array.IndexOf(russian, scriptName);
			else if (chinese.Contains(scriptName))
				index = Array.IndexOf(chinese, scriptName);

			// For example, "Japonais" is found at index 2 of the French array and yields
			// Script.Japanese.
			switch (index) {
				case 0:
					return PseudoMTConfiguration.Script.Latin;
				case 1:
					return PseudoMTConfiguration.Script.Cyrillic;
				case 2:
					return PseudoMTConfiguration.Script.Japanese;
				case 3:
					return PseudoMTConfiguration.Script.Greek;
				case 4:
					return PseudoMTConfiguration.Script.Arabic;
				case 5:
					return PseudoMTConfiguration.Script.Hanzi;
				default:
					return PseudoMTConfiguration.Script.None;
			}
		}
	}
}
