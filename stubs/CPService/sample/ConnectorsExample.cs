// The connector host's part, as the content connector service does it: loads each connector beside
// the stand-in (ConnectorManager), gives its director the service's server services, and lists,
// fetches and commits in a Git and a Subversion repository made here in a temporary folder; a
// wrong repository path shows the connector's own error. Run with Mono's csharp, see README.md.
using System.Diagnostics;
using System.IO;
using System.Text;
using LibGit2Sharp;
using RentaZo.CP.Common;
using RentaZo.CP.Connectors.Interfaces;

class IncludeAll : IFileInclusionFilter
{
    public FilterResult RunFilter(string path) { return new FilterResult { InclusionStatus = InclusionStatus.Include, TargetLangCodes = new[] { "deu" } }; }
    public InclusionStatus GetInclusionInfo(string path) { return InclusionStatus.Include; }
}

static class ConnectorHost
{
    static void Run(string program, string arguments)
    {
        using (var p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            p.WaitForExit();
    }

    static void Show(string connectorId, ConnectionParam[] param, ConnectionParam[] wrong, string target)
    {
        ConnectorDirector director = new ConnectorManager(Environment.CurrentDirectory).GetConnector(connectorId);
        director.ServerApp = new CPService.MgtService();
        string version;
        foreach (ContentObjectInfo info in director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = param, FileInclusionFilter = new IncludeAll() }).OrderBy(c => c.ContentId))
            Console.WriteLine(connectorId + ": " + info.ContentId + " = " + Encoding.UTF8.GetString(director.GetContent(param, info.ContentId, null, false, out version)));
        director.SetContent(param, target, Encoding.UTF8.GetBytes("Beta"));
        Console.WriteLine(connectorId + ": committed out/b_deu.txt = " + Encoding.UTF8.GetString(director.GetContent(param, "out/b_deu.txt", null, false, out version)));
        try
        {
            director.GetContentObjectInfoList(new ContentAccessInfo { ConnectionParams = wrong, FileInclusionFilter = new IncludeAll() });
        }
        catch (Exception e)
        {
            Console.WriteLine(connectorId + ", wrong repository path: " + e.GetType().Name + ": " + e.Message);
        }
    }

    public static void Main()
    {
        string root = Path.Combine(Path.GetTempPath(), "cp-example-" + Guid.NewGuid().ToString("N"));
        string seed = Path.Combine(root, "seed");
        Directory.CreateDirectory(Path.Combine(seed, "docs"));
        File.WriteAllText(Path.Combine(seed, "docs", "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(seed, "b.txt"), "beta");

        // Subversion: a repository made by svnadmin, the two files imported.
        Run("svnadmin", "create \"" + Path.Combine(root, "svn") + "\"");
        string svn = "file://" + Path.Combine(root, "svn");
        Run("svn", "import -q -m init \"" + seed + "\" " + svn);
        Show("RentaZo.CP.Connectors.SVN",
            new[] { new ConnectionParam("ServerUrl", svn), new ConnectionParam("Recursive", "True"), new ConnectionParam("UserName", ""), new ConnectionParam("Password", "") },
            new[] { new ConnectionParam("ServerUrl", svn + "-missing"), new ConnectionParam("Recursive", "True"), new ConnectionParam("UserName", ""), new ConnectionParam("Password", "") },
            svn + "/out/b_deu.txt");

        // Git: the two files committed, then a bare repository cloned from them, as a server's is.
        LibGit2Sharp.Repository.Init(seed);
        using (var repository = new LibGit2Sharp.Repository(seed))
        {
            Commands.Stage(repository, "*");
            var signature = new Signature("example", "example@example.com", DateTimeOffset.Now);
            repository.Commit("init", signature, signature);
        }
        string git = Path.Combine(root, "git");
        LibGit2Sharp.Repository.Clone(seed, git, new CloneOptions { IsBare = true });
        Show("RentaZo.CP.Connectors.Git",
            new[] { new ConnectionParam("RepositoryUrl", git), new ConnectionParam("Branch", ""), new ConnectionParam("WorkingDirectory", Path.Combine(root, "wd")), new ConnectionParam("AuthenticationType", "Default"), new ConnectionParam("Recursive", "True") },
            new[] { new ConnectionParam("RepositoryUrl", git + "-missing"), new ConnectionParam("Branch", ""), new ConnectionParam("WorkingDirectory", Path.Combine(root, "wd2")), new ConnectionParam("AuthenticationType", "Default"), new ConnectionParam("Recursive", "True") },
            git + "/out/b_deu.txt");
        Directory.Delete(root, true);
    }
}

ConnectorHost.Main();
