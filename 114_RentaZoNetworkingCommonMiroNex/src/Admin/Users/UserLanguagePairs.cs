/*
 * Holds a user's language pairs as an array built from any sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public class UserLanguagePairs
    {
        [DataMember]
        public LanguagePair[] LanguagePairs { get; private set; }

        public UserLanguagePairs(IEnumerable<LanguagePair> languagePairs)
        {
            // ToArray enumerates the input once into a new array, so later changes to the source
            // do not show here; a null argument makes it throw ArgumentNullException.
            LanguagePairs = languagePairs.ToArray();
        }
    }
}
