/*
 * Holds the platform ID, platform build and plugin version passed in, which FileSystem and the API
 * client read.
 */
using System.IO;
using Bridarix.Utils;

namespace RentaZo.FenneVia.Core
{
    public class PluginInfo
    {
        public readonly string PlatformID;
        public readonly string PlatformBuild;
        public readonly string Version;

        public PluginInfo(string PlatformID, string PlatformBuild, string Version)
        {
            this.PlatformID = PlatformID;
            this.PlatformBuild = PlatformBuild;
            this.Version = Version;
        }

        /// <summary>
        /// When the object is finalised, it deletes the session file in the temp folder and ignores
        /// any error.
        /// </summary>
        ~PluginInfo()
        {
            try
            {
                File.Delete(Path.Combine(TempPathHelper.GetTempPathC(), "FenneVia_session.txt"));
            }
            catch
            {
                // ignored
            }
        }
    }
}
