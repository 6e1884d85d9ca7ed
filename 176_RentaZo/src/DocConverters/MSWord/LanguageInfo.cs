/*
 * Translates between culture names such as "pt-BR" and WdLanguageIDWrapper language IDs, using two
 * static tables that the static constructor fills once, before any member of the class is first
 * used. The forward table maps culture names, compared case-insensitively, to an ID, so a neutral
 * name like "cs" and a regional one like "cs-CZ" can both reach the same ID. The reverse table
 * holds exactly one culture name per ID. ToLanguageID and ToMSLangId read the forward table,
 * ToCultureName reads the reverse one, and GetAllLanguagesOfTheMajorLanguage scans the forward
 * table's keys for every name that shares a culture's leading language part.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MSWord
{
    public static class LanguageInfo
    {
        /// <summary>
        /// Every entry is added with Dictionary.Add, which throws on a key that is already present.
        /// A repeated culture name, or a repeated ID in the reverse table, therefore makes this
        /// constructor fail, and the class then cannot be used at all. When adding a language, give
        /// each ID at most one reverse entry.
        /// </summary>
        static LanguageInfo()
        {
            // The invariant ignore-case comparer lets "EN-us" or "pt-br" find "en-US" or "pt-BR".
            // It also means two names that differ only in case count as the same key, so adding
            // both would throw.
            _languageLookup = new Dictionary<string, WdLanguageIDWrapper>(StringComparer.InvariantCultureIgnoreCase);
            // Keys use the enum's default equality. Values may repeat here (see the two Spanish
            // IDs below), but each ID can appear as a key only once.
            _cultureLookup = new Dictionary<WdLanguageIDWrapper, string>();

            // Only the regional form is registered for Hungarian, so a lookup of plain "hu" finds
            // nothing.
            _languageLookup.Add("hu-HU", WdLanguageIDWrapper.wdLanguageHungarian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageHungarian, "hu-HU");

            // Pattern used for many languages: the neutral name and the regional name both map
            // forward to the same ID, but only the neutral name goes into the reverse table. For
            // example, ToCultureName(wdLanguageCzech) returns "cs", and "cs-CZ" is accepted only
            // on the way in.
            _languageLookup.Add("cs", WdLanguageIDWrapper.wdLanguageCzech);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageCzech, "cs");
            _languageLookup.Add("cs-CZ", WdLanguageIDWrapper.wdLanguageCzech);

            _languageLookup.Add("da", WdLanguageIDWrapper.wdLanguageDanish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageDanish, "da");
            _languageLookup.Add("da-DK", WdLanguageIDWrapper.wdLanguageDanish);

            _languageLookup.Add("nl", WdLanguageIDWrapper.wdLanguageDutch);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageDutch, "nl");
            // Belgian Dutch has its own ID and its own reverse entry, while "nl-NL" below shares
            // the plain Dutch ID, which reverses to "nl".
            _languageLookup.Add("nl-BE", WdLanguageIDWrapper.wdLanguageDutchBelgium);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageDutchBelgium, "nl-BE");
            _languageLookup.Add("nl-NL", WdLanguageIDWrapper.wdLanguageDutch);

            // Each regional English name has a distinct ID and reverses to itself. The neutral
            // "en" is registered much further down and shares the US ID.
            _languageLookup.Add("en-AU", WdLanguageIDWrapper.wdLanguageEnglishAustralia);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishAustralia, "en-AU");
            _languageLookup.Add("en-BZ", WdLanguageIDWrapper.wdLanguageEnglishBelize);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishBelize, "en-BZ");
            _languageLookup.Add("en-CA", WdLanguageIDWrapper.wdLanguageEnglishCanada);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishCanada, "en-CA");
            _languageLookup.Add("en-CB", WdLanguageIDWrapper.wdLanguageEnglishCaribbean);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishCaribbean, "en-CB");
            _languageLookup.Add("en-IE", WdLanguageIDWrapper.wdLanguageEnglishIreland);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishIreland, "en-IE");
            _languageLookup.Add("en-JM", WdLanguageIDWrapper.wdLanguageEnglishJamaica);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishJamaica, "en-JM");
            _languageLookup.Add("en-NZ", WdLanguageIDWrapper.wdLanguageEnglishNewZealand);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishNewZealand, "en-NZ");
            _languageLookup.Add("en-PH", WdLanguageIDWrapper.wdLanguageEnglishPhilippines);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishPhilippines, "en-PH");
            _languageLookup.Add("en-ZA", WdLanguageIDWrapper.wdLanguageEnglishSouthAfrica);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishSouthAfrica, "en-ZA");
            _languageLookup.Add("en-TT", WdLanguageIDWrapper.wdLanguageEnglishTrinidadTobago);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishTrinidadTobago, "en-TT");
            _languageLookup.Add("en-GB", WdLanguageIDWrapper.wdLanguageEnglishUK);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishUK, "en-GB");
            _languageLookup.Add("en-US", WdLanguageIDWrapper.wdLanguageEnglishUS);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishUS, "en-US");
            _languageLookup.Add("en-ZW", WdLanguageIDWrapper.wdLanguageEnglishZimbabwe);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEnglishZimbabwe, "en-ZW");

            _languageLookup.Add("fi", WdLanguageIDWrapper.wdLanguageFinnish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFinnish, "fi");
            _languageLookup.Add("fi-FI", WdLanguageIDWrapper.wdLanguageFinnish);

            // French breaks the neutral-first pattern. "fr" is forward only, and the shared ID
            // reverses to "fr-FR", so ToCultureName(ToLanguageID("fr")) yields "fr-FR".
            _languageLookup.Add("fr", WdLanguageIDWrapper.wdLanguageFrench);
            _languageLookup.Add("fr-BE", WdLanguageIDWrapper.wdLanguageFrenchBelgium);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrenchBelgium, "fr-BE");
            _languageLookup.Add("fr-CA", WdLanguageIDWrapper.wdLanguageFrenchCanada);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrenchCanada, "fr-CA");
            _languageLookup.Add("fr-FR", WdLanguageIDWrapper.wdLanguageFrench);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrench, "fr-FR");
            _languageLookup.Add("fr-LU", WdLanguageIDWrapper.wdLanguageFrenchLuxembourg);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrenchLuxembourg, "fr-LU");
            _languageLookup.Add("fr-MC", WdLanguageIDWrapper.wdLanguageFrenchMonaco);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrenchMonaco, "fr-MC");
            _languageLookup.Add("fr-CH", WdLanguageIDWrapper.wdLanguageFrenchSwiss);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageFrenchSwiss, "fr-CH");

            _languageLookup.Add("gl", WdLanguageIDWrapper.wdLanguageGalician);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGalician, "gl");

            _languageLookup.Add("de", WdLanguageIDWrapper.wdLanguageGerman);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGerman, "de");
            _languageLookup.Add("de-AT", WdLanguageIDWrapper.wdLanguageGermanAustria);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGermanAustria, "de-AT");
            // "de-DE" shares the plain German ID, which already reverses to "de", so it gets no
            // reverse entry of its own.
            _languageLookup.Add("de-DE", WdLanguageIDWrapper.wdLanguageGerman);
            _languageLookup.Add("de-LI", WdLanguageIDWrapper.wdLanguageGermanLiechtenstein);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGermanLiechtenstein, "de-LI");
            _languageLookup.Add("de-LU", WdLanguageIDWrapper.wdLanguageGermanLuxembourg);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGermanLuxembourg, "de-LU");
            _languageLookup.Add("de-CH", WdLanguageIDWrapper.wdLanguageGermanSwiss);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGermanSwiss, "de-CH");

            _languageLookup.Add("el", WdLanguageIDWrapper.wdLanguageGreek);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageGreek, "el");
            _languageLookup.Add("el-GR", WdLanguageIDWrapper.wdLanguageGreek);

            _languageLookup.Add("it", WdLanguageIDWrapper.wdLanguageItalian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageItalian, "it");
            _languageLookup.Add("it-IT", WdLanguageIDWrapper.wdLanguageItalian);
            _languageLookup.Add("it-CH", WdLanguageIDWrapper.wdLanguageItalianSwiss);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageItalianSwiss, "it-CH");

            _languageLookup.Add("ja", WdLanguageIDWrapper.wdLanguageJapanese);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageJapanese, "ja");
            _languageLookup.Add("ja-JP", WdLanguageIDWrapper.wdLanguageJapanese);

            // Norwegian is registered only as the two regional forms, with no "no" key. This is
            // why GetAllLanguagesOfTheMajorLanguage handles "no" as a special case.
            _languageLookup.Add("nb-NO", WdLanguageIDWrapper.wdLanguageNorwegianBokmol);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageNorwegianBokmol, "nb-NO");
            _languageLookup.Add("nn-NO", WdLanguageIDWrapper.wdLanguageNynorsk);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageNynorsk, "nn-NO");

            _languageLookup.Add("pl", WdLanguageIDWrapper.wdLanguagePolish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguagePolish, "pl");
            _languageLookup.Add("pl-PL", WdLanguageIDWrapper.wdLanguagePolish);

            _languageLookup.Add("pt", WdLanguageIDWrapper.wdLanguagePortuguese);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguagePortuguese, "pt");
            _languageLookup.Add("pt-BR", WdLanguageIDWrapper.wdLanguagePortugueseBrazil);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguagePortugueseBrazil, "pt-BR");
            _languageLookup.Add("pt-PT", WdLanguageIDWrapper.wdLanguagePortuguese);

            _languageLookup.Add("ru", WdLanguageIDWrapper.wdLanguageRussian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageRussian, "ru");
            _languageLookup.Add("ru-RU", WdLanguageIDWrapper.wdLanguageRussian);

            // Spanish has no neutral "es" key, so ToLanguageID("es") throws and ToMSLangId("es")
            // returns null. "es-ES" maps forward to the plain Spanish ID.
            _languageLookup.Add("es-ES", WdLanguageIDWrapper.wdLanguageSpanish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanish, "es-ES");
            // Two IDs reverse to the same name, so the modern-sort ID also comes back as "es-ES".
            // No forward entry leads to the modern-sort ID, so the round trip is one-way.
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishModernSort, "es-ES");
            _languageLookup.Add("es-AR", WdLanguageIDWrapper.wdLanguageSpanishArgentina);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishArgentina, "es-AR");
            _languageLookup.Add("es-BO", WdLanguageIDWrapper.wdLanguageSpanishBolivia);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishBolivia, "es-BO");
            _languageLookup.Add("es-CL", WdLanguageIDWrapper.wdLanguageSpanishChile);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishChile, "es-CL");
            _languageLookup.Add("es-CO", WdLanguageIDWrapper.wdLanguageSpanishColombia);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishColombia, "es-CO");
            _languageLookup.Add("es-CR", WdLanguageIDWrapper.wdLanguageSpanishCostaRica);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishCostaRica, "es-CR");
            _languageLookup.Add("es-DO", WdLanguageIDWrapper.wdLanguageSpanishDominicanRepublic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishDominicanRepublic, "es-DO");
            _languageLookup.Add("es-EC", WdLanguageIDWrapper.wdLanguageSpanishEcuador);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishEcuador, "es-EC");
            _languageLookup.Add("es-SV", WdLanguageIDWrapper.wdLanguageSpanishElSalvador);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishElSalvador, "es-SV");
            _languageLookup.Add("es-GT", WdLanguageIDWrapper.wdLanguageSpanishGuatemala);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishGuatemala, "es-GT");
            _languageLookup.Add("es-HN", WdLanguageIDWrapper.wdLanguageSpanishHonduras);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishHonduras, "es-HN");
            _languageLookup.Add("es-MX", WdLanguageIDWrapper.wdLanguageSpanishMexican);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishMexican, "es-MX");
            _languageLookup.Add("es-NI", WdLanguageIDWrapper.wdLanguageSpanishNicaragua);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishNicaragua, "es-NI");
            _languageLookup.Add("es-PA", WdLanguageIDWrapper.wdLanguageSpanishPanama);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishPanama, "es-PA");
            _languageLookup.Add("es-PY", WdLanguageIDWrapper.wdLanguageSpanishParaguay);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishParaguay, "es-PY");
            _languageLookup.Add("es-PE", WdLanguageIDWrapper.wdLanguageSpanishPeru);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishPeru, "es-PE");
            _languageLookup.Add("es-PR", WdLanguageIDWrapper.wdLanguageSpanishPuertoRico);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishPuertoRico, "es-PR");
            _languageLookup.Add("es-UY", WdLanguageIDWrapper.wdLanguageSpanishUruguay);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishUruguay, "es-UY");
            _languageLookup.Add("es-VE", WdLanguageIDWrapper.wdLanguageSpanishVenezuela);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSpanishVenezuela, "es-VE");

            _languageLookup.Add("sv", WdLanguageIDWrapper.wdLanguageSwedish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSwedish, "sv");
            _languageLookup.Add("sv-FI", WdLanguageIDWrapper.wdLanguageSwedishFinland);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSwedishFinland, "sv-FI");
            _languageLookup.Add("sv-SE", WdLanguageIDWrapper.wdLanguageSwedish);

            _languageLookup.Add("ar", WdLanguageIDWrapper.wdLanguageArabic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabic, "ar");
            _languageLookup.Add("ar-DZ", WdLanguageIDWrapper.wdLanguageArabicAlgeria);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicAlgeria, "ar-DZ");
            _languageLookup.Add("ar-BH", WdLanguageIDWrapper.wdLanguageArabicBahrain);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicBahrain, "ar-BH");
            _languageLookup.Add("ar-EG", WdLanguageIDWrapper.wdLanguageArabicEgypt);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicEgypt, "ar-EG");
            _languageLookup.Add("ar-IQ", WdLanguageIDWrapper.wdLanguageArabicIraq);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicIraq, "ar-IQ");
            _languageLookup.Add("ar-JO", WdLanguageIDWrapper.wdLanguageArabicJordan);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicJordan, "ar-JO");
            _languageLookup.Add("ar-KW", WdLanguageIDWrapper.wdLanguageArabicKuwait);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicKuwait, "ar-KW");
            _languageLookup.Add("ar-LB", WdLanguageIDWrapper.wdLanguageArabicLebanon);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicLebanon, "ar-LB");
            _languageLookup.Add("ar-LY", WdLanguageIDWrapper.wdLanguageArabicLibya);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicLibya, "ar-LY");
            _languageLookup.Add("ar-MA", WdLanguageIDWrapper.wdLanguageArabicMorocco);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicMorocco, "ar-MA");
            _languageLookup.Add("ar-OM", WdLanguageIDWrapper.wdLanguageArabicOman);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicOman, "ar-OM");
            _languageLookup.Add("ar-QA", WdLanguageIDWrapper.wdLanguageArabicQatar);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicQatar, "ar-QA");
            // "ar-SA" shares the plain Arabic ID, which reverses to "ar", so converting an ID back
            // never yields "ar-SA".
            _languageLookup.Add("ar-SA", WdLanguageIDWrapper.wdLanguageArabic);
            _languageLookup.Add("ar-SY", WdLanguageIDWrapper.wdLanguageArabicSyria);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicSyria, "ar-SY");
            _languageLookup.Add("ar-TN", WdLanguageIDWrapper.wdLanguageArabicTunisia);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicTunisia, "ar-TN");
            _languageLookup.Add("ar-AE", WdLanguageIDWrapper.wdLanguageArabicUAE);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicUAE, "ar-AE");
            _languageLookup.Add("ar-YE", WdLanguageIDWrapper.wdLanguageArabicYemen);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageArabicYemen, "ar-YE");

            // Hebrew reverses to the regional "he-IL", and the neutral "he" that follows is
            // forward only, the opposite of the Czech pattern.
            _languageLookup.Add("he-IL", WdLanguageIDWrapper.wdLanguageHebrew);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageHebrew, "he-IL");
            _languageLookup.Add("he", WdLanguageIDWrapper.wdLanguageHebrew);

            _languageLookup.Add("af", WdLanguageIDWrapper.wdLanguageAfrikaans);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageAfrikaans, "af");

            _languageLookup.Add("sq", WdLanguageIDWrapper.wdLanguageAlbanian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageAlbanian, "sq");
            _languageLookup.Add("eu", WdLanguageIDWrapper.wdLanguageBasque);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageBasque, "eu");
            _languageLookup.Add("be", WdLanguageIDWrapper.wdLanguageByelorussian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageByelorussian, "be");
            _languageLookup.Add("bg", WdLanguageIDWrapper.wdLanguageBulgarian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageBulgarian, "bg");
            _languageLookup.Add("ca", WdLanguageIDWrapper.wdLanguageCatalan);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageCatalan, "ca");
            _languageLookup.Add("hr", WdLanguageIDWrapper.wdLanguageCroatian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageCroatian, "hr");
            _languageLookup.Add("et", WdLanguageIDWrapper.wdLanguageEstonian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageEstonian, "et");
            // "en" maps forward to the US ID, whose reverse entry is "en-US", so
            // ToCultureName(ToLanguageID("en")) returns "en-US".
            _languageLookup.Add("en", WdLanguageIDWrapper.wdLanguageEnglishUS);
            _languageLookup.Add("gd", WdLanguageIDWrapper.wdLanguageScottishGaelic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageScottishGaelic, "gd");
            // Irish Gaelic exists only as "ga-IE", so plain "ga" is not found.
            _languageLookup.Add("ga-IE", WdLanguageIDWrapper.wdLanguageIrishGaelic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageIrishGaelic, "ga-IE");
            _languageLookup.Add("is", WdLanguageIDWrapper.wdLanguageIcelandic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageIcelandic, "is");
            _languageLookup.Add("lv", WdLanguageIDWrapper.wdLanguageLatvian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageLatvian, "lv");
            _languageLookup.Add("lt", WdLanguageIDWrapper.wdLanguageLithuanian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageLithuanian, "lt");
            _languageLookup.Add("mk", WdLanguageIDWrapper.wdLanguageMacedonian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageMacedonian, "mk");
            _languageLookup.Add("mt", WdLanguageIDWrapper.wdLanguageMaltese);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageMaltese, "mt");
            _languageLookup.Add("mo", WdLanguageIDWrapper.wdLanguageMoldavianMoldova);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageMoldavianMoldova, "mo");
            _languageLookup.Add("ro", WdLanguageIDWrapper.wdLanguageRomanian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageRomanian, "ro");
            // The Serbian names have three parts. When the major language is split out, only the
            // text before the first hyphen counts, so both entries are grouped under "sr".
            _languageLookup.Add("sr-Latn-CS", WdLanguageIDWrapper.wdLanguageSerbianLatin);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSerbianLatin, "sr-Latn-CS");
            _languageLookup.Add("sr-Cyrl-CS", WdLanguageIDWrapper.wdLanguageSerbianCyrillic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSerbianCyrillic, "sr-Cyrl-CS");
            _languageLookup.Add("sk", WdLanguageIDWrapper.wdLanguageSlovak);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSlovak, "sk");
            _languageLookup.Add("sl", WdLanguageIDWrapper.wdLanguageSlovenian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageSlovenian, "sl");
            _languageLookup.Add("tr", WdLanguageIDWrapper.wdLanguageTurkish);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageTurkish, "tr");
            _languageLookup.Add("uk", WdLanguageIDWrapper.wdLanguageUkrainian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageUkrainian, "uk");
            _languageLookup.Add("vi", WdLanguageIDWrapper.wdLanguageVietnamese);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageVietnamese, "vi");
            _languageLookup.Add("cy", WdLanguageIDWrapper.wdLanguageWelsh);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageWelsh, "cy");
            _languageLookup.Add("zh-HK", WdLanguageIDWrapper.wdLanguageChineseHongKong);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageChineseHongKong, "zh-HK");
            _languageLookup.Add("zh-MO", WdLanguageIDWrapper.wdLanguageChineseMacao);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageChineseMacao, "zh-MO");
            _languageLookup.Add("zh-CN", WdLanguageIDWrapper.wdLanguageChineseSimplified);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageChineseSimplified, "zh-CN");
            _languageLookup.Add("zh-SG", WdLanguageIDWrapper.wdLanguageChineseSinapore);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageChineseSinapore, "zh-SG");
            _languageLookup.Add("zh-TW", WdLanguageIDWrapper.wdLanguageChineseTaiwan);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageChineseTaiwan, "zh-TW");
            _languageLookup.Add("ko", WdLanguageIDWrapper.wdLanguageKorean);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageKorean, "ko");
            _languageLookup.Add("th", WdLanguageIDWrapper.wdLanguageThai);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageThai, "th");

            // These two keys contain no hyphen and do not start with "az-". A major-language
            // search for "az" therefore does not find them; only an exact "aze" or "azf" does.
            _languageLookup.Add("aze", WdLanguageIDWrapper.wdLanguageAzeriLatin);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageAzeriLatin, "aze");
            _languageLookup.Add("azf", WdLanguageIDWrapper.wdLanguageAzeriCyrillic);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageAzeriCyrillic, "azf");
            _languageLookup.Add("ur", WdLanguageIDWrapper.wdLanguageUrdu);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageUrdu, "ur");
            _languageLookup.Add("id", WdLanguageIDWrapper.wdLanguageIndonesian);
            _cultureLookup.Add(WdLanguageIDWrapper.wdLanguageIndonesian, "id");
        }

        /// <summary>
        /// Maps culture name to ID, with case-insensitive keys. It is filled only by the static
        /// constructor and read by every lookup method below.
        /// </summary>
        private static Dictionary<string, WdLanguageIDWrapper> _languageLookup;
        /// <summary>
        /// Maps ID to its single preferred culture name. It is read only by ToCultureName.
        /// </summary>
        private static Dictionary<WdLanguageIDWrapper, string> _cultureLookup;

        /// <summary>
        /// Uses a strict lookup. An unknown name throws KeyNotFoundException and a null name throws
        /// ArgumentNullException, so callers that may pass unregistered names should use ToMSLangId
        /// instead.
        /// </summary>
        public static WdLanguageIDWrapper ToLanguageID(string cultureName)
        {
            return _languageLookup[cultureName];
        }

        /// <summary>
        /// Returns the ID's underlying integer value, or null for a name that is not registered.
        /// Matching ignores case, so "DE-at" gives the same number as "de-AT". A null argument
        /// still throws, because ContainsKey rejects null keys.
        /// </summary>
        public static int? ToMSLangId(string cultureName)
        {
            if (_languageLookup.ContainsKey(cultureName)) return (int)_languageLookup[cultureName];
            return null;
        }

        /// <summary>
        /// Returns null when the ID has no reverse entry, for example for an ID with no line in the
        /// constructor. Several forward names can map to one ID, but only the single name stored
        /// here is ever returned.
        /// </summary>
        public static string ToCultureName(WdLanguageIDWrapper languageID)
        {
            if(_cultureLookup.ContainsKey(languageID)) return _cultureLookup[languageID];
            return null;
        }

        /// <summary>
        /// returns all the known culture names (in lower case) that belong to the major language of the given culture name
        /// Example:
        /// Given parameter is "pt-BR"
        /// The returned list contains "pt", "pt-br" and "pt-pt".
        /// 
        /// Example:
        /// Given parameter is "no"
        /// The returned list contains "nb-no" and "nn-no".
        /// </summary>
        /// <param name="cultureName"></param>
        /// <returns></returns>
        public static List<string> GetAllLanguagesOfTheMajorLanguage(string cultureName)
        {
            // A new list is built on each call, so the caller owns it and may change it. Every
            // early exit returns this empty list rather than null.
            var allLanguages = new List<string>();
            if (cultureName == null)
            {
                return allLanguages;
            }

            string majorLanguageName;
            // A name without a hyphen, such as "fi", is itself the major language.
            if (!cultureName.Contains("-"))
            {
                majorLanguageName = cultureName;
                // An empty name would make the prefix "-" test below meaningless, so it returns
                // the empty list at once.
                if (cultureName.Length == 0)
                {
                    return allLanguages;
                }
            }
            else
            {
                // The text before the first hyphen is taken, so "sr-Latn-CS" gives "sr" and
                // "pt-BR" gives "pt".
                majorLanguageName = cultureName.Substring(0, cultureName.IndexOf("-"));
            }

            var mainLang = majorLanguageName;

            // MS Word doesn't like Norwegian (NO code), but needs the Norwegian Bokmal (nb-NO) or Norska (nn-NO)
            // we'll just pass the bokmal or norska languages for the major language
            if (cultureName== "no")
            {
                // Both names are registered by the constructor, so this branch yields "nb-no" and
                // "nn-no" in that order. The ContainsKey checks only drop a name if its entry is
                // removed from the table.
                if (_languageLookup.ContainsKey("nb-NO"))
                    allLanguages.Add("nb-NO".ToLowerInvariant());

                if (_languageLookup.ContainsKey("nn-NO"))
                    allLanguages.Add("nn-NO".ToLowerInvariant());

                return allLanguages;
            }              

            // This scans every key rather than doing a lookup, because many keys can share one
            // major language. Results come out in the dictionary's enumeration order.
            foreach (var languageName in _languageLookup.Keys)
            {
                // Unlike the dictionary's own lookups, this test is case-sensitive, so the major
                // part must match the stored lowercase language code. For example, "pt-BR" matches
                // "pt", "pt-BR" and "pt-PT". "PT-BR" matches nothing. "sv" matches "sv", "sv-FI"
                // and "sv-SE". Requiring the trailing hyphen keeps "az" from matching "aze".
                if (languageName == mainLang || languageName.StartsWith(mainLang + "-"))
                {
                    // Names are lowercased with the invariant culture, so the returned names
                    // differ in case from the registered keys, for example "zh-tw" rather than
                    // "zh-TW".
                    allLanguages.Add(languageName.ToLowerInvariant());
                }
            }

            // An unregistered major language, such as "xx" or "es-XX" when no "es" key exists,
            // still returns the other matching names. For "es-XX" that means every "es-" name, and
            // for "xx" the list is empty.
            return allLanguages;
        }
    }
}
