// Missing from the first commit (no part holds it): an event of a termbase export about one language, written from its
// caller (044's QTermMultiTermExporter reports each language that has no MultiTerm code).
using System;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class LanguageProblemTBExportEvent
    {
        public LanguageProblemTBExportEvent(TBExportEventType eventType, string language)
        {
            EventType = eventType;
            Language = language;
        }

        public TBExportEventType EventType { get; }

        public string Language { get; }
    }
}
