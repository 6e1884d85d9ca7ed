/*
 * Translation memory inside an SDL package: it is never remote, and its file path must be
 * non-null, like the base's name and languages.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.Package.SDL
{
    public class SDLPackageTranslationMemory : PackageTranslationMemory
    {
        public SDLPackageTranslationMemory(string name, string sourceLanguage, string targetLanguage, string path) :
            base(name, sourceLanguage, targetLanguage, false)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }
    }
}
