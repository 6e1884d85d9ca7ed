using RentaZo.Common;
using System; 
using System.Collections.Generic; 
using System.Text; 
  
namespace RentaZo.TranslationEnvironment.MT.Common
{
    [Serializable]
    public class SupportedLanguageQueryResult
    {
        public enum ResultStatus
        {
            Success,
            FirewallException,
            AuthenticationException,
            UnknownException,
            NotSupported,
            // Other versions' names for Success (120's ProjectDocument and ProjectTemplateEditForm).
            OK = Success, Supported = Success,
        }

        /// <summary>
        /// Success has no entry in the map, so passing it throws KeyNotFoundException.
        /// </summary>
        public static string GetErrorMessageForPlugin(ResultStatus status)
        {
            // The map holds resource keys, not message text; the text comes from the resource
            // manager.
            return RentaZoResourceManager.Instance.GetString(errorMessageForAResult[status]);
        }
        static Dictionary<ResultStatus, string> errorMessageForAResult = new Dictionary<ResultStatus, string>()
        {
            { ResultStatus.FirewallException, "MT.UnsupportedLanguages.FirewallException" },
            { ResultStatus.AuthenticationException, "MT.UnsupportedLanguages.AuthenticationException" },
            { ResultStatus.UnknownException, "MT.UnsupportedLanguages.UnknownException" }
        };

        public ResultStatus Status { get; set; }
        /// <summary>
        /// This list contains those language combinations which the given MT 
        /// does not seem to support. If the string components are empty, it 
        /// contains all language combinations.
        /// </summary>
        public List<Tuple<string, string>> UnsupportedLanguageCombinations;

        /// <summary>
        /// The list starts empty, so it is never null after construction.
        /// </summary>
        public SupportedLanguageQueryResult(ResultStatus result)
        {
            Status = result;
            UnsupportedLanguageCombinations = new List<Tuple<string, string>>();
        }

    }
}
