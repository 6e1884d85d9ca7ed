/*
 * Describes a document in an SDL package: the full path is kept and its file-name part becomes the
 * base Name.
 */
using System;
using System.IO;

namespace RentaZo.Project.PackageImport.Models.Package.SDL
{
    public class SDLPackageDocument : PackageDocument
    {
        public SDLPackageDocument(string path, string languageCode) :
            base(System.IO.Path.GetFileName(path), languageCode)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }
    }
}
