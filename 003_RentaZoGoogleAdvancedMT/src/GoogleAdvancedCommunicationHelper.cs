/*
 * Talks to the Translation v3 REST API for one Google Cloud project. The constructor reads the
 * service-account JSON, requests one access token and sets up an HttpClient rooted at the
 * project's locations path. The glossary loader shares that client. GetRegionalEndpoints lists the
 * project's locations. The result then feeds GetNativeModels, which queries each location for
 * models, and GetAllGlossaries. Every request blocks on Result.
 */
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translate.V3;
using RentaZo.GoogleAdvancedMT.Glossaries;
using RentaZo.GoogleAdvancedMT.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using static System.Collections.Specialized.BitVector32;

namespace RentaZo.GoogleAdvancedMT
{
	public class GoogleAdvancedCommunicationHelper
	{
		private const string AUTH_URL = "https://www.googleapis.com/auth/cloud-translation";
		private const string AUTH_URL2 = "https://www.googleapis.com/auth/cloud-platform";
        private ServiceAccountCredential credential;

        /// <summary>
        /// Obtained once in the constructor and sent as the default Authorization header on every
        /// request through this client.
        /// </summary>
        private string token;
		private string baseUrl;
		HttpClient client;
		private GlossaryLoader glossaryLoader;

        public GoogleAdvancedCommunicationHelper(string credentialString)
        {
            try
            {
                var byteArray = Encoding.UTF8.GetBytes(credentialString);
                var stream = new MemoryStream(byteArray);

                credential = (ServiceAccountCredential)
                    ServiceAccountCredential.FromServiceAccountData(stream);

                // Scopes are set before the token request because the token is issued for them.
                credential.Scopes = new List<string> { AUTH_URL, AUTH_URL2 };

                token = Task.Run(() => credential.GetAccessTokenForRequestAsync()).Result;

                // The trailing slash lets relative URIs such as a location ID plus "/models" be
                // appended to the base instead of replacing its last segment.
                baseUrl = string.Format("https://translate.googleapis.com/v3/projects/{0}/locations/", credential.ProjectId);

                client = new HttpClient();
                client.BaseAddress = new Uri(baseUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // The loader gets the same HttpClient, so its requests carry the same base address
                // and token.
                glossaryLoader = new GlossaryLoader(new HttpClientWrapper(client));
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


		public RegionalEndpoints GetRegionalEndpoints()
		{
			// An empty relative URI requests the base address itself, which is the project's
			// location list.
			var result = client.GetAsync("").Result;

			var content = result.Content.ReadAsStringAsync().Result;
			if (result.StatusCode == System.Net.HttpStatusCode.OK)
			{
				return JsonConvert.DeserializeObject<RegionalEndpoints>(content);
			}
			else
			{
                // A failed request is logged and yields an empty, non-null location list, so
                // GetNativeModels and GetAllGlossaries can still iterate it.
                Bridarix.Utils.Log.Write("Error loading project locations: " + content);

                return new RegionalEndpoints { Locations = new List<Location>() };
			}
		}

		public Dictionary<string, GoogleCloudModel> GetNativeModels(RegionalEndpoints regionalEndpoints)
		{
			var nativeModels = new NativeModels { Models = new List<NativeModel>() };
			foreach (var location in regionalEndpoints.Locations)
			{
				// One request per location; a failure for one location does not stop the loop.
				var locationResult = client.GetAsync(location.LocationId + "/models").Result;
				var locationContent = locationResult.Content.ReadAsStringAsync().Result;
				if (locationResult.StatusCode == System.Net.HttpStatusCode.OK)
				{
					var models = JsonConvert.DeserializeObject<NativeModels>(locationContent);
					if (models?.Models != null)
					{
						// Each model is tagged with the location it was listed under, which
						// ConvertModel copies into LocationId.
						AddLocationToModels(models, location.LocationId);
						nativeModels.Models.AddRange(models.Models);
					}
				}
				else
				{
					// Failures for the "global" location are skipped without logging, while
					// failures for other locations are logged.
					if(!location.LocationId.Equals("global"))
                    {
                        Bridarix.Utils.Log.Write("Error loading native models: " + locationContent);
                    }

				}
			}
			return ConvertToGoogleCloudData(nativeModels);
		}

		Dictionary<string, GoogleCloudModel> ConvertToGoogleCloudData(NativeModels models)
		{
			var googleClData = new Dictionary<string, GoogleCloudModel>();
			foreach (var native in models.Models)
			{
				var cloud = ConvertModel(native);
				// Dictionary.Add throws ArgumentException when two models yield the same short ID,
				// for example from different locations.
				googleClData.Add(cloud.ModelId, cloud);
			}
			return googleClData;
		}

		static GoogleCloudModel ConvertModel(NativeModel model)
		{
			// Id is cut from the dataset path and ModelId from the model path, while Name keeps
			// the full model path.
			var result = new GoogleCloudModel
			{
				Id = GetIdFromFullName(model.DataSet, "datasets"),
				ModelId = GetIdFromFullName(model.Name, "models"),
				Name = model.Name,
				SourceLanguage = model.SourceLanguageCode,
				TargetLanguage = model.TargetLanguageCode,
				DisplayName = model.DisplayName,
				LocationId = model.Location
			};
			return result;
		}

		void AddLocationToModels(NativeModels models, string locationId)
		{
			foreach (var model in models.Models)
			{
				model.Location = locationId;
			}
		}

		public Dictionary<string, GoogleCloudGlossary> GetAllGlossaries(RegionalEndpoints regionalEndpoints)
		{
			return glossaryLoader.GetAllGlossaries(regionalEndpoints);

		}

		/// <summary>
		/// When collection endpoints of Google Cloud API, IDs will be full name of collection item. 
		/// However, we have want to send IDs only, so this method exists for this purpose only.
		/// </summary>
		/// <param name="fullString"></param>
		/// <returns></returns>
		public static string GetIdFromFullName(string fullString, string type)
		{
			// Example: "projects/p/locations/eu/models/abc" with type "models" skips past "models"
			// and the following slash, returning "abc". The first occurrence of type is used, and
			// if it is absent the whole string is returned.
			var datasetStringIndex = fullString.IndexOf(type);
			if (datasetStringIndex != -1)
			{
				return fullString.Substring(datasetStringIndex + type.Length + 1);
			}
			return fullString;
		}
	}
}
