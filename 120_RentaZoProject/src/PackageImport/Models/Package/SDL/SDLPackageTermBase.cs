/*
 * Term base inside an SDL package; it is always local (the remote flag is false) and needs a
 * non-null path to its file.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package.SDL
{
    public class SDLPackageTermBase : PackageTermBase
    {
        public SDLPackageTermBase(string name, IReadOnlyCollection<string> languages, string path) : base(name, languages, false)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }
    }
}
