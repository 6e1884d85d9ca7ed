/*
 * Preference record for the service account, written to XML by UserDataStore. The API key,
 * password and username are kept only in their encrypted string fields. The matching properties
 * are XmlIgnore and pass through DPAPIHelper with the current-user store, encrypting on set and
 * decrypting on every get. ServerAddress stays in plain text.
 */
namespace RentaZo.Controls.TransPDF.Preferences
{
    #region - Using -

    using System.Xml;
    using System.Xml.Serialization;

    using Bridarix.Utils.Security;

    #endregion

    public class TransPDFUserData
    {
        #region - Fields -

        /// <summary>
        /// XmlSerializer puts elements it does not recognise here and writes them back out, so Save
        /// can carry them over to a replacement record.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public string ApiKeyEncrypted;

        public string PasswordEncrypted;

        public string UsernameEncrypted;

        #endregion

        #region - Constructors -

        public TransPDFUserData()
        {
        }

        /// <summary>
        /// Assigns through the property setters, so each secret is encrypted as it is stored.
        /// </summary>
        public TransPDFUserData(string serverAddress, string apiKey, string username, string password)
        {
            this.ServerAddress = serverAddress;
            this.ApiKey = apiKey;
            this.Username = username;
            this.Password = password;
        }

        #endregion

        #region - Properties -

        [XmlIgnore]
        public string ApiKey
        {
            get => this.decrypt(this.ApiKeyEncrypted);

            set => this.ApiKeyEncrypted = this.encrypt(value);
        }

        [XmlIgnore]
        public string Password
        {
            get => this.decrypt(this.PasswordEncrypted);

            set => this.PasswordEncrypted = this.encrypt(value);
        }

        public string ServerAddress { get; set; }

        [XmlIgnore]
        public string Username
        {
            get => this.decrypt(this.UsernameEncrypted);

            set => this.UsernameEncrypted = this.encrypt(value);
        }

        #endregion

        #region - Other Methods -

        private string decrypt(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return DPAPIHelper.Decrypt(value, DPAPIHelper.Store.CurrentUser);
            }

            return null;
        }

        /// <summary>
        /// Null and empty both map to null, so setting "" stores nothing and reading it back
        /// returns null, not an empty string.
        /// </summary>
        private string encrypt(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser);
            }

            return null;
        }

        #endregion
    }
}
