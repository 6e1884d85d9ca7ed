/*
 * Describes a term base in a handoff package, adding an id and a path to the base name, languages
 * and remote flag; the id is settable, the path is not.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageTermBase : PackageTermBase
    {
        public HandoffPackageTermBase(Guid guid, string name, IReadOnlyCollection<string> languages, string path, bool isRemote) : base(name, languages, isRemote)
        {
            Guid = guid;
            Path = path;
        }

        public Guid Guid { get; set; }

        public string Path { get; }
    }
}
