/*
 * Describes a LiveDocs resource in a package by name, languages and whether it is remote; name and
 * languages must be non-null, and the class is concrete, so it can be built without a
 * package-specific subclass.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public class PackageLiveDocs
    {
        public PackageLiveDocs(string name, IReadOnlyCollection<string> languages, bool isRemote)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Languages = languages ?? throw new ArgumentNullException(nameof(languages));
            this.IsRemote = isRemote;
        }

        public string Name { get; }
        public IReadOnlyCollection<string> Languages { get; }
        public bool IsRemote { get; }
    }
}
