/*
 * Supplies LibGit2Sharp username and password credentials built from a stored user name and app
 * password, and overrides the base factory's credentials type with a label read from the string
 * resources.
 */
using LibGit2Sharp;

namespace RentaZo.CP.Connectors.Git.GitClient.Credentials
{
    internal class BitbucketAppPasswordCredentialsFactory : CredentialsFactory
    {
        private readonly string userName;
        private readonly string appPassword;

        public string UserName => userName;

        public string AppPassword => appPassword;

        public BitbucketAppPasswordCredentialsFactory(string userName, string appPassword)
        {
            this.userName = userName;
            this.appPassword = appPassword;
        }

        protected override string CredentialsType => Resources.Strings.BitbucketAppPassword;

        /// <summary>
        /// Each call builds a new credentials object from the values fixed at construction.
        /// </summary>
        protected override LibGit2Sharp.Credentials GetCredentials()
        {
            return new UsernamePasswordCredentials
                   {
                       Username = UserName,
                       Password = AppPassword
                   };
        }
    }
}
