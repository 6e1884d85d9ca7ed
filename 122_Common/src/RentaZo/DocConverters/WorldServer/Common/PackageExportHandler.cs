using System;
using System.IO;
using RentaZo.Utils.Zip;
using RentaZo.Common;

namespace RentaZo.DocConverters.WorldServer.Common
{
    public class PackageExportHandler
    {
        /// <summary>
        /// Extracts the archived skeleton doc.mrd into tmpFolderPath and returns the path of its ws
        /// subfolder, which holds the original files.
        /// </summary>
        public static string GetNewWorkingDir(string tmpFolderPath, string skeletDir)
        {
            //Must extract the mrd and skeleton folder, cause we need the ws folder with the original files to overwrite
            try
            {
                ZipIOHelper.ExtractFile(Path.Combine(skeletDir, "doc.mrd"), tmpFolderPath);
            }
            catch
            {
                throw new Exception(RentaZoResourceManager.Instance.GetString("XLIFFConverter.XlzCouldNotBeExtracted"));
            }
            return Path.Combine(tmpFolderPath, PackageImportHandler.WorldServerDirName);
        }
    }
}
