using RentaZo.Common;
namespace RentaZo.Termbase.TBAddin
{
public class LookupInfo
    {
        LanguagePair lpVal;
        Segment segmVal;
        int lookupSessionIdVal;

        public LanguagePair lp { get { return lpVal; } set { lpVal = value; } }
        public RentaZo.Common.Segment segm { get { return segmVal; } set { segmVal = value; } }
        public int lookupSessionId { get { return lookupSessionIdVal; } set { lookupSessionIdVal = value; } }

        public LookupInfo(LanguagePair lp, Segment s, int lookupSessionId)
        {
            lpVal = lp;
            segmVal = s;
            this.lookupSessionId = lookupSessionId;
        }
    }
}
