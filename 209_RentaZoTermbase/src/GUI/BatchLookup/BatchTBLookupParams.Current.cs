/*
 * Bundles the lookup settings, a reason byte and a QA flag for a batch termbase lookup; all three
 * are set once through the constructor and exposed as public fields.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Model;
using RentaZo.Common.Telemetry;

namespace RentaZo.Termbase.GUI.BatchLookup
{
    public class BatchTBLookupParams
    {
        public TBLookupSettings LookupSettings;
        public byte Reason;
        public bool IsLookupForQA;
        public BatchTBLookupParams(TBLookupSettings settings, byte reason, bool lookupForQA)
        {
            LookupSettings = settings;
            Reason = reason;
            IsLookupForQA = lookupForQA;
        }
    }
}
