/*
 * Copies the connection, language and plain-text option values for one session out of a
 * VelroDexOptions object into readonly fields, all set once in the constructor so they cannot
 * change afterwards.
 */
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.Helpers;
using System.Web;
using System.Windows.Forms;

namespace RentaZo.VelroDex.Legacy
{
    public class VelroDexSessionInformation
    {
        //connection information
        public readonly string BaseUrl;
        public readonly string Username;
        public readonly string Password;
        public readonly string Domain;

        //language information
        public readonly string SourceLanguage;
        public readonly string TargetLanguage;

        //options flags
        public readonly bool SendPlainTextOnly;

        public VelroDexSessionInformation(VelroDexOptions options, string sourceLanguage, string targetLanguage)
        {
            string fixedUrl = options.GeneralSettings.ServerUrl;
            // The server URL passes through RestHelper.FixTrailingBackslashOnUrl before it is
            // stored, so BaseUrl holds that helper's result rather than the raw setting.
            BaseUrl = RestHelper.FixTrailingBackslashOnUrl(fixedUrl);
            Username = options.GeneralSettings.Username;
            // Only the password comes from SecureSettings; every other value is read from
            // GeneralSettings.
            Password = options.SecureSettings.Password;
            Domain = options.GeneralSettings.DomainName;

            SendPlainTextOnly = options.GeneralSettings.SendPlainTextOnly;

            SourceLanguage = options.GeneralSettings.SourceLanguage;
            TargetLanguage = options.GeneralSettings.TargetLanguage;
        }
    }
}
