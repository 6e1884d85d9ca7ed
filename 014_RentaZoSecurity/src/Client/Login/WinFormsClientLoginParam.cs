/*
 * Login parameters for the desktop client that fill the base class's product and UI language from
 * the running application.
 */
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Security.Client.Login
{
    public class WinFormsClientLoginParam : ClientLoginParam
    {
        public WinFormsClientLoginParam(string userName, string password, bool isPasswordHashed, LoginMode supportedLoginModes)
            : base(userName, password, isPasswordHashed, supportedLoginModes)
        {
            // Set here because the base constructors leave ClientProduct and UILangCode unset.
            ClientProduct = GetClientProduct();
            // The cast throws InvalidCastException if the shared resource manager is not a
            // ResourceMgr.
            this.UILangCode = ((ResourceMgr)RentaZoResourceManager.Instance).ResLanguage;
        }

        /// <summary>
        /// The product version comes from ActivationHandler's main product version.
        /// </summary>
        public static ClientProduct GetClientProduct()
        {
            return new ClientProduct("rentaZo", ActivationHandler.GetMainProductVersion());
        }
    }
}
