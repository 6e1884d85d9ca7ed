/*
 * Builds in-country review page URLs from the base address given at construction plus a relative
 * path; the plain variant concatenates them directly, while the token variants pass server URL,
 * base address and relative path to AuthTokenHelper.
 */
using System;
using System.Web;
using RentaZo.Security;

namespace RentaZo.Project.InCountryReview
{
    public class IcrUrlBuilder
    {
        private readonly string miroNexAddress;

        public IcrUrlBuilder(string miroNexAddress)
        {
            this.miroNexAddress = miroNexAddress;
        }
        
        public string BuildDocOrDivUrl(Guid serverProjectId, Guid docId, Guid? divisionId)
        {
            var relativeDocOrDiv = GetRelativeDocOrDiv(serverProjectId, docId, divisionId);
            // Plain concatenation with no separator handling, so the base address must not end
            // with a slash.
            var fullUri = miroNexAddress + relativeDocOrDiv;

            return fullUri;
        }

        public string BuildDocOrDivUrlWithAuthToken(string serverUrl, Guid serverProjectId, Guid docId, Guid? divisionId)
        {
            var relativeDocOrDiv = GetRelativeDocOrDiv(serverProjectId, docId, divisionId);
            return AuthTokenHelper.GetMQWebUrlWithAuthToken(serverUrl, miroNexAddress, relativeDocOrDiv);
        }

        public string BuildIcrConfigPageUrl(string serverUrl)
        {
            return AuthTokenHelper.GetMQWebUrlWithAuthToken(serverUrl, miroNexAddress, "/webpm/resources/icr-configurations");
        }

        private static string GetRelativeDocOrDiv(Guid projectId, Guid docId, Guid? divisionId)
        {
            // Without a division the result ends at the document GUID; with one it appends a
            // "?divisionId=" query carrying that GUID.
            return string.Format("/icr/projects/{0}/docs/{1}", projectId, docId) + (divisionId.HasValue ? string.Format("?divisionId={0}", divisionId) : "");
        }
    }
}
