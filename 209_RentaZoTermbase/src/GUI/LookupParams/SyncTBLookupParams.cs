/*
 * Carries a segment and the lookup settings for a synchronous termbase lookup, with a QA flag that
 * defaults to false when omitted.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Termbase.GUI.LookupParams
{
    public class SyncTBLookupParams
    {
        public TBLookupSettings LookupSettings;
        public Segment Segment;
        public bool LookupForQA;

        public SyncTBLookupParams(Segment segment, TBLookupSettings lookupSettings, bool lookupForQA = false)
        {
            LookupSettings = lookupSettings;
            Segment = segment;
            LookupForQA = lookupForQA;
        }
    }
}
