/*
 * Maps numeric culture ID strings to Microsoft language codes and to file extensions. Both mapping
 * methods handle the same five specific IDs themselves. Any other ID is returned unchanged for the
 * language code, or looked up through LanguageData for the extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk
{
	public static class TransitPackageLanguageExtensionHelper
	{


		public static string GetExtensionFromCultureId(string cultureId)
		{
			// int.Parse throws on a non-numeric ID before any lookup happens.
			List<Languages.LanguageData.InnerLanguageDataItem> allLanguagesFromCultureId = Languages.LanguageData.GetAllLanguagesFromCultureId(int.Parse(cultureId));
			if (allLanguagesFromCultureId.Count == 0)
			{
				throw new Exception("Language with " + cultureId + " culture id is not supported.");
			}
			else if (allLanguagesFromCultureId.Count == 1)
			{
				return allLanguagesFromCultureId[0].MSLangCode;
			}
			string mslangCode = allLanguagesFromCultureId[0].MSLangCode;
			if (mslangCode.Equals(string.Empty))
			{
				throw new Exception("Language with " + cultureId + " culture id has no Microsoft language code for file extension.");
			}
			// With several matches, a shared non-empty code is returned as is. When codes differ,
			// the code of the first entry whose IsoCode3Letter contains a hyphen wins. A single
			// match is returned even if its code is empty.
			if (allLanguagesFromCultureId.Any(x => x.MSLangCode != mslangCode))
			{
				return allLanguagesFromCultureId.Find(x => x.IsoCode3Letter.Contains("-")).MSLangCode;
			}
			return mslangCode;
		}

		public static string MapTransitSpecificCultureIdToMicrosoftLanguageCode(string cultureId)
        {
			switch (cultureId)
            {
				case "31751": //German de-de
					return "7";
				case "31753": //English GB en-gb
					return "9";
				case "31754": //Spanish es-es
					return "10";
				case "31756": //French fr-fr
					return "12";
				case "31763"://Dutch nl-be
					return "1043";
				default:
					return cultureId;
			}
		}

		public static string MapTransitSpecificCultureIdToNxtLanguageFileExtension(string cultureId)
		{
			switch (cultureId)
			{
				case "31751": //German de-de
					return "DE1";
				case "31753": //English GB en-gb
					return "EN1";
				case "31754": //Spanish es-es
					return "ES1";
				case "31756": //French fr-fr
					return "FR1";
				case "31763"://Dutch nl-be
					return "NLS";
				default:
					return GetExtensionFromCultureId(cultureId);
			}
		}
	}
}
