/*
 * Collects relative file paths while processing runs and deletes the matching files when disposed,
 * so it is meant to wrap that work in a using block. For each path it deletes the copy whose file
 * name has an mmq- prefix from the temp folder, and also from the preview folder when preview
 * creation is on.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using IO = System.IO;

namespace RentaZo.DocConverters.OpenXML.Framework;

public class EraseProcessedFileScope : IDisposable
{
    private readonly IFileSystem fileSystem;
    private List<string> erasefiles;
    private string previewFolderName;
    private string tempFolderName;
    private bool createPreview;

    public EraseProcessedFileScope(string previewFolderName, string tempFolderName, bool createPreview)
    {
        this.previewFolderName = previewFolderName;
        this.tempFolderName = tempFolderName;
        this.createPreview = createPreview;
        fileSystem = DocConverterFramework.Sdk.DocConverterFileSystem.Default;
        erasefiles = new List<string>();
    }

    /// <summary>
    /// Paths are stored as given, duplicates included. They are only resolved against the two
    /// folders when the scope is disposed.
    /// </summary>
    public void AddFile(string fileName)
    {
        erasefiles.Add(fileName);
    }
    public void Dispose()
    {
        eraseProcessedFiles();
    }

    private void eraseProcessedFiles()
    {
        foreach (string fileName in erasefiles)
        {
            string fullname = IO.Path.GetDirectoryName(fileName);
            fullname = IO.Path.Combine(tempFolderName, fullname);
            // Example: fileName word/media/a.png with temp folder T gives T/word/media/mmq-a.png.
            fullname = IO.Path.Combine(fullname, "mmq-" + IO.Path.GetFileName(fileName));
            fileSystem.File.Delete(fullname);
            if (createPreview)
            {
                fullname = IO.Path.GetDirectoryName(fileName);
                fullname = IO.Path.Combine(previewFolderName, fullname);
                fullname = IO.Path.Combine(fullname, "mmq-" + IO.Path.GetFileName(fileName));
                if (fileSystem.File.Exists(fullname))
                    fileSystem.File.Delete(fullname);
                
            }
        }
    }
}
