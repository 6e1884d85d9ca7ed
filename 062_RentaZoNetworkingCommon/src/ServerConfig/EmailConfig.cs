/*
 * Holds outgoing SMTP settings and converts them into an EmailSmtpConfiguration. The password is
 * kept only in encrypted form through DPAPIHelper with the machine store. Password decrypts it on
 * each read and is left out of XML serialization, so only EncryptedPassword is persisted.
 */
using Bridarix.Utils.Email;
using Bridarix.Utils.Security;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.ServerConfig
{
    public class EmailConfig
    {
		public string SenderName;
        public string SenderAddress;
        public string ServerURL;
        public bool Authentication;
        public string UserName;
        public string EncryptedPassword;
        public int Port = 25;
        public bool SSL;

        [XmlIgnore]
        public string Password
        {
            get
            {
                // Null or empty ciphertext yields null without calling Decrypt.
                return string.IsNullOrEmpty(EncryptedPassword) ? null : DPAPIHelper.Decrypt(EncryptedPassword, DPAPIHelper.Store.MACHINE);
            }
        }

        /// <summary>
        /// This parameterless constructor lets XmlSerializer create instances; Port keeps its
        /// default of 25.
        /// </summary>
        public EmailConfig()
        {
        }

        public static EmailConfig CreateDefault()
        {
			return new EmailConfig();
        }

        public EmailConfig(string senderName, string senderAddress, string serverUrl, bool authentication, string userName, string password, int port, bool ssl)
			:this()
		{
            this.SenderName = senderName;
            this.SenderAddress = senderAddress;
            this.ServerURL = serverUrl;
            this.Authentication = authentication;
            this.UserName = userName;
            // A null or empty password leaves EncryptedPassword null, which Password then reads
            // back as null.
            this.EncryptedPassword = string.IsNullOrEmpty(password) ? null : DPAPIHelper.Encrypt(password, DPAPIHelper.Store.MACHINE);
            this.Port = port;
            this.SSL = ssl;
        }

        public EmailSmtpConfiguration ToSmtpEmailConfig()
        {
            return new EmailSmtpConfiguration
            {
                Authentication = Authentication,
                Password = Password,
                Port = Port,
                SenderAddress = SenderAddress,
                SenderName = SenderName,
                ServerURL = ServerURL,
                SSL = SSL,
                UserName = UserName
            };
        }

        public EmailConfig Clone()
        {
            // Passes the decrypted Password back through the constructor, so the clone's password
            // is encrypted again instead of EncryptedPassword being copied.
            return new EmailConfig(SenderName, SenderAddress, ServerURL, Authentication, UserName, Password, Port, SSL);
        }
	}
}
