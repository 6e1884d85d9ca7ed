/*
 * Serializable termbase entry for server project settings: guid, name, primary, read-only and
 * QTerm flags, and a target language.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Common.Model;
using System.ServiceModel;
using RentaZo.Common.Job;
using RentaZo.Security;
using RentaZo.Termbase.Common;
namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Serializable minimal version of RentaZo.Termbase.Common.TBProperties for usage in server project settings.
    /// </summary>
    [Serializable]
    public class ServerProjectTBProperties
    {
        public Guid TBGuid;
        public string TBName;
        public bool IsPrimary;
        public bool IsReadOnly;
        public bool IsQTerm;
        /// <summary>
        /// Data saved without TargetLanguage deserializes with it null.
        /// </summary>
        [OptionalField]
        public string TargetLanguage;
        /// <summary>
        /// Parameter order differs from field order: isPrimary comes before tbName, and readOnly
        /// feeds IsReadOnly, so positional callers must follow this signature.
        /// </summary>
        public ServerProjectTBProperties(Guid tbGuid, bool isPrimary, string tbName, bool readOnly, bool isQTerm, string targetLanguage)
        {
            TBGuid = tbGuid;
            TBName = tbName;
            IsPrimary = isPrimary;
            IsReadOnly = readOnly;
            IsQTerm = isQTerm;
            TargetLanguage = targetLanguage;
        }
    }
			
}
