namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
    using Bridarix.Utils.WCF;
    using Security;
    using System.ServiceModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Only GetLanguageSettings is anonymous, so the UI language can be resolved before login.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface ILanguageService
    {

        /// <summary>
        /// Gets the language and locale from the current favourite language
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<LanguageSettings> GetLanguageSettings();

        /// <summary>
        /// Changes the language and the locale of the client application
        /// </summary>
        /// <param name="languageAndLocale">New language and locale</param>
        [OperationContract]
        Task UpdateLanguageAndLocale(LanguageAndLocale languageAndLocale);

        /// <summary>
        /// Updates the list of favourite languages
        /// </summary>
        /// <param name="settings">New list of languages</param>
        [OperationContract]
        Task UpdateFavouriteLanguages(FavouriteLanguageSettings settings);
    }
}
