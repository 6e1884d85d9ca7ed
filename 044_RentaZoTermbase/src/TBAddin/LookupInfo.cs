/*
 * Holds the language pair, segment and lookup session ID of one termbase lookup in settable
 * properties, and the constructor sets all three.
 */
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
namespace RentaZo.Termbase.TBAddin.Legacy
{
public class LookupInfo
    {
        LanguagePair lpVal;
        Segment segmVal;
        int lookupSessionIdVal;

        public LanguagePair lp { get { return lpVal; } set { lpVal = value; } }
        public Segment segm { get { return segmVal; } set { segmVal = value; } }
        public int lookupSessionId { get { return lookupSessionIdVal; } set { lookupSessionIdVal = value; } }

        public LookupInfo(LanguagePair lp, Segment s, int lookupSessionId)
        {
            lpVal = lp;
            segmVal = s;
            this.lookupSessionId = lookupSessionId;
        }
    }
}
