/*
 * Service contract for language settings: one read returning LanguageSettings and two writes, one
 * for language and locale and one for favourite languages. Only the read carries AnonymMethod with
 * the Login client type.
 */
using Bridarix.Utils.WCF;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface ILanguageService
    {
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<LanguageSettings> GetLanguageSettings();

        [OperationContract]
        Task UpdateLanguageAndLocale(LanguageAndLocale languageAndLocale);
        
        [OperationContract]
        Task UpdateFavouriteLanguages(FavouriteLanguageSettings settings);
    }
}
