// Missing from the first commit (no part holds it): an item of the export options' meta filter (ExportToMultitermOptions, QTermMultiTermExportConfig). No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class MetaFilterItem
    {
        // Registered with the protobuf model under these names (167).
        public MetaLevel Scope;
        public string Name;
    }
}
