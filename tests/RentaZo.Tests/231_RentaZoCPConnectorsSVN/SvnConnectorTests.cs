using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.CP.Common;
using RentaZo.CP.Connectors.Interfaces;
using Xunit;

namespace RentaZo.Tests
{
    public class SvnConnectorTests
    {
        private class IncludeAll : IFileInclusionFilter
        {
            public FilterResult RunFilter(string path) { return new FilterResult { InclusionStatus = InclusionStatus.Include, TargetLangCodes = new[] { "deu" } }; }
            public InclusionStatus GetInclusionInfo(string path) { return InclusionStatus.Include; }
        }

        private static void run(string program, string arguments)
        {
            using (var p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
                p.WaitForExit();
        }

        /// <summary>
        /// The host's part: the connector loaded beside the program, its director given the service's
        /// server services, lists and fetches two files of a local Subversion repository and commits a change.
        /// </summary>
        [Fact]
        public void DirectorListsFetchesAndCommitsInLocalRepository()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "import", "docs"));
            File.WriteAllText(Path.Combine(root, "import", "docs", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(root, "import", "b.txt"), "beta");
            run("svnadmin", "create \"" + Path.Combine(root, "repo") + "\"");
            string url = "file://" + Path.Combine(root, "repo");
            run("svn", "import -q -m init \"" + Path.Combine(root, "import") + "\" " + url);

            ConnectorDirector director = new ConnectorManager(AppDomain.CurrentDomain.BaseDirectory).GetConnector("RentaZo.CP.Connectors.SVN");
            director.ServerApp = new CPService.MgtService();
            var param = new[] { new ConnectionParam("ServerUrl", url), new ConnectionParam("Recursive", "True"), new ConnectionParam("UserName", ""), new ConnectionParam("Password", "") };

            var list = director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = param, FileInclusionFilter = new IncludeAll() });
            Assert.Equal(new[] { "b.txt", "docs/a.txt" }, list.Select(c => c.ContentId).OrderBy(c => c));
            string version;
            Assert.Equal("alpha", Encoding.UTF8.GetString(director.GetContent(param, "docs/a.txt", "1", true, out version)));
            Assert.Equal("beta", Encoding.UTF8.GetString(director.GetContent(param, "b.txt", "1", true, out version)));

            director.SetContent(param, url + "/out/b_deu.txt", Encoding.UTF8.GetBytes("Beta"));
            Assert.Equal("Beta", Encoding.UTF8.GetString(director.GetContent(param, "out/b_deu.txt", null, false, out version)));
            Assert.Equal("3", version); // the folder "out" made (2), the file committed (3)

            var wrong = new[] { new ConnectionParam("ServerUrl", url + "-missing"), param[1], param[2], param[3] };
            Assert.ThrowsAny<SharpSvn.SvnException>(() => director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = wrong, FileInclusionFilter = new IncludeAll() }));
            Directory.Delete(root, true);
        }

        [Fact]
        public void PathOperationsSplitARelativePathIntoItsSegments()
        {
            ConnectorDirector director = new ConnectorManager(AppDomain.CurrentDomain.BaseDirectory).GetConnector("RentaZo.CP.Connectors.SVN");
            Assert.Equal(new[] { "docs", "a.txt" }, director.PathOperations.GetSegments("docs/a.txt"));
        }
    }
}
