using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;

namespace RentaZo.DocConverters.OpenXML.Framework
{
    /// <summary>
    /// A solution to detect sign of changes in the processed packages.
    /// Uses symbolic content files to evaluate the output file once
    /// the document is saved in rentaZo.
    /// </summary>
    public class SwapScope : IDisposable
    {
        private readonly IFileSystem fileSystem;

        const string mmqPrefix = "mmq-";

        //Storing the saved files paths.
        private readonly List<string> transfiles;
        
        //Temp folder restored in ConvertFormatToXML
        private readonly string tempFolderName;

        public SwapScope(string tempFolderName)
        {
            this.tempFolderName = tempFolderName;
            fileSystem = DocConverterFileSystem.Default;
            transfiles = new List<string>();
        }

        public void AddFile(string fileName)
        {
            transfiles.Add(fileName);
        }

        public void Dispose()
        {
            SwapProcessedFiles();
        }

        /// <summary>
        /// Runs on Dispose: for each recorded relative path, the translated "mmq-" sibling replaces
        /// the original part under the temp folder.
        /// </summary>
        private void SwapProcessedFiles()
        {
            foreach (var updatedFile in transfiles)
            {
                // The original file is deleted first so that the move does not collide with an
                // existing target.
                fileSystem.File.Delete(Path.Combine(tempFolderName, updatedFile));
                //x:/workfolder/ppt_parts/sample.xml
                var symbolicFilePath = Path.GetDirectoryName(updatedFile);
                symbolicFilePath = Path.Combine(tempFolderName, symbolicFilePath);
                // The prefix applies only to the file name, so "ppt/slides/slide1.xml" becomes
                // "ppt/slides/mmq-slide1.xml".
                symbolicFilePath = Path.Combine(symbolicFilePath, mmqPrefix +
                                               Path.GetFileName(updatedFile));
                IOHelper.MoveFileRetry(symbolicFilePath, Path.Combine(tempFolderName, updatedFile));
            }
        }
    }
}
