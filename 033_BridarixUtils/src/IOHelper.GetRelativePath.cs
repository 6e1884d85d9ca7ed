namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// The file's path below the base folder (see PathHelper.GetRelativePath).
        /// </summary>
        public static string GetRelativePath(string file, string basePath)
        {
            return Utils.PathHelper.GetRelativePath(file, basePath);
        }
    }
}
