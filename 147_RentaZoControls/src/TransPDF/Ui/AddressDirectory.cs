/*
 * Groups string constants for the TransPDF service: a default server address, the login and
 * register page addresses, and a user audit path ending.
 */
namespace RentaZo.Controls.TransPDF.Ui
{
    public class AddressDirectory
    {
        public const string DefaultServerAddress = "https://transpdf.iceni.com/";
        public const string LoginPage = "https://transpdf.iceni.com/accounts/login/";
        public const string RegisterPage = "https://transpdf.iceni.com/accounts/register/";
        public const string UserAuditPageEnd = "segments/user_audit/";
    }
}
