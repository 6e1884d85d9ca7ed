/*
 * Fetches the language pairs and profiles a translation server offers and returns both lists in
 * one tuple. Version 7 goes through a web service that is queried for server info with login
 * options. Version 8 uses an API client with a key. In both paths, errors the server reports in
 * its reply become WebException. Version 8 API failures are rethrown with the message from the
 * response body when that body can be read.
 */
using System.Net;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net.Http;
using RentaZo.SystranMT.ApiClient;
using RentaZo.SystranMT.JsonObjects;
using Newtonsoft.Json;

namespace RentaZo.SystranMT
{
    public static class LanguageAndProfileRetriever
	{
		public static Tuple<List<LanguagePair>, List<Profile>> RetrieveForVersion7(string url, string username, string password)
		{
            Systran.RequestInfo inputXml = new()
            {
                infotype = "server"
            };

            // The two slots carry the username and password login options in the same request.
            inputXml.option = new Systran.Option[2];
			inputXml.option[0] = new() {
				name = "login.username",
				value = username
			};

			inputXml.option[1] = new() {
				name = "login.password",
				value = password
			};

			Systran.SystranTranslationWebService service = new()
            {
                Url = url
            };

            Systran.Response outputXml = service.GetInfo(inputXml);

			// Any option named "error" stops the method before parsing, and its value becomes the
			// exception message.
			foreach (var item in outputXml.option)
			{
				if (item.name == "error")
				{
					throw new WebException(item.value);
				}
			}

            // language pairs
            List<LanguagePair> lps = new();
            string[]? lpsArr = Array.Empty<string>();
			// If several "lps" options arrive, the last one wins. With none, the empty default
			// yields no pairs.
			foreach (Systran.Option opt in outputXml.option)
			{
				if (opt.name == "lps")
				{
					lpsArr = opt.value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				}
			}

			// Each entry must contain an underscore. For example, "en_fr,fr_en" yields the pairs
			// en-fr and fr-en.
			Array.ForEach(lpsArr, lpStr =>
			{
				string[] srcTrgLocPair = lpStr.Split('_');
				lps.Add(new LanguagePair(srcTrgLocPair[0], srcTrgLocPair[1]));
			});

			// profiles
			List<Profile> profiles = new();
			string[]? profilesStr = Array.Empty<string>();
			foreach (Systran.Option opt in outputXml.option)
			{
				if (opt.name == "profiles")
				{
					profilesStr = opt.value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				}
			}

			// Entries are "id:name" separated by '|'. For example, "12:Generic|15:Legal" gives
			// Profile("12", "Generic", null, null), because version 7 supplies no languages per
			// profile.
			Array.ForEach(profilesStr, profileStr =>
			{
				// id:name
				string[] nameID = profileStr.Split(':');
				profiles.Add(new Profile(nameID[0], nameID[1], null, null));
			});

			return new Tuple<List<LanguagePair>, List<Profile>>(lps, profiles);
		}

		public static Tuple<List<LanguagePair>, List<Profile>> RetrieveForVersion8(string url, string apiKey, IHttpClientFactory httpClientFactory)
		{
			// This uses a different named client from the one Engine_v8 sessions use.
			SystranApiClient apiClient = new(httpClientFactory.CreateClient("SystranMTPlugin.Interactive"), url, apiKey);

			try
			{
                // The async calls are blocked on synchronously. Profiles come first, so an error
                // there stops the method before the language request is sent.
                Profiles profiles = apiClient.GetProfilesAsync().GetAwaiter().GetResult();

				if (profiles.error is not null)
				{
					throw new WebException(profiles.error.message);
				}

				List<Profile> apiProfiles = profiles.profiles.Select(x => new Profile(x.id, x.name, x.source, x.target)).ToList();

				SupportedLanguages supportedLanguages = apiClient.GetSupportedLanguagesAsync().GetAwaiter().GetResult();

				if (supportedLanguages.error is not null)
				{
					throw new WebException(supportedLanguages.error.message);
				}

				List<LanguagePair> lps = supportedLanguages.languagePairs.Select(x => new LanguagePair(x.source, x.target)).ToList();

				return new Tuple<List<LanguagePair>, List<Profile>>(lps, apiProfiles);
			}
			catch (SystranMTApiException ex)
			{
                // If the body is not a Response with an error message, deserializing or
                // dereferencing fails inside the empty catch, and the original exception is thrown
                // unchanged.
                Exception exToThrow = ex;
                try
                {
					var response = JsonConvert.DeserializeObject<Response>(ex.ResponseBody);
                    exToThrow = new SystranVersion8WebException(response.error.message, ex);
                }
                catch { }

                throw exToThrow;
            }
		}
	}
}
