/*
 * Abstract base for a translation memory in a package, defined by exactly one source and one
 * target language.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public abstract class PackageTranslationMemory
    {
        /// <summary>
        /// The constructor is public but can only be reached through a derived class because the
        /// type is abstract; the name and both languages throw ArgumentNullException when null.
        /// </summary>
        public PackageTranslationMemory(string name, string sourceLanguage, string targetLanguage, bool isRemote)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            SourceLanguage = sourceLanguage ?? throw new ArgumentNullException(nameof(sourceLanguage));
            TargetLanguage = targetLanguage ?? throw new ArgumentNullException(nameof(targetLanguage));
            IsRemote = isRemote;
        }

        public string Name { get; }

        public string SourceLanguage { get; }

        public string TargetLanguage { get; }

        public bool IsRemote { get; }
    }
}
