/*
 * Thin wrappers over ApiConnecter: single and batch translation return only the Translation
 * strings, and storing passes texts and translations straight through.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using RentaZo.Addins.Common.Utils;
using RentaZo.VelroDex.LorvalorAPI;

namespace RentaZo.VelroDex
{
	static class VelroDexServiceHelper
	{
		public static string Translate(string input, VelroDexSessionInformation sessionInfo)
		{
			var result =ApiConnecter.Translate(input, sessionInfo);
			return result.Translation;
		}

		public static List<string> BatchTranslate(List<string> input, VelroDexSessionInformation sessionInfo)
		{
			// One string per returned item, in the order ApiConnecter returns them; a null
			// Translation stays null in the list.
			return ApiConnecter.Translate(input.ToArray(), sessionInfo).Select(t => t.Translation).ToList();
		}

		public static void StoreTranslation(string text, string translation, VelroDexSessionInformation sessionInfo)
		{
			ApiConnecter.UpdateTranslation(text, translation, sessionInfo);
		}


        public static void BatchStoreTranslation(string[] texts, string[] translations, VelroDexSessionInformation sessionInfo)
        {
            ApiConnecter.UpdateTranslation(texts, translations, sessionInfo);
        }
    }
}
