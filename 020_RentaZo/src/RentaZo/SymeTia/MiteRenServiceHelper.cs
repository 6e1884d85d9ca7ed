/*
 * A static layer between the sessions and YMTService. Each call builds a new YMTService from the
 * settings' ServiceUrl and passes the credential, project id and username along with the text. The
 * translate calls forward optional segment metadata, which defaults to null. The store calls send
 * nothing when no project id is set, and batch storing also depends on the language codes.
 */
using MiteRen.Models;
using RentaZo.MTInterfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RentaZo.SymeTia
{
    class MiteRenServiceHelper
    {
        static string TokenCode;
        static DateTime TokenCodeExpires = DateTime.MinValue;
        public static List<string> ListSupportedLanguages(MiteRenSettings options)
        {
            return ListSupportedLanguages((options.SecureSettings.Credential));
        }
        public static List<string> ListSupportedLanguages(string tokenCode)
        {
            List<string> resultLst = new List<string>();
            return resultLst;
        }

        public static string Translate(MiteRenSettings options, string input, string srcLangCode, string trgLangCode, RentaZoSegmentMeta meta = null)
        {
            // A new service object is made for every call, so nothing persists between
            // translations.
            YMTService ymtSvc = new YMTService(options.GeneralSettings.ServiceUrl);
            string res = ymtSvc.TranslatePost(options.SecureSettings.Credential, input, meta, srcLangCode, trgLangCode, options.GeneralSettings.ProjectId, options.GeneralSettings.Username);
            return res;
        }

        public static List<string> BatchTranslate(MiteRenSettings options, List<string> inputList, string srcLangCode, string trgLangCode, List<RentaZoSegmentMeta> metas = null)
        {
            YMTService ymtSvc = new YMTService(options.GeneralSettings.ServiceUrl);
            // The metadata list is forwarded as given, including null when the caller supplies
            // none.
            List<string> reslist = ymtSvc.TranslatesPost(options.SecureSettings.Credential, inputList, metas, srcLangCode, trgLangCode, options.GeneralSettings.ProjectId, options.GeneralSettings.Username);
            return reslist;
        }

        public static void StoreTranslation(MiteRenSettings options, string source, string target, string srcLangCode, string trgLangCode)
        {
            // A null or empty project id returns without any request, so translations are stored
            // only for a configured project.
            if (string.IsNullOrEmpty(options.GeneralSettings.ProjectId))
                return;
            YMTService ymtSvc = new YMTService(options.GeneralSettings.ServiceUrl);
            string response = ymtSvc.StoreTranslation(options.SecureSettings.Credential, source, target, srcLangCode, trgLangCode, options.GeneralSettings.ProjectId, options.GeneralSettings.Username);
        }

        public static int[] BatchStoreTranslation(MiteRenSettings options, List<string> sources, List<string> targets, string srcLangCode, string trgLangCode)
        {
            // With no project id, this returns an empty array without contacting the service.
            if (string.IsNullOrEmpty(options.GeneralSettings.ProjectId))
                return new int[0];

            // Storing needs "eng" or "fra" on either side, compared exactly. For example, deu to
            // eng is sent, while deu to spa returns an empty array and makes no call.
            if(srcLangCode == "eng" || srcLangCode == "fra" || trgLangCode == "eng" || trgLangCode == "fra")
            {
                YMTService ymtSvc = new YMTService(options.GeneralSettings.ServiceUrl);
                var res = ymtSvc.StoreTranslation(options.SecureSettings.Credential, sources, targets, srcLangCode, trgLangCode, options.GeneralSettings.ProjectId, options.GeneralSettings.Username);
                return res;
            }
            else
            {
                return new int[0];
            }
        }
    }
}
