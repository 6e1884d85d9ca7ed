// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server.CsvImport
{
    [Serializable]
    public class CsvImportMapping
    {
        // Registered with the protobuf model under these names (167).
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid TbId { get; set; }
        public List<string> ColumnMappings { get; set; }
    }
}
