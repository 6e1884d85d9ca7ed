using System.Collections;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.DocConverters.MSWord
{
	/// <summary>
	/// Összerendelések a Word nyelvazonosítói és a .NET CultureInfo nevek között.
	/// Egy nyelvazonosítóhoz több CultureInfo név is tartozhat (pl. "de" és "de-DE"),
	/// visszafelé viszont minden nyelvazonosítóhoz pontosan egy név tartozik.
	/// </summary>
	public class CultureMap
	{
		private static Hashtable _languageLookup;
		private static Hashtable _cultureLookup;

		/// <summary>
		/// Each identifier goes into _cultureLookup exactly once, because Hashtable.Add throws
		/// ArgumentException on a duplicate key, and an exception in a static constructor leaves
		/// the whole type unusable (TypeInitializationException). Several culture names may map to
		/// one identifier in _languageLookup, so the reverse lookup of such an identifier returns
		/// only the one name given here. For example, "de" and "de-DE" both give wdGerman, but
		/// wdGerman gives back "de".
		/// </summary>
		static CultureMap()
		{
			// Both tables start with room for 85 entries. The capacity is only an initial size and
			// the tables grow past it, so adding languages needs no change here.
			_languageLookup = new Hashtable(85);
			_cultureLookup = new Hashtable(85);

			_languageLookup.Add("zh-HK", Word.WdLanguageID.wdChineseHongKongSAR); // Chinese (Traditional) - Hong Kong SAR
			_cultureLookup.Add(Word.WdLanguageID.wdChineseHongKongSAR, "zh-HK");
			_languageLookup.Add("zh-MO", Word.WdLanguageID.wdChineseMacaoSAR); // Chinese (Traditional) - Macao SAR
			_cultureLookup.Add(Word.WdLanguageID.wdChineseMacaoSAR, "zh-MO");
			// The Chinese entries have only regional names; "zh" on its own is not mapped in
			// either direction.
			_languageLookup.Add("zh-CN", Word.WdLanguageID.wdSimplifiedChinese); // Chinese (PRC)
			_cultureLookup.Add(Word.WdLanguageID.wdSimplifiedChinese, "zh-CN");
			_languageLookup.Add("zh-SG", Word.WdLanguageID.wdChineseSingapore); // Chinese (Simplified) - Singapore
			_cultureLookup.Add(Word.WdLanguageID.wdChineseSingapore, "zh-SG");
			_languageLookup.Add("zh-TW", Word.WdLanguageID.wdTraditionalChinese); // Chinese (Taiwan)
			_cultureLookup.Add(Word.WdLanguageID.wdTraditionalChinese, "zh-TW");

			// Pattern for languages with a neutral and a specific name: both names map to the
			// identifier, and only the neutral name is stored for the reverse lookup. So "cs-CZ"
			// becomes wdCzech, which turns back into "cs", not "cs-CZ".
			_languageLookup.Add("cs", Word.WdLanguageID.wdCzech); // Czech
			_cultureLookup.Add(Word.WdLanguageID.wdCzech, "cs");
			_languageLookup.Add("cs-CZ", Word.WdLanguageID.wdCzech); // Czech
			_languageLookup.Add("da", Word.WdLanguageID.wdDanish); // Danish
			_cultureLookup.Add(Word.WdLanguageID.wdDanish, "da");
			_languageLookup.Add("da-DK", Word.WdLanguageID.wdDanish); // Danish

			_languageLookup.Add("nl", Word.WdLanguageID.wdDutch); // Dutch
			_cultureLookup.Add(Word.WdLanguageID.wdDutch, "nl");
			// The Belgian and Swiss variants have their own identifiers, so they map both ways to
			// the regional name, unlike "nl-NL", which only maps forward to wdDutch.
			_languageLookup.Add("nl-BE", Word.WdLanguageID.wdBelgianDutch); // Dutch - Belgian
			_cultureLookup.Add(Word.WdLanguageID.wdBelgianDutch, "nl-BE");
			_languageLookup.Add("nl-NL", Word.WdLanguageID.wdDutch); // Dutch - Standard

			_languageLookup.Add("en-AU", Word.WdLanguageID.wdEnglishAUS); // English - Australia
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishAUS, "en-AU");
			_languageLookup.Add("en-BZ", Word.WdLanguageID.wdEnglishBelize); // English - Belize
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishBelize, "en-BZ");
			_languageLookup.Add("en-CA", Word.WdLanguageID.wdEnglishCanadian); // English - Canada
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishCanadian, "en-CA");
			_languageLookup.Add("en-CB", Word.WdLanguageID.wdEnglishCaribbean); // English - Caribbean
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishCaribbean, "en-CB");
			_languageLookup.Add("en-IE", Word.WdLanguageID.wdEnglishIreland); // English - Eire
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishIreland, "en-IE");
			_languageLookup.Add("en-JM", Word.WdLanguageID.wdEnglishJamaica); // English - Jamaica
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishJamaica, "en-JM");
			_languageLookup.Add("en-NZ", Word.WdLanguageID.wdEnglishNewZealand); // English - New Zealand
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishNewZealand, "en-NZ");
			_languageLookup.Add("en-PH", Word.WdLanguageID.wdEnglishPhilippines); // English - Philippines
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishPhilippines, "en-PH");
			_languageLookup.Add("en-ZA", Word.WdLanguageID.wdEnglishSouthAfrica); // English - South Africa
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishSouthAfrica, "en-ZA");
			_languageLookup.Add("en-TT", Word.WdLanguageID.wdEnglishTrinidadTobago); // English - Trinidad
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishTrinidadTobago, "en-TT");
			_languageLookup.Add("en-GB", Word.WdLanguageID.wdEnglishUK); // English - United Kingdom
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishUK, "en-GB");
			_languageLookup.Add("en-US", Word.WdLanguageID.wdEnglishUS); // English - United States
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishUS, "en-US");
			_languageLookup.Add("en-ZW", Word.WdLanguageID.wdEnglishZimbabwe); // English - Zimbabwe
			_cultureLookup.Add(Word.WdLanguageID.wdEnglishZimbabwe, "en-ZW");

			_languageLookup.Add("fi", Word.WdLanguageID.wdFinnish); // Finnish
			_cultureLookup.Add(Word.WdLanguageID.wdFinnish, "fi");
			_languageLookup.Add("fi-FI", Word.WdLanguageID.wdFinnish); // Finnish

			_languageLookup.Add("fr", Word.WdLanguageID.wdFrench); // French
			_cultureLookup.Add(Word.WdLanguageID.wdFrench, "fr");
			_languageLookup.Add("fr-BE", Word.WdLanguageID.wdBelgianFrench); // French - Belgian
			_cultureLookup.Add(Word.WdLanguageID.wdBelgianFrench, "fr-BE");
			_languageLookup.Add("fr-CA", Word.WdLanguageID.wdFrenchCanadian); // French - Canadian
			_cultureLookup.Add(Word.WdLanguageID.wdFrenchCanadian, "fr-CA");
			_languageLookup.Add("fr-FR", Word.WdLanguageID.wdFrench); // French - Standard
			_languageLookup.Add("fr-LU", Word.WdLanguageID.wdFrenchLuxembourg); // French - Luxembourg
			_cultureLookup.Add(Word.WdLanguageID.wdFrenchLuxembourg, "fr-LU");
			_languageLookup.Add("fr-MC", Word.WdLanguageID.wdFrenchMonaco); // French - Monaco
			_cultureLookup.Add(Word.WdLanguageID.wdFrenchMonaco, "fr-MC");
			_languageLookup.Add("fr-CH", Word.WdLanguageID.wdSwissFrench); // French - Swiss
			_cultureLookup.Add(Word.WdLanguageID.wdSwissFrench, "fr-CH");

			_languageLookup.Add("de", Word.WdLanguageID.wdGerman); // German
			_cultureLookup.Add(Word.WdLanguageID.wdGerman, "de");
			_languageLookup.Add("de-AT", Word.WdLanguageID.wdGermanAustria); // German - Austrian
			_cultureLookup.Add(Word.WdLanguageID.wdGermanAustria, "de-AT");
			_languageLookup.Add("de-DE", Word.WdLanguageID.wdGerman); // German - Standard
			_languageLookup.Add("de-LI", Word.WdLanguageID.wdGermanLiechtenstein); // German - Liechtenstein
			_cultureLookup.Add(Word.WdLanguageID.wdGermanLiechtenstein, "de-LI");
			_languageLookup.Add("de-LU", Word.WdLanguageID.wdGermanLuxembourg); // German - Luxembourg
			_cultureLookup.Add(Word.WdLanguageID.wdGermanLuxembourg, "de-LU");
			_languageLookup.Add("de-CH", Word.WdLanguageID.wdSwissGerman); // German - Swiss
			_cultureLookup.Add(Word.WdLanguageID.wdSwissGerman, "de-CH");

			_languageLookup.Add("el", Word.WdLanguageID.wdGreek); // Greek
			_cultureLookup.Add(Word.WdLanguageID.wdGreek, "el");

            // Hungarian is only entered as "hu-HU", so ToLanguageID("hu") throws, while
            // wdHungarian gives "hu-HU" back.
            _languageLookup.Add("hu-HU", Word.WdLanguageID.wdHungarian); // Hungarian
            _cultureLookup.Add(Word.WdLanguageID.wdHungarian, "hu-HU");

			// The reverse entry for wdGreek was added above with "el", so the specific name goes
			// only into the forward table. Adding it to _cultureLookup again would throw.
			_languageLookup.Add("el-GR", Word.WdLanguageID.wdGreek); // Greek

			_languageLookup.Add("it", Word.WdLanguageID.wdItalian); // Italian
			_cultureLookup.Add(Word.WdLanguageID.wdItalian, "it");
			_languageLookup.Add("it-IT", Word.WdLanguageID.wdItalian); // Italian - Standard
			_languageLookup.Add("it-CH", Word.WdLanguageID.wdSwissItalian); // Italian - Swiss
			_cultureLookup.Add(Word.WdLanguageID.wdSwissItalian, "it-CH");

			_languageLookup.Add("ja", Word.WdLanguageID.wdJapanese); // Japanese
			_cultureLookup.Add(Word.WdLanguageID.wdJapanese, "ja");
			_languageLookup.Add("ja-JP", Word.WdLanguageID.wdJapanese); // Japanese

			// Norwegian has only region-specific names, so "nb" or "nn" alone cannot be looked up.
			_languageLookup.Add("nb-NO", Word.WdLanguageID.wdNorwegianBokmol); // Norwegian Bokmål
			_cultureLookup.Add(Word.WdLanguageID.wdNorwegianBokmol, "nb-NO");
			_languageLookup.Add("nn-NO", Word.WdLanguageID.wdNorwegianNynorsk); // Norwegian Nynorsk
			_cultureLookup.Add(Word.WdLanguageID.wdNorwegianNynorsk, "nn-NO");

			_languageLookup.Add("pl", Word.WdLanguageID.wdPolish); // Polish
			_cultureLookup.Add(Word.WdLanguageID.wdPolish, "pl");
			_languageLookup.Add("pl-PL", Word.WdLanguageID.wdPolish); // Polish

			_languageLookup.Add("pt", Word.WdLanguageID.wdPortuguese); // Portuguese
			_cultureLookup.Add(Word.WdLanguageID.wdPortuguese, "pt");
			_languageLookup.Add("pt-BR", Word.WdLanguageID.wdPortugueseBrazil); // Portuguese - Brazilian
			_cultureLookup.Add(Word.WdLanguageID.wdPortugueseBrazil, "pt-BR");
			_languageLookup.Add("pt-PT", Word.WdLanguageID.wdPortuguese); // Portuguese - Iberian

			_languageLookup.Add("ru", Word.WdLanguageID.wdRussian); // Russian
			_cultureLookup.Add(Word.WdLanguageID.wdRussian, "ru");
			_languageLookup.Add("ru-RU", Word.WdLanguageID.wdRussian); // Russian

			// Spanish has no neutral "es" entry: only regional names map, and wdSpanish turns back
			// into "es-ES".
			_languageLookup.Add("es-AR", Word.WdLanguageID.wdSpanishArgentina); // Spanish - Argentina
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishArgentina, "es-AR");
			_languageLookup.Add("es-BO", Word.WdLanguageID.wdSpanishBolivia); // Spanish - Bolivia
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishBolivia, "es-BO");
			_languageLookup.Add("es-CL", Word.WdLanguageID.wdSpanishChile); // Spanish - Chile
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishChile, "es-CL");
			_languageLookup.Add("es-CO", Word.WdLanguageID.wdSpanishColombia);  // Spanish - Colombia
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishColombia, "es-CO");
			_languageLookup.Add("es-CR", Word.WdLanguageID.wdSpanishCostaRica); // Spanish - Costa Rica
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishCostaRica, "es-CR");
			_languageLookup.Add("es-DO", Word.WdLanguageID.wdSpanishDominicanRepublic);  // Spanish - Dominican Republic
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishDominicanRepublic, "es-DO");
			_languageLookup.Add("es-EC", Word.WdLanguageID.wdSpanishEcuador); // Spanish - Ecuador
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishEcuador, "es-EC");
			_languageLookup.Add("es-SV", Word.WdLanguageID.wdSpanishElSalvador); // Spanish - El Salvador
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishElSalvador, "es-SV");
			_languageLookup.Add("es-GT", Word.WdLanguageID.wdSpanishGuatemala);  // Spanish - Guatemala
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishGuatemala, "es-GT");
			_languageLookup.Add("es-HN", Word.WdLanguageID.wdSpanishHonduras); // Spanish - Honduras
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishHonduras, "es-HN");
			_languageLookup.Add("es-MX", Word.WdLanguageID.wdMexicanSpanish);  // Spanish - Mexican
			_cultureLookup.Add(Word.WdLanguageID.wdMexicanSpanish, "es-MX");
			_languageLookup.Add("es-NI", Word.WdLanguageID.wdSpanishNicaragua); // Spanish - Nicaragua
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishNicaragua, "es-NI");
			_languageLookup.Add("es-PA", Word.WdLanguageID.wdSpanishPanama);  // Spanish - Panama
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishPanama, "es-PA");
			_languageLookup.Add("es-PY", Word.WdLanguageID.wdSpanishParaguay); // Spanish - Paraguay
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishParaguay, "es-PY");
			_languageLookup.Add("es-PE", Word.WdLanguageID.wdSpanishPeru); // Spanish - Peru
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishPeru, "es-PE");
			// "es-ES" is the only name for wdSpanish, so the reverse lookup of wdSpanish is the
			// specific name, unlike French or German, where it is the neutral one.
			_languageLookup.Add("es-ES", Word.WdLanguageID.wdSpanish);  // Spanish - Spain
			_cultureLookup.Add(Word.WdLanguageID.wdSpanish, "es-ES");
			_languageLookup.Add("es-UY", Word.WdLanguageID.wdSpanishUruguay); // Spanish - Uruguay
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishUruguay, "es-UY");
			_languageLookup.Add("es-VE", Word.WdLanguageID.wdSpanishVenezuela);  // Spanish - Venezuela
			_cultureLookup.Add(Word.WdLanguageID.wdSpanishVenezuela, "es-VE");

			_languageLookup.Add("sv", Word.WdLanguageID.wdSwedish); // Swedish
			_cultureLookup.Add(Word.WdLanguageID.wdSwedish, "sv");
			_languageLookup.Add("sv-FI", Word.WdLanguageID.wdSwedishFinland); // Swedish - Finland
			_cultureLookup.Add(Word.WdLanguageID.wdSwedishFinland, "sv-FI");
			_languageLookup.Add("sv-SE", Word.WdLanguageID.wdSwedish); // Swedish
		}

		/// <summary>
		/// Megmondja a .NETes CultureInfo névhez a Word által ismert 
		/// nyelvazonosítót.
		/// </summary>
		/// <param name="cultureName">.NET CultureInfo.Name, pl. "de-DE".</param>
		/// <returns>A Word nyelvazonosítója.</returns>
		public static Word.WdLanguageID ToLanguageID(string cultureName)
		{
			// Hashtable returns null for a key it does not hold, and unboxing null to the enum
			// throws NullReferenceException, so only culture names added in the static constructor
			// may be passed here. The match is case-sensitive and exact: "de-de" or "de_DE" are
			// not found. A null cultureName makes the Hashtable indexer throw
			// ArgumentNullException.
			return (Word.WdLanguageID)_languageLookup[cultureName];
		}

		/// <summary>
		/// Megmondja a nyelvazonosítóhoz tartozó .NETes CultureInfo nevet.
		/// </summary>
		/// <param name="languageID">A Word nyelvazonosítója.</param>
		/// <returns>A CultureInfo neve, vagy null, ha nincs ilyen összerendelés.</returns>
		public static string ToCultureName(Word.WdLanguageID languageID)
		{
			// The "as string" cast keeps an unmapped identifier from throwing: it gives null
			// instead, so callers must check for null. Enum keys are boxed, and boxed values of
			// the same enum compare equal, so any WdLanguageID value can be used as a key.
			return _cultureLookup[languageID] as string;
		}
	}

	/// <summary>
	/// Reprezentál egy elérhető nyelvet a Word nyelveként (immutable).
	/// </summary>
	public struct AvailableLanguage
	{
		/// <summary>
		/// A nyelv Word-azonosítója.
		/// </summary>
		public readonly Word.WdLanguageID LanguageID;
		/// <summary>
		/// A nyelv localizált neve, pl "Magyar".
		/// </summary>
		public readonly string NameLocal;
		/// <summary>
		/// A .NET CultureInfo neve a nyelv, pl. "de-DE".
		/// </summary>
		public readonly string CultureName;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="languageID">Word nyelvazonosítója.</param>
		/// <param name="nameLocal">Helyi név.</param>
		/// <param name="cultureName">.NET CultureInfo.Name, pl. "de-DE".</param>
		public AvailableLanguage(Word.WdLanguageID languageID, string nameLocal, string cultureName)
		{
			this.LanguageID = languageID;
			this.NameLocal = nameLocal;
			this.CultureName = cultureName;
		}

		/// <summary>
		/// A toString() felüldefiniálva, hogy ilyen módon tudjuk listázni az 
		/// elérhetõ Word-nyelveket, pl. listboxok Items kollekciójában.
		/// </summary>
		/// <returns>A nyelv <c>NameLocal</c> változója.</returns>
		public override string ToString()
		{
			// List controls show an item through ToString, so the local name is what appears in
			// the list. A null NameLocal shows as an empty entry.
			return this.NameLocal;
		}
	}
}
