// Stand-in for SharpSvn's SvnClient: SharpSvn is served for Windows only (mixed-mode code), so each
// call the connector makes is done by Debian's Subversion command line client (`svn`, package
// subversion), non-interactively. A failed command throws SvnException with svn's own message
// (SvnRepositoryIOException when the repository cannot be reached), or returns false when the args
// ask not to throw.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SharpSvn
{
    public class SvnAuthentication
    {
        public ICredentials DefaultCredentials { get; set; }
    }

    public class SvnClient : IDisposable
    {
        public SvnAuthentication Authentication { get; } = new SvnAuthentication();

        public bool GetList(SvnTarget target, SvnListArgs args, out Collection<SvnListEventArgs> list)
        {
            list = new Collection<SvnListEventArgs>();
            byte[] xml;
            if (!Run(args, out xml, "list", "--xml", "--depth", args.Depth == SvnDepth.Infinity ? "infinity" : args.Depth == SvnDepth.Empty ? "empty" : "immediates", target.ToString()))
                return false;
            // The listed folder itself comes first with an empty path, as SharpSvn lists it.
            string url = target.ToString().TrimEnd('/');
            list.Add(new SvnListEventArgs { Path = "", Name = Uri.UnescapeDataString(url.Substring(url.LastIndexOf('/') + 1)), Entry = new SvnDirEntry { NodeKind = SvnNodeKind.Directory } });
            foreach (XElement e in XDocument.Load(new MemoryStream(xml)).Descendants("entry"))
            {
                string path = (string)e.Element("name");
                list.Add(new SvnListEventArgs
                {
                    Path = path,
                    Name = path.Substring(path.LastIndexOf('/') + 1),
                    Entry = new SvnDirEntry
                    {
                        NodeKind = (string)e.Attribute("kind") == "dir" ? SvnNodeKind.Directory : SvnNodeKind.File,
                        FileSize = (long?)e.Element("size") ?? 0,
                        Revision = (long?)e.Element("commit").Attribute("revision") ?? 0
                    }
                });
            }
            return true;
        }

        public bool Write(SvnTarget target, Stream output)
        {
            byte[] data;
            if (!Run(null, out data, "cat", target.ToString()))
                return false;
            output.Write(data, 0, data.Length);
            return true;
        }

        public bool Add(string path)
        {
            byte[] o;
            return Run(null, out o, "add", path);
        }

        public bool Commit(string path, SvnCommitArgs args)
        {
            byte[] o;
            return Run(args, out o, "commit", "-m", args.LogMessage ?? "", path);
        }

        /// <summary>
        /// The root of the repository holding the URL, which need not exist yet (as in SharpSvn): its
        /// nearest existing parent is asked; when none is, the URL's own error is thrown.
        /// </summary>
        public Uri GetRepositoryRoot(Uri uri)
        {
            byte[] o;
            string url = uri.ToString().TrimEnd('/');
            while (!Run(new SvnInfoArgs { ThrowOnError = false }, out o, "info", "--show-item", "repos-root-url", url))
            {
                int slash = url.LastIndexOf('/');
                if (slash <= url.IndexOf("://") + 3)
                    Run(null, out o, "info", "--show-item", "repos-root-url", uri.ToString());
                url = url.Substring(0, slash);
            }
            return new Uri(System.Text.Encoding.UTF8.GetString(o).Trim());
        }

        public bool CheckOut(SvnUriTarget url, string path, SvnCheckOutArgs args)
        {
            byte[] o;
            return Run(args, out o, "checkout", "--depth", args.Depth == SvnDepth.Infinity ? "infinity" : args.Depth == SvnDepth.Empty ? "empty" : "immediates", url.ToString(), path);
        }

        public bool GetInfo(SvnTarget target, SvnInfoArgs args, out Collection<SvnInfoEventArgs> info)
        {
            info = new Collection<SvnInfoEventArgs>();
            byte[] xml;
            if (!Run(args, out xml, "info", "--xml", target.ToString()))
                return false;
            foreach (XElement e in XDocument.Load(new MemoryStream(xml)).Descendants("entry"))
                info.Add(new SvnInfoEventArgs { LastChangeRevision = (long)e.Element("commit").Attribute("revision") });
            return true;
        }

        public bool GetInfo(SvnTarget target, out SvnInfoEventArgs info)
        {
            Collection<SvnInfoEventArgs> all;
            bool result = GetInfo(target, new SvnInfoArgs(), out all);
            info = all.FirstOrDefault();
            return result;
        }

        public bool RemoteCreateDirectory(Uri uri, SvnCreateDirectoryArgs args)
        {
            byte[] o;
            return Run(args, out o, "mkdir", "--parents", "-m", args.LogMessage ?? "", uri.ToString());
        }

        public bool Update(string path)
        {
            byte[] o;
            return Run(null, out o, "update", path);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Runs svn with the arguments and the client's credentials; its standard output is returned.
        /// </summary>
        private bool Run(SvnClientArgs args, out byte[] output, params string[] arguments)
        {
            var all = arguments.ToList();
            all.Add("--non-interactive");
            NetworkCredential credential = Authentication.DefaultCredentials as NetworkCredential;
            if (credential != null && !String.IsNullOrEmpty(credential.UserName))
                all.AddRange(new[] { "--username", credential.UserName, "--password", credential.Password ?? "" });
            var start = new ProcessStartInfo("svn", String.Join(" ", all.Select(quote)))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true
            };
            using (Process svn = Process.Start(start))
            {
                var stdout = new MemoryStream();
                var copy = svn.StandardOutput.BaseStream.CopyToAsync(stdout);
                string error = svn.StandardError.ReadToEnd();
                copy.Wait();
                svn.WaitForExit();
                output = stdout.ToArray();
                if (svn.ExitCode == 0)
                    return true;
                if (args != null && !args.ThrowOnError)
                    return false;
                string message = error.Trim();
                // E170013: unable to connect; E170000: no repository at the URL.
                if (message.Contains("E170013") || message.Contains("E170000"))
                    throw new SvnRepositoryIOException(message);
                throw new SvnException(message);
            }
        }

        private static string quote(string argument)
        {
            return "\"" + argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
