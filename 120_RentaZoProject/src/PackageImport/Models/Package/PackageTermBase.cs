/*
 * Abstract base for a term base listed in a package: a required name and language collection plus
 * a remote flag, which SDL term bases always set to false while handoff ones take it from the
 * caller.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package
{
    public abstract class PackageTermBase
    {
        protected PackageTermBase(string name, IReadOnlyCollection<string> languages, bool isRemote)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Languages = languages ?? throw new ArgumentNullException(nameof(languages));
            IsRemote = isRemote;
        }

        public string Name { get; }

        public IReadOnlyCollection<string> Languages { get; }

        public bool IsRemote { get; }
    }
}
