/*
 * Adds the in-package path to a LiveDocs entry from a handoff package; unlike the base members,
 * Path can be reassigned later.
 */
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageLiveDocs : PackageLiveDocs
    {
        public HandoffPackageLiveDocs(string name, IReadOnlyCollection<string> languages, string path, bool isRemote) :
            base(name, languages, isRemote)
        {
            Path = path;
        }

        public string Path { get; set; }
    }
}
