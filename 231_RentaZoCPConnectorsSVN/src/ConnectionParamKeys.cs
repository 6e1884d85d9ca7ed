/*
 * Fixed key strings under which the SVN connection settings are stored and looked up.
 */
namespace RentaZo.CP.Connectors.SVN
{
    static class ConnectionParamKeys
    {
        public const string ServerUrl = "ServerUrl";
        public const string Recursive = "Recursive";
        public const string UserName = "UserName";
        public const string Password = "Password";
    }
}
