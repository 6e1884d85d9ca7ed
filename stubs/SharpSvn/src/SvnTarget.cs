// Stand-in for SharpSvn's targets: a repository URL given as an absolute URI.
using System;

namespace SharpSvn
{
    public abstract class SvnTarget
    {
    }

    public class SvnUriTarget : SvnTarget
    {
        public SvnUriTarget(string uri)
        {
            Uri = new Uri(uri, UriKind.Absolute);
        }

        public Uri Uri { get; }

        public static bool TryParse(string path, out SvnUriTarget target)
        {
            target = Uri.TryCreate(path, UriKind.Absolute, out Uri uri) ? new SvnUriTarget(uri.ToString()) : null;
            return target != null;
        }

        public override string ToString()
        {
            return Uri.ToString();
        }
    }
}
