// Missing from the first commit (no part holds it): the base of the termbase export job results (MultiTermExportResult).
// EventList collects what 044's QTermMultiTermExporter reports (languages left out).
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class TBExportResult
    {
        public List<LanguageProblemTBExportEvent> EventList { get; } = new List<LanguageProblemTBExportEvent>();
    }
}
