using System;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using LibGit2Sharp;
using RentaZo.CP.Connectors.Git.GitClient;
using RentaZo.CP.Connectors.Git.GitClient.Credentials;
using Xunit;

namespace RentaZo.Tests
{
    public class GitClientTests
    {
        [Fact]
        public void ClonesLocalRepositoryAndReadsItsFiles()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string origin = Path.Combine(root, "origin");
            Directory.CreateDirectory(Path.Combine(origin, "docs"));
            File.WriteAllText(Path.Combine(origin, "docs", "a.txt"), "hello");
            LibGit2Sharp.Repository.Init(origin);
            string branch;
            using (var o = new LibGit2Sharp.Repository(origin))
            {
                Commands.Stage(o, "*");
                var sig = new Signature("t", "t@example.com", DateTimeOffset.Now);
                o.Commit("init", sig, sig);
                branch = o.Head.FriendlyName;
            }

            var repo = new RentaZo.CP.Connectors.Git.GitClient.Repository(new Uri(origin), Path.Combine(root, "wd"), CredentialsFactory.GetDefaultCredentialsFactory());
            Assert.True(repo.Clone());
            Assert.Equal(branch, repo.EnsureLocalBranch(branch).FriendlyName);

            var files = repo.GetFileList(branch, "", new GetTreeEntriesOptions { Recursive = true, GetDetails = true });
            Assert.Equal(new[] { "docs/a.txt" }, files.Select(f => f.Path));
            Assert.Equal(5, files[0].Size);
            Assert.Equal("hello", Encoding.UTF8.GetString(repo.GetFileBytes(branch, "docs/a.txt")));
            Assert.Throws<ArgumentNullException>(() => repo.GetFileBytes(branch, "../a.txt"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void RefusedLoginIsReportedAfterOneTry()
        {
            var provider = CredentialsFactory.GetGitLabPersonalAccessTokenCredentialsFactory("tok").GetCredentialsProvider();
            var first = (UsernamePasswordCredentials)provider.GetCredentials();
            Assert.Equal("tok", first.Password);
            var ex = Assert.Throws<AuthenticationException>(() => provider.GetCredentials());
            Assert.Contains("GitLab personal access token", ex.Message);
        }
    }
}
