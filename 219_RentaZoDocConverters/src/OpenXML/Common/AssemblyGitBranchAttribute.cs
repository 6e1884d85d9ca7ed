using System;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// Records the source-control branch an assembly was built from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyGitBranchAttribute : Attribute
    {
        public AssemblyGitBranchAttribute(string branch)
        {
            Branch = branch;
        }

        public string Branch { get; }
    }
}
