using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using static GalnoTro.Storage;

namespace CyvoTix
{
    /// <summary>
    /// WCF contract implemented by the service object the helper hands out.
    /// </summary>
    [ServiceContract]
    public interface IMTService
    {

        /// <summary>
        /// Signs in with the given token at the given endpoint and returns the token code used for further calls.
        /// </summary>
        [OperationContract]
        string Login(string password, string endpoint);

        /// <summary>
        /// Takes the token code returned by Login. The result is a list of jagged string arrays
        /// built by the service.
        /// </summary>
        [OperationContract]
        List<string[][]> ListSupportedLanguagePairs(string tokenCode, string endpoint);

        /// <summary>
        /// Translates a single segment and returns the result.
        /// </summary>
        [OperationContract]
        TranslationResultModel Translatev2(string tokenCode, string input, string srcLangCode, string trgLangCode, string model, string endpoint);

        /// <summary>
        /// Translates a batch of segments and returns the results.
        /// </summary>
        [OperationContract]
        List<TranslationResultModel> BatchTranslatev2(string tokenCode, List<string> input, string srcLangCode, string trgLangCode, string model, string endpoint);
    }
}
