using System;
using System.ServiceModel;
using System.Timers;

using RentaZo.DesktopApi.DataModel;

using SrvMod = RentaZo.Networking.Common.DesktopPluginApi.ProjectServer;

namespace RentaZo.Client.Api
{
    /// <summary>
    /// Exposes project server methods to add, update, delete, get projects, adding documents and getting user settings. 
    /// Projects are identified by their GUID.
    /// </summary>
    public class HostServerManager : DesktopPluginApiClientBase
    {
		/// <summary>
		/// Checks out the specified document.
		/// </summary>
		/// <param name="documentGuid">The document's unique identifier.</param>
		/// <returns>checkedOutVersion</returns>
		/// <exception cref="ServerException">If the document is already checked out.</exception>
		/// <exception cref="ServerException">If the user has no permissions to checkout the document.</exception>
		/// <exception cref="ServerException">If TO was updated by other user. Only this error will generate an exception. All other error informations will be stored in the first element of the returned checkedOutVersion array. If checkedOutVersion[0].StatusMessage string is null the checkout was successful.</exception>
		/// <exception cref="ServerException">If the document was moved to translation by using the TranslationMemory Online connection and the TO was updated in the mean time on the server. Only this error will generate an exception. All other error informations will be stored in the first element of the returned checkedOutVersion array. If checkedOutVersion[0].StatusMessage string is null the checkout was successful.</exception>
		public CheckedOutDocumentVersion CheckOutDocument(Guid documentGuid)
        {
            var request = new SrvMod.CheckOutDocumentRequest();
            request.documentGuid = documentGuid;
			// The current user of the plugin client is sent as the one doing the checkout.
			request.modifiedBy = DesktopPluginApiClient.UserName;

            var response = DesktopPluginApiClient.SendRequestAsync<SrvMod.CheckOutDocumentResponse>(request).Result;

            // With no Guard set, an error response is mapped as though it were a success.
            if (Guard != null)
            {
                Guard(response);
            }

            // The server's version record is mapped to the desktop type holding StatusMessage and
            // Version bytes.
            return ModelMapper.Map_CommonDV3_CheckedOutDocumentVersion(response.ReturnValue);
        }
    }
}
