/*
 * Immutable TM description made of a name, a path, a source language and a target language. The
 * constructor throws ArgumentNullException for any null argument, so all four properties are
 * always non-null.
 */
using System;
using System.IO;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    public class SDLPackageTM
    {
        public SDLPackageTM(string name, string path, string sourceLanguage, string targetLanguage)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            SourceLanguage = sourceLanguage ?? throw new ArgumentNullException(nameof(sourceLanguage));
            TargetLanguage = targetLanguage ?? throw new ArgumentNullException(nameof(targetLanguage));
        }

        public string Name { get; }

        public string Path { get; }

        public string SourceLanguage { get; }

        public string TargetLanguage { get; }
    }
}
