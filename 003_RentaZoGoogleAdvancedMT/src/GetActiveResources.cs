/*
 * Caches, per project ID, the translation models and glossaries that can be used, in static
 * dictionaries shared by every caller in the process. A lookup fetches from the services only when
 * the project is not cached yet or the caller forces a refresh. Otherwise it returns the same
 * dictionary instance as before, so changes a caller makes to it show in later results.
 * DeleteGlossary edits only the cached glossary dictionary.
 */
using Google.Api.Gax;
using Google.Api.Gax.ResourceNames;
using Google.Cloud.AutoML.V1;
using System.Collections.Generic;
using System.Threading.Tasks;
using RentaZo.GoogleAdvancedMT.Models;

namespace RentaZo.GoogleAdvancedMT
{
    public class GetActiveResources
    {

        // cache all google cloud models associated with a project ID
        static Dictionary<string, Dictionary<string, GoogleCloudModel>> allAvailableModelsByProject = new Dictionary<string, Dictionary<string, GoogleCloudModel>>();
        public static async Task<Dictionary<string, GoogleCloudModel>> GetAllModelsAsync(string projectID, AutoMlClient autoMlClient, 
            bool forcedRequest, GoogleAdvancedCommunicationHelper communicationHelper, RegionalEndpoints regionalEndpoints)
        {
            // check if model list needs to be updated (previously not cached or forced update as after model creation)
            if (forcedRequest || !allAvailableModelsByProject.ContainsKey(projectID))
            {
                // fetch all public models
                Dictionary<string, GoogleCloudModel> currentListOfModels = communicationHelper.GetNativeModels(regionalEndpoints);

                // fetch all user-trained models
                // Legacy models are only available in one region
                LocationName locationloc = LocationName.FromProjectLocation(projectID, "us-central1");
                // An empty Filter applies no filter to the listing.
                ListModelsRequest requestModel = new ListModelsRequest { ParentAsLocationName = locationloc, Filter = "" };

                PagedEnumerable<ListModelsResponse, Google.Cloud.AutoML.V1.Model> response = autoMlClient.ListModels(requestModel);

                // Only the first page is read, so at most 500 user-trained models are loaded.
                Google.Api.Gax.Page<Google.Cloud.AutoML.V1.Model> googleResponse = response.ReadPage(500);

                // iterate all models to initialise all available model options
                if (googleResponse != null) { 
                foreach (Google.Cloud.AutoML.V1.Model responseModel in googleResponse)
                {
                    // Keys are model IDs, and Add throws ArgumentException when an ID is already
                    // in the dictionary. Each display name gets a " [Legacy]" suffix, and the
                    // location ID is kept from the model name.
                    currentListOfModels.Add(responseModel.ModelName.ModelId, new GoogleCloudModel(responseModel.DatasetId, responseModel.ModelName.ModelId, responseModel.Name, responseModel.TranslationModelMetadata.SourceLanguageCode, responseModel.TranslationModelMetadata.TargetLanguageCode, responseModel.DisplayName + " [Legacy]", responseModel.ModelName.LocationId));
                }
                }
                allAvailableModelsByProject[projectID] = currentListOfModels;
            }

            return allAvailableModelsByProject[projectID];
        }

        // cache Google Cloud Translation AutoML glossaries
        static Dictionary<string, Dictionary<string, GoogleCloudGlossary>> allAvailableGlossariesByProject = new Dictionary<string, Dictionary<string, GoogleCloudGlossary>>();

        public static async Task<Dictionary<string, GoogleCloudGlossary>> GetAllGlossariesAsync(GoogleAdvancedCommunicationHelper communicationHelper, RegionalEndpoints regionalEndpoints,
            string projectID, bool forcedRequest)
        {
            // The project ID is used only as the cache key. The fetch itself uses
            // regionalEndpoints.
            if (forcedRequest || !allAvailableGlossariesByProject.ContainsKey(projectID))
            {
                Dictionary<string, GoogleCloudGlossary> currentGlossaryList = communicationHelper.GetAllGlossaries(regionalEndpoints);
                allAvailableGlossariesByProject[projectID] = currentGlossaryList;

            }

            return allAvailableGlossariesByProject[projectID];
        }

        public static void DeleteGlossary(string projectID, string glossaryID)
        {
            // This requires GetAllGlossariesAsync to have cached projectID first, or the indexer
            // throws KeyNotFoundException. Removing an unknown glossary ID does nothing.
            allAvailableGlossariesByProject[projectID].Remove(glossaryID);
        }

    }
}
