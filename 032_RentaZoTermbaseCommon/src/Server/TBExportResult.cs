// Missing from the first commit (no part holds it): the base of the termbase export job results (MultiTermExportResult). No built caller reads its members.
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TBExportResult
    {
    }
}
