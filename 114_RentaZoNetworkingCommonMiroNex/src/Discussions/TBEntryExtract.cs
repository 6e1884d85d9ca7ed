/*
 * Holds an array of TBTermExtract items, stored by reference as passed.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class TBEntryExtract
    {
        [DataMember]
        public TBTermExtract[] Terms { get; private set; }

        public TBEntryExtract(TBTermExtract[] terms)
        {
            Terms = terms;
        }
    }
}
