/*
 * Lists Word's custom dictionaries with the language read from each file's header, derives extra
 * entries for major languages, and starts the job that imports the chosen dictionaries.
 * GetWordCustomDictionaries takes a Word object from WordApplicationPool and releases it in
 * finally, so a missing dictionary file raises an exception only after the Word object is freed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using System.Xml;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Languages;
using Microsoft.Win32;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	public static class WordCustomDictionaryReader
	{
		public const string WordCustumDicionariesRegistryKey = @"Software\Microsoft\Shared Tools\Proofing Tools\1.0\Custom Dictionaries";
				
		public static List<CustomDictionary> GetWordCustomDictionaries()
		{
			List<CustomDictionary> customDictionaries = new List<CustomDictionary>();
			
			Microsoft.Office.Interop.Word.ApplicationClass app=null;
			try
			{
				app = (Microsoft.Office.Interop.Word.ApplicationClass)WordApplicationPool.Instance.GetOfficeApplicationClass();
				foreach (Word.Dictionary dictionary in app.CustomDictionaries)
				{
					string location = Path.Combine(dictionary.Path, dictionary.Name);
					// Dictionary paths Word reports as relative are resolved under the user's
					// roaming AppData\Microsoft\UProof folder.
					if (!Path.IsPathRooted(location))
						location = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\UProof"), location);

					Language dictLang = null;

					using (StreamReader sr = File.OpenText(location))
					{
						string firstLine = sr.ReadLine();
						// Only a first line of the form "#LID <number>" sets a language; with no
						// header, a non-numeric value or a number absent from the map, the
						// dictionary is still listed with a null language.
						if (firstLine != null && firstLine.StartsWith("#LID "))
						{
							int lid = int.MinValue;
							if (int.TryParse(firstLine.Replace("#LID ", ""), out lid) && lid != int.MinValue)
							{
								string iso3Code = mapLCIDtoIsoCode3(lid);
								if (!string.IsNullOrEmpty(iso3Code))
									dictLang = new Language(iso3Code);
							}
						}
					}

					customDictionaries.Add(new CustomDictionary(dictLang, location, null));
				}

			}
			finally
			{
				WordApplicationPool.ReleaseWordAppObject(app);
			}
			return customDictionaries;
		}

		private static string mapLCIDtoIsoCode3(int lid)
		{
			string strLid = lid.ToString();

			// The embedded XML map is parsed again on every call and searched in order for an Lcid
			// element equal to the number's text; the matching Local two-letter code is converted
			// to a three-letter one.
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(RentaZo.Translation.Properties.Resources.WordLCIDsToIso2);
			XmlNodeList everyLangCodeNode = doc.SelectNodes("/LangCodeMap/LangCode");
			foreach (XmlNode langCodeNode in everyLangCodeNode)
			{
				if (strLid.Equals(langCodeNode["Lcid"].InnerText))
					return LanguageData.GetIsoCode3LetterFromIsoCode2Letter(langCodeNode["Local"].InnerText);
			}

			return null;
		}

		public static List<CustomDictionary> CreateDictionariesListWithMajorLanguages(List<CustomDictionary> originalDictionaries)
		{
			List<CustomDictionary> customDictionaries = new List<CustomDictionary>();

			if (originalDictionaries == null || originalDictionaries.Count == 0)
				return customDictionaries;

			foreach (CustomDictionary dict in originalDictionaries)
			{
				// Dictionaries without a language are dropped; each kept one may be followed by a
				// copy for its major language that points at the same file.
				if(dict.Language==null)
					continue;

				customDictionaries.Add(dict);

				string majorLang = Language.GetMajorLang(dict.Language.LangCode);
				if (dict.Language.LangCode != majorLang)
				{
					customDictionaries.Add(new CustomDictionary(new Language(majorLang), dict.Location, null));
				}
			}

			return customDictionaries;
		}

		public static void DoImport(string serverURL, List<CustomDictionary> dictionariesToImport, List<ResourceInfoWithLang> resourceInfos, Form parentForm)
		{
			
			ImportDictionariesJob job = new ImportDictionariesJob(serverURL, dictionariesToImport, resourceInfos);
			ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);
		}
	}
}
