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
            string seed = Path.Combine(root, "seed"), origin = Path.Combine(root, "origin");
            Directory.CreateDirectory(Path.Combine(seed, "docs"));
            File.WriteAllText(Path.Combine(seed, "docs", "a.txt"), "hello");
            File.WriteAllText(Path.Combine(seed, "b.txt"), "beta");
            LibGit2Sharp.Repository.Init(seed);
            string branch;
            using (var o = new LibGit2Sharp.Repository(seed))
            {
                Commands.Stage(o, "*");
                var sig = new Signature("t", "t@example.com", DateTimeOffset.Now);
                o.Commit("init", sig, sig);
                branch = o.Head.FriendlyName;
            }
            // The shared repository is bare, as a server's is (pushes go to it).
            LibGit2Sharp.Repository.Clone(seed, origin, new CloneOptions { IsBare = true });

            var repo = new RentaZo.CP.Connectors.Git.GitClient.Repository(new Uri(origin), Path.Combine(root, "wd"), CredentialsFactory.GetDefaultCredentialsFactory());
            Assert.True(repo.Clone());
            Assert.Equal(branch, repo.EnsureLocalBranch(branch).FriendlyName);

            var files = repo.GetFileList(branch, "", new GetTreeEntriesOptions { Recursive = true, GetDetails = true });
            Assert.Equal(new[] { "b.txt", "docs/a.txt" }, files.Select(f => f.Path).OrderBy(p => p));
            Assert.Equal(5, files.Single(f => f.Path == "docs/a.txt").Size);
            Assert.Equal("hello", Encoding.UTF8.GetString(repo.GetFileBytes(branch, "docs/a.txt")));
            Assert.Equal("beta", Encoding.UTF8.GetString(repo.GetFileBytes(branch, "b.txt")));
            Assert.Throws<ArgumentNullException>(() => repo.GetFileBytes(branch, "../a.txt"));

            // A translation committed and pushed reaches the origin's history.
            repo.Commit(branch, "out/b_deu.txt", Encoding.UTF8.GetBytes("Beta"), "export", "t", "t@example.com");
            repo.Push(branch);
            using (var o = new LibGit2Sharp.Repository(origin))
                Assert.Equal("export", o.Branches[branch].Tip.MessageShort);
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
