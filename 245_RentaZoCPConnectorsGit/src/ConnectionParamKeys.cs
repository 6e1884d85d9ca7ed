/*
 * Defines the string keys used to look up connection settings such as repository URL,
 * authentication type, credentials, working directory, branch and recursion.
 */
namespace RentaZo.CP.Connectors.Git
{
    internal static class ConnectionParamKeys
    {
        public const string RepositoryUrl = "RepositoryUrl";
        public const string AuthenticationType = "AuthenticationType";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string WorkingDirectory = "WorkingDirectory";
        public const string Branch = "Branch";
        public const string Recursive = "Recursive";
    }

}
