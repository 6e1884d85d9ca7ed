/*
 * Serializable holder of user name, document name and target language code lists, kept by
 * reference as passed to the constructor.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DocumentHistoryFilterValues
    {
        public readonly List<string> UserNames;
        public readonly List<string> DocumentNames;
        /// <summary>
        /// OptionalField lets data serialized without this list still load, in which case it is
        /// null.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public readonly List<string> TargetLanguageCodes;

        public DocumentHistoryFilterValues(List<String> userNames, List<String> documentNames, List<String> targetLanguageCodes)
        {
            UserNames = userNames;
            DocumentNames = documentNames;
            TargetLanguageCodes = targetLanguageCodes;
        }
    }
}
