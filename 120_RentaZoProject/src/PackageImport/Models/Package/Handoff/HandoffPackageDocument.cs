/*
 * Describes one document inside a handoff package: it keeps the full path and hands the file-name
 * part to the base as Name, so a path ending in docs\a.docx gives the name a.docx.
 */
using System;
using System.IO;

namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageDocument : PackageDocument
    {
        public HandoffPackageDocument(string path, string languageCode) :
            base(System.IO.Path.GetFileName(path), languageCode)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }
    }
}
