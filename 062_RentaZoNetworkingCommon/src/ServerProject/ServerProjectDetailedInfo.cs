/*
 * Declares a list type for detailed server project info and an equality comparer for translation
 * document info. The comparer treats two objects as equal when their DocumentGuid values match, so
 * hash-based collections can deduplicate documents by GUID. Two nulls compare equal, a null and a
 * non-null do not, and null hashes to zero.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A collection of <see cref="ServerProjectDetailedInfo"/> objects.
    /// </summary>
    public class ServerProjectDetailedInfoCollection : List<ServerProjectDetailedInfo>
    {
    }

    public class ServerProjectTranslationDocInfoComparer_ByGuid
        : IEqualityComparer<ServerProjectTranslationDocInfo2>
    {
        public bool Equals(ServerProjectTranslationDocInfo2 x, ServerProjectTranslationDocInfo2 y)
        {
            if (object.ReferenceEquals(x, y))
                return true;

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return false;

            return x.DocumentGuid.Equals(y.DocumentGuid);
        }

        public int GetHashCode(ServerProjectTranslationDocInfo2 obj)
        {
            if (object.ReferenceEquals(obj, null))
                return 0;

            return obj.DocumentGuid.GetHashCode();
        }
    }
}
