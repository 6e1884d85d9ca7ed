/*
 * Common base for documents found in a package, holding a name and a language code; a null for
 * either throws ArgumentNullException.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public abstract class PackageDocument
    {
        protected PackageDocument(string name, string languageCode)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            LanguageCode = languageCode ?? throw new ArgumentNullException(nameof(languageCode));
        }

        public string Name { get; }

        public string LanguageCode { get; }
    }
}
