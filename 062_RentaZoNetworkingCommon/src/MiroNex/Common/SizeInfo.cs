/*
 * Immutable counts of some text in segments, words and characters, set once through the
 * constructor; nothing checks that they are non-negative or consistent with each other.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class SizeInfo
    {
        [DataMember]
        public readonly int Segments;

        [DataMember]
        public readonly int Words;

        [DataMember]
        public readonly int Characters;

        public SizeInfo(int segments, int words, int characters)
        {
            this.Segments = segments;
            this.Words = words;
            this.Characters = characters;
        }
    }
}
