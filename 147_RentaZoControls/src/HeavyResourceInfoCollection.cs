/*
 * Keeps HeavyResourceInfo items in ranking order, where list position defines rank. Items are
 * removed by Guid or moved one place, and after a move RecalculateRanks renumbers items from 1 in
 * list order and makes the first item primary when no item is.
 */
using System;
using System.ServiceModel;
using System.Collections;
using System.Collections.Generic;

using RentaZo.Networking.Common;

namespace RentaZo.Controls
{
    public class HeavyResourceInfoCollection : List<HeavyResourceInfo>
    {
        public HeavyResourceInfoCollection()
            : base()
        {
        }

        public HeavyResourceInfoCollection(IEnumerable<HeavyResourceInfo> src)
        {
            foreach (HeavyResourceInfo info in src)
            {
                this.Add(info);
            }
        }

        /// <summary>
        /// Removes only the first item with this Guid; the break leaves the foreach before the
        /// changed list is enumerated again, which would throw.
        /// </summary>
        public void Remove(Guid guid)
        {
            foreach (HeavyResourceInfo info in this)
            {
                if (guid == info.Guid)
                {
                    this.Remove(info);
                    break;
                }
            }
        }

		public void Remove(Guid guid, string language)
		{
		    foreach (HeavyResourceInfo info in this)
		    {
			    if (guid == info.Guid)
			    {
				    this.Remove(info);
				    break;
			    }
		    }
		}

		
        public void RecalculateRanks()
        {
            // An empty list stops here, since this[0] below would throw.
            if(this.Count == 0)
                return;

            int rank = 1;
            bool primaryFound = false;
            foreach (HeavyResourceInfo info in this)
            {
                info.Rank = rank++;
                primaryFound |= info.IsPrimary;
            }
            if(!primaryFound)
            {
                this[0].IsPrimary = true;
            }
        }

        /// <summary>
        /// true moves the item toward index 0 and false toward the end: in a list of four, the item
        /// at index 2 goes to 1 or 3, and an item already at that end stays put. An unknown guid
        /// moves nothing, but ranks are still renumbered.
        /// </summary>
        public void MoveUpOrDownRanking(Guid guid, bool direction)
        {
            for(int i = 0; i < this.Count; i++)
            {
                if(this[i].Guid == guid)
                {
                    HeavyResourceInfo info = this[i];
                    this.RemoveAt(i);
                    if(direction == true)
                    {
                        this.Insert(Math.Max(i - 1, 0), info);
                        break;
                    }
                    else
                    {
                        this.Insert(Math.Min(i + 1, this.Count), info);
                        break;
                    }
                }
            }
            this.RecalculateRanks();
        }
    }
}
