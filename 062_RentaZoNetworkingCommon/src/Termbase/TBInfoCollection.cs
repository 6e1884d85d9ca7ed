/*
 * A change-tracking list of TBInfo entries with helpers that find entries by Guid or by the
 * primary flag.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Termbase
{
	[Serializable]
    public class TBInfoCollection : RentaZo.Common.Data.ChangeTrackinList<TBInfo>
    {
        /// <summary>
        /// Removes only the first entry with this Guid, then stops the loop at once, so enumeration
        /// never continues over the changed list; no match leaves the list unchanged.
        /// </summary>
        public void Remove(Guid guid)
        {
            foreach(TBInfo tbInfo in this)
            {
                if (tbInfo.Guid == guid)
                {
                    this.Remove(tbInfo);
                    break;
                }
            }
        }


        /// <summary>
        /// Each entry is cloned, so changing a flag in the copy leaves the original untouched.
        /// </summary>
        public TBInfoCollection Clone()
        {
            TBInfoCollection returnMe = new TBInfoCollection();
            foreach (TBInfo tbInfo in this)
            {
                returnMe.Add(tbInfo.Clone());
            }
            return returnMe;
        }

        /// <summary>
        /// Guids come back in list order; an empty list gives an empty array.
        /// </summary>
        public Guid[] GetGuids()
        {
            Guid[] result = new Guid[this.Count];

            for (int i=0; i<this.Count; i++)
            {
                result[i] = this[i].Guid;
            }

            return result;
        }

        /// <summary>
        /// The first flagged entry wins; returns null when no entry is flagged or the list is
        /// empty.
        /// </summary>
        public Guid? GetPrimaryGuid()
        {
            foreach (TBInfo tbInfo in this)
            {
                if (tbInfo.IsPrimary) return tbInfo.Guid;
            }
            return null;
        }
    }
}
