/*
 * Plain holder for one declaration as filled by LegacyGlobalInfoReader.ReadMetaDefinition; the
 * fields after AllowedValues are set only for newer file versions and otherwise keep their
 * defaults.
 */
using System.Collections.Generic;

namespace RentaZo.NGTB.LegacyImport.Internal
{
    /// <summary>One meta field declaration read from the legacy summary file.</summary>
    internal sealed class LegacyMetaDefinition
    {
        public string Name = string.Empty;
        public uint Scope;
        public uint Type;
        public bool Unique;
        public bool Required;
        public List<string> AllowedValues = new List<string>();
        public bool BuiltIn;
        public bool ReadOnly;
        public bool Deleted;
        public string Description = string.Empty;
        public uint ManagedType;
        public string? DefaultValueText;
    }
}
