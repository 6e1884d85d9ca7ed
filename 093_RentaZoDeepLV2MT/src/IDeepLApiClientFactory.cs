/*
 * Creates an IDeepLApiClient for a given DeepL authentication key.
 */
using RentaZo.DeepLV2MT.ApiClient;

namespace RentaZo.DeepLV2MT;

internal interface IDeepLApiClientFactory
{
    IDeepLApiClient Create(string authKey);
}
