/*
 * Keeps an API key configuration in a form that can be written as XML, with each key stored
 * encrypted. The second constructor encrypts keys taken from an ApiKeyConfig, and ToApiKeyConfig
 * decrypts them back into a new ApiKeyConfig.
 */
using Bridarix.Utils.Security;
using RentaZo.Networking.Common.ServerConfig;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common
{
    [XmlRoot("ApiKeyConfig")]
    public class EncryptedApiKeyConfig
    {
        public bool ApiKeyEnabled = false;
        public List<string> EncryptedApiKeys = new List<string>();

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild the object from XML.
        /// </summary>
        public EncryptedApiKeyConfig() { }

        public EncryptedApiKeyConfig(ApiKeyConfig apiKeyConfig)
        {
            this.ApiKeyEnabled = apiKeyConfig.ApiKeyEnabled;
            this.EncryptedApiKeys = apiKeyConfig.ApiKeys.Select(apiKey => DPAPIHelper.Encrypt(apiKey, DPAPIHelper.Store.User)).ToList();
        }

        public ApiKeyConfig ToApiKeyConfig()
        {
            // The same User store as in the constructor is passed here. The decrypting Select is
            // lazy and is handed to ApiKeyConfig as it stands.
            return new ApiKeyConfig(this.ApiKeyEnabled, this.EncryptedApiKeys.Select(encryptedApiKey => DPAPIHelper.Decrypt(encryptedApiKey, DPAPIHelper.Store.User)));
        }
    }
}
