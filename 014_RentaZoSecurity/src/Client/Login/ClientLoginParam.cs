/*
 * Abstract base for login parameters: its constructors build or store the credential and the
 * supported login modes. ClientProduct and UILangCode have protected setters and stay unset here,
 * so subclasses such as WinFormsClientLoginParam fill them in their own constructors.
 */
namespace RentaZo.Security.Client.Login
{
    public abstract class ClientLoginParam
    {
        public ClientCredential ClientCredential { get; protected set; }
        public ClientProduct ClientProduct { get; protected set; }
        public LoginMode SupportedLoginModes { get; protected set; }
        public string UILangCode { get; protected set; }

        /// <summary>
        /// Wraps the raw parts in a new ClientCredential, then chains to the other constructor.
        /// </summary>
        protected ClientLoginParam(string userName, string password, bool isPasswordHashed, LoginMode supportedLoginModes)
            : this(new ClientCredential(userName, password, isPasswordHashed), supportedLoginModes)
        {
        }

        protected ClientLoginParam(ClientCredential clientCredential, LoginMode supportedLoginModes)
        {
            this.ClientCredential = clientCredential;
            SupportedLoginModes = supportedLoginModes;
        }
    }
}
