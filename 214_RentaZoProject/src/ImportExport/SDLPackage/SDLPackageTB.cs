/*
 * Immutable termbase description made of a name, a path and a language collection. The constructor
 * throws ArgumentNullException if any of the three is null, so every instance has all three set.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ImportExport.SDLPackage
{
    public class SDLPackageTB
    {
        public SDLPackageTB(string name, string path, IReadOnlyCollection<string> languages)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Languages = languages ?? throw new ArgumentNullException(nameof(languages));
        }

        public string Name { get; }

        public string Path { get; }

        public IReadOnlyCollection<string> Languages { get; }
    }
}
