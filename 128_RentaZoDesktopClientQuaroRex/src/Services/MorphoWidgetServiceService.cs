/*
 * Exposes the termbase widget contract (IMorphoWidgetService) as a client object, mapping each
 * member to a route under "morpho-widget-service". Five of its six members take one parameter
 * object and send it unchanged as the payload. GetPrettyPrintCss takes nothing and sends no
 * payload.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.MorphoWidget;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class MorphoWidgetServiceService : CompatibilityServiceBase, IMorphoWidgetService, ICompatibilityService<IMorphoWidgetService>
    {
        private const string apiUrl = "morpho-widget-service";

        public MorphoWidgetServiceService(
            ILogger<MorphoWidgetServiceService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        public override ContractWithAddress ContractWithAddress => null;
        public IMorphoWidgetService Service => this;
        public override Type GetServiceContractType() => typeof(IMorphoWidgetService);

        /// <summary>
        /// The route follows the hyphen-before-each-capital rule, so "ListQTermLanguages" becomes
        /// "list-q-term-languages" and, on the next line, "ListTBs" becomes "list-t-bs".
        /// </summary>
        public QTermLanguages ListQTermLanguages(ListQTermLanguagesParams param) => this.PostSyncWith<ListQTermLanguagesParams, QTermLanguages>($"{apiUrl}/list-q-term-languages",  param, nameof(IMorphoWidgetService.ListQTermLanguages));
        public List<TermBaseInfo> ListTBs(ListTBsParams param) => this.PostSyncWith<ListTBsParams, List<TermBaseInfo>>($"{apiUrl}/list-t-bs",  param, nameof(IMorphoWidgetService.ListTBs));
        public SearchResult Search(SearchParams param) => this.PostSyncWith<SearchParams, SearchResult>($"{apiUrl}/search",  param, nameof(IMorphoWidgetService.Search));
        public TBImage GetImage(GetImageParams param) => this.PostSyncWith<GetImageParams, TBImage>($"{apiUrl}/get-image",  param, nameof(IMorphoWidgetService.GetImage));
        /// <summary>
        /// This is the only member with no parameter object. It returns the CSS text as a string.
        /// </summary>
        public string GetPrettyPrintCss() => this.PostSync<string>($"{apiUrl}/get-pretty-print-css", nameof(IMorphoWidgetService.GetPrettyPrintCss));
        /// <summary>
        /// Returns the result as a plain string, typed as string rather than as a result object.
        /// </summary>
        public string GetPrettyPrint(GetPrettyPrintParams param) => this.PostSyncWith<GetPrettyPrintParams, string>($"{apiUrl}/get-pretty-print",  param, nameof(IMorphoWidgetService.GetPrettyPrint));
    }
}
