// Stand-in for Microsoft.Experimental.IO (long path file access on Windows): opens the file
// through the ordinary FileStream, which has no path length limit here.
using System.IO;

namespace Microsoft.Experimental.IO
{
    /// <summary>File access for paths longer than the old Windows limit.</summary>
    public static class LongPathFile
    {
        public static FileStream Open(string path, FileMode mode, FileAccess access)
        {
            return new FileStream(path, mode, access);
        }
    }
}
