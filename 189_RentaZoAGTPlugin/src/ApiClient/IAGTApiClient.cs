/*
 * Client contract: authenticate to get the supported languages and region, then send translation
 * requests that can be cancelled.
 */
using RentaZo.AGTPlugin.ApiEntities;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.AGTPlugin.ApiClient
{
    public interface IAGTApiClient
    {
        Task<AuthenticationResult> Authenticate();
        Task<TranslateResponse> Translate(TranslateRequest translateRequest, CancellationToken cancellationToken);
    }
}
