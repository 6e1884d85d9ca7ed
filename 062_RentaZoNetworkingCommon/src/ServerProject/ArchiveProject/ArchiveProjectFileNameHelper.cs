/*
 * Exposes one shared ArchiveProjectFileNameHelperLogic, created by the static field initializer
 * and given a checker that asks IOHelper whether a file exists.
 */
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject.ArchiveProject
{
    public static class ArchiveProjectFileNameHelper
    {
        public readonly static ArchiveProjectFileNameHelperLogic Instance = new ArchiveProjectFileNameHelperLogic(new FileExistenceChecker());
    }

    class FileExistenceChecker : IFileExistenceChecker
    {
        public bool DoesFileExist(string fileName)
        {
			return IOHelper.FileExists(fileName);
        }
    }
}
