/*
 * Bundles one UserProgress per unit of size, characters, words and segments, with three flags
 * telling which roles the user holds. The constructor's last three arguments map in order to
 * IsTranslator, IsReviewer1 and IsReviewer2, so swapping them at a call site swaps the roles and
 * still compiles.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class UserProgressInfo
    {
        [DataMember]
        public readonly UserProgress Characters;

        [DataMember]
        public readonly UserProgress Words;
        
        [DataMember]
        public readonly UserProgress Segments;

        [DataMember]
        public readonly bool IsTranslator;

        [DataMember]
        public readonly bool IsReviewer1;

        [DataMember]
        public readonly bool IsReviewer2;

        public UserProgressInfo(UserProgress characters, UserProgress words, UserProgress segments, bool isTr, bool isR1, bool isR2)
        {
            this.Characters = characters;
            this.Words = words;
            this.Segments = segments;
            this.IsTranslator = isTr;
            this.IsReviewer1 = isR1;
            this.IsReviewer2 = isR2;
        }
    }
}
