/*
 * Turns a chosen authentication scheme into LibGit2Sharp credentials and limits how many times
 * they are handed out. Static methods on the abstract base return a concrete factory for one
 * scheme, and GetCredentialsProvider wraps that factory in a CredentialsProvider. Each call to the
 * provider's GetCredentials increments TryCount and passes the request to the factory's protected
 * GetCredentials, which builds a new credentials object. Once TryCount exceeds MaxTryCount, the
 * call throws an AuthenticationException whose message names the scheme through CredentialsType.
 */
using LibGit2Sharp;
using RentaZo.CP.Connectors.Git.Resources;
using System.Security;
using System.Security.Authentication;

namespace RentaZo.CP.Connectors.Git.GitClient.Credentials
{
    internal abstract class CredentialsFactory
    {
        /// <summary>
        /// Protected so that instances come only from subclasses; callers obtain one through the
        /// static Get...CredentialsFactory methods.
        /// </summary>
        protected CredentialsFactory()
        {
        }

        /// <summary>
        /// Each call creates a separate provider whose TryCount starts at zero, so the attempt
        /// limit applies per provider, not per factory.
        /// </summary>
        public CredentialsProvider GetCredentialsProvider()
        {
            return new CredentialsProvider(this);
        }

        public static CredentialsFactory GetDefaultCredentialsFactory()
        {
            return new DefaultCredentialsFactory();
        }

        public static CredentialsFactory GetUserNamePasswordCredentialsFactory(string userName, string password)
        {
            return new UserNamePasswordCredentialsFactory(userName, password);
        }

        public static CredentialsFactory GetGitHubPersonalAccessTokenCredentialsFactory(string personalAccessToken)
        {
            return new GitHubPersonalAccessTokenCredentialsFactory(personalAccessToken);
        }

        public static CredentialsFactory GetGitLabPersonalAccessTokenCredentialsFactory(string personalAccessToken)
        {
            return new GitLabPersonalAccessTokenCredentialsFactory(personalAccessToken);
        }

        public static CredentialsFactory GetBitbucketAppPasswordCredentialsFactory(string userName, string appPassword)
        {
            return new BitbucketAppPasswordCredentialsFactory(userName, appPassword);
        }

        /// <summary>
        /// Scheme name inserted into the authentication failure message.
        /// </summary>
        protected abstract string CredentialsType { get; }

        protected abstract LibGit2Sharp.Credentials GetCredentials();

        public class CredentialsProvider
        {
            /// <summary>
            /// With a limit of 1, the first call returns credentials and the second sees TryCount
            /// 2, which is greater than 1, and throws.
            /// </summary>
            public const int MaxTryCount = 1;

            private readonly CredentialsFactory factory;

            public CredentialsProvider(CredentialsFactory factory)
            {
                this.factory = factory;
            }

            public LibGit2Sharp.Credentials GetCredentials()
            {
                // The count is raised before the check, so rejected calls are counted too and
                // TryCount keeps growing after the limit is passed.
                TryCount++;
                if (TryCount > MaxTryCount)
                {
                    throw AuthenticationException;
                }

                return factory.GetCredentials();
            }

            public int TryCount { get; private set; }

            /// <summary>
            /// Builds a new exception on every read rather than caching one, and formats the
            /// resource message with the factory's CredentialsType.
            /// </summary>
            public AuthenticationException AuthenticationException
            {
                get
                {
                    return new AuthenticationException(string.Format(Strings.Message_Authentication_Exception,
                        factory.CredentialsType));
                }
            }
        }
    }

    internal class DefaultCredentialsFactory : CredentialsFactory
    {
        protected override string CredentialsType
        {
            get { return Strings.Default; }
        }

        protected override LibGit2Sharp.Credentials GetCredentials()
        {
            // Uses LibGit2Sharp's DefaultCredentials, which carry no stored user name or password.
            return new DefaultCredentials();
        }
    }

    internal class GitHubPersonalAccessTokenCredentialsFactory : CredentialsFactory
    {
        private readonly string personalAccessToken;

        public GitHubPersonalAccessTokenCredentialsFactory(string personalAccessToken)
        {
            this.personalAccessToken = personalAccessToken;
        }

        public string PersonalAccessToken
        {
            get { return personalAccessToken; }
        }

        protected override string CredentialsType
        {
            get { return Strings.GitHubPersonalAccessToken; }
        }

        /// <summary>
        /// The token is sent as the user name with an empty password.
        /// </summary>
        protected override LibGit2Sharp.Credentials GetCredentials()
        {
            return new UsernamePasswordCredentials
            {
                Username = PersonalAccessToken,
                Password = string.Empty
            };
        }
    }

    internal class GitLabPersonalAccessTokenCredentialsFactory : CredentialsFactory
    {
        private readonly string personalAccessToken;

        public GitLabPersonalAccessTokenCredentialsFactory(string personalAccessToken)
        {
            this.personalAccessToken = personalAccessToken;
        }

        public string PersonalAccessToken
        {
            get { return personalAccessToken; }
        }

        protected override string CredentialsType
        {
            get { return Strings.GitLabPersonalAccessToken; }
        }

        /// <summary>
        /// A fixed placeholder user name is paired with the token, which is sent as the password.
        /// </summary>
        protected override LibGit2Sharp.Credentials GetCredentials()
        {
            return new UsernamePasswordCredentials
            {
                Username = "x",
                Password = PersonalAccessToken
            };
        }
    }

    internal class UserNamePasswordCredentialsFactory : CredentialsFactory
    {
        private readonly string userName;
        private readonly string password;

        public UserNamePasswordCredentialsFactory(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public string UserName
        {
            get { return userName; }
        }

        public string Password
        {
            get { return password; }
        }

        protected override string CredentialsType
        {
            get { return Strings.UserNamePassword; }
        }

        /// <summary>
        /// The stored values are passed through unchanged; nothing here checks them for null or
        /// empty.
        /// </summary>
        protected override LibGit2Sharp.Credentials GetCredentials()
        {
            return new UsernamePasswordCredentials
            {
                Username = UserName, 
                Password = Password
            };
        }
    }
}
