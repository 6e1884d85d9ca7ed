// Missing from the first commit (no part holds it): a data class of the QTerm settings pages that the protobuf
// registration (167) names, with the members it registers.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class PermissionDetail : UserDetail
    {
        public int PermissionId;
        public DateTime? ExpirationDate;
        public List<int> AvailableFilters;
    }
}
