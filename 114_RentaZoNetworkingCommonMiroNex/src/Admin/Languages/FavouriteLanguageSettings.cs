/*
 * Wraps an array of favourite language codes in a serializable contract.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
    using JetBrains.Annotations;

    [DataContract]
    public class FavouriteLanguageSettings
    {
        [DataMember]
        public string[] LangCodes { get; [UsedImplicitly] set; }

        /// <summary>
        /// The parameterless constructor leaves LangCodes null; the setter is marked as used
        /// implicitly so tooling does not report it as unused.
        /// </summary>
        public FavouriteLanguageSettings() {}

        public FavouriteLanguageSettings(string[] langCodes)
        {
            this.LangCodes = langCodes;
        }
    }
}
