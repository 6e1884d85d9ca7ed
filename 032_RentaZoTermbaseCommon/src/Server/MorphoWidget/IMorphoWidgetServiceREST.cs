/*
 * Defines a WCF REST service contract in which each of the seven operations is an HTTP GET bound
 * to a URI template. Operations return JSON-formatted data, or raw streams for images and
 * pretty-printed output. WCF binds query-string values to method arguments by template variable
 * name, so renaming a variable without renaming its parameter breaks that binding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [ServiceContract (Namespace="http://bridarix.com/rentazo/v1")]
    public interface IMorphoWidgetServiceREST
    {
        [OperationContract, WebGet(UriTemplate = "/GetKey", ResponseFormat = WebMessageFormat.Json)]
        string GetKey();

        [OperationContract, WebGet(UriTemplate = "/ListQTermLanguages?dispLang={dispLang}", ResponseFormat = WebMessageFormat.Json)]
        QTermLanguages ListQTermLanguages(string dispLang);
        
        [OperationContract, WebGet(UriTemplate = "/ListTBs", ResponseFormat = WebMessageFormat.Json)]
        List<TermBaseInfo> ListTBs();
        
        /// <summary>
        /// Query keys do not always echo argument names: term feeds pattern, and all selected
        /// termbases arrive as one tbs string. WCF converts the bool and int arguments from query
        /// text.
        /// </summary>
        [OperationContract, WebGet(UriTemplate = "/Search?term={pattern}&tbs={tbs}&exactonly={exactOnly}&srclang={srcLang}&targLang={targLang}&displang={dispLang}&locale={locale}&utcoffset={utcOffset}&from={from}&count={count}", ResponseFormat = WebMessageFormat.Json)]
        SearchResult Search(string pattern, string tbs, bool exactOnly, string srcLang, string targLang, string dispLang, string locale, int utcOffset, int from, int count);

        [OperationContract, WebGet(UriTemplate = "/GetImage?tb={tbGuid}&img={img}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetImage(Guid tbGuid, string img);

        [OperationContract, WebGet(UriTemplate = "/GetPrettyPrintCss", ResponseFormat = WebMessageFormat.Json)]
        Stream GetPrettyPrintCss();

        [OperationContract, WebGet(UriTemplate = "/GetPrettyPrint?tb={tbGuid}&entry={entryId}&displang={dispLang}&locale={locale}&utcoffset={utcOffset}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetPrettyPrint(Guid tbGuid, int entryId, string dispLang, string locale, int utcOffset);
    }
}
