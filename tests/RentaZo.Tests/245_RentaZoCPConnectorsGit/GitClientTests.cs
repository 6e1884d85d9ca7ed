using System;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using LibGit2Sharp;
using RentaZo.CP.Common;
using RentaZo.CP.Connectors.Interfaces;
using RentaZo.CP.Connectors.Interfaces.Exceptions;
using RentaZo.CP.Connectors.Git.GitClient.Credentials;
using Xunit;

namespace RentaZo.Tests
{
    public class GitClientTests
    {
        private class IncludeAll : IFileInclusionFilter
        {
            public FilterResult RunFilter(string path) { return new FilterResult { InclusionStatus = InclusionStatus.Include, TargetLangCodes = new[] { "deu" } }; }
            public InclusionStatus GetInclusionInfo(string path) { return InclusionStatus.Include; }
        }

        /// <summary>
        /// The host's part: the connector loaded beside the program, its director given the service's
        /// server services, lists and fetches two files of a local Git repository and commits a change.
        /// </summary>
        [Fact]
        public void DirectorListsFetchesAndCommitsInLocalRepository()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string seed = Path.Combine(root, "seed"), origin = Path.Combine(root, "origin");
            Directory.CreateDirectory(Path.Combine(seed, "docs"));
            File.WriteAllText(Path.Combine(seed, "docs", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(seed, "b.txt"), "beta");
            LibGit2Sharp.Repository.Init(seed);
            using (var o = new LibGit2Sharp.Repository(seed))
            {
                Commands.Stage(o, "*");
                var sig = new Signature("t", "t@example.com", DateTimeOffset.Now);
                o.Commit("init", sig, sig);
            }
            // The shared repository is bare, as a server's is (pushes go to it).
            LibGit2Sharp.Repository.Clone(seed, origin, new CloneOptions { IsBare = true });

            ConnectorDirector director = new ConnectorManager(AppDomain.CurrentDomain.BaseDirectory).GetConnector("RentaZo.CP.Connectors.Git");
            director.ServerApp = new CPService.MgtService();
            var param = new[] { new ConnectionParam("RepositoryUrl", origin), new ConnectionParam("Branch", ""), new ConnectionParam("WorkingDirectory", Path.Combine(root, "wd")),
                new ConnectionParam("AuthenticationType", "Default"), new ConnectionParam("Recursive", "True") };

            var list = director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = param, FileInclusionFilter = new IncludeAll() });
            Assert.Equal(new[] { "b.txt", "docs/a.txt" }, list.Select(c => c.ContentId).OrderBy(c => c));
            string version;
            Assert.Equal("alpha", Encoding.UTF8.GetString(director.GetContent(param, "docs/a.txt", list.Single(c => c.Name == "a.txt").Version, true, out version)));
            Assert.Equal("beta", Encoding.UTF8.GetString(director.GetContent(param, "b.txt", null, false, out version)));

            director.SetContent(param, origin + "/out/b_deu.txt", Encoding.UTF8.GetBytes("Beta"));
            using (var o = new LibGit2Sharp.Repository(origin))
                Assert.Equal("Beta", o.Head.Tip["out/b_deu.txt"].Target.Peel<Blob>().GetContentText());
            Assert.Equal("Beta", Encoding.UTF8.GetString(director.GetContent(param, "out/b_deu.txt", null, false, out version)));
            Assert.Throws<ContentNotFoundException>(() => director.GetContent(param, "c.txt", null, false, out version));

            var wrong = new[] { new ConnectionParam("RepositoryUrl", origin + "-missing"), param[1], new ConnectionParam("WorkingDirectory", Path.Combine(root, "wd2")), param[3], param[4] };
            Assert.ThrowsAny<LibGit2SharpException>(() => director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = wrong, FileInclusionFilter = new IncludeAll() }));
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
