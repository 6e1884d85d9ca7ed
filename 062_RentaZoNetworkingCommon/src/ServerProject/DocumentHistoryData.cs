/*
 * Holds a document's history items as a list, together with an optional map from user GUIDs to
 * names, the filter that selected the items and a maximum item count. It writes and reads all of
 * this in the compact binary format. CompactSave and the ByteBuffer constructor must stay in step:
 * first the flags, then the name map when flag 1 is set, then the item count and the items, and
 * last a skip region holding the filter and the maximum count. Callers read names through
 * GetNameByGuid and everything else through read-only properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    public class DocumentHistoryData : 
        List<DocumentHistoryItemInfo>, ICompactSerializable
    {
        /// <summary>
        /// Leaves the name map null, so GetNameByGuid returns null for every GUID, and leaves the
        /// maximum count at 0.
        /// </summary>
        public DocumentHistoryData()
        {
            filter = new DocumentHistoryItemFilter();
        }

        /// <summary>
        /// Copies pNameCache into a new dictionary, so later changes to the caller's map don't
        /// reach this object. A null map leaves the map null, and a null item sequence leaves the
        /// list empty. The filter is stored as given, and CompactSave calls filter.CompactSave on
        /// it, so a null filter makes saving throw.
        /// </summary>
        public DocumentHistoryData(
            IEnumerable<DocumentHistoryItemInfo> historyItems,
            IDictionary<Guid, string> pNameCache,
            DocumentHistoryItemFilter filter,
            long maxHistoryItemCount
            )
        {
            if (pNameCache != null)
            {
                nameCache = new Dictionary<Guid, string>(pNameCache);
            }
            if (historyItems != null)
            {
                foreach (var item in historyItems)
                {
                    Add(item);
                }
            }
            
            this.filter = filter;
            this.maxHistoryItemCount = maxHistoryItemCount;
        }

        private readonly Dictionary<Guid, string> nameCache;
        /// <summary>
        /// Returns null both when no name map was supplied and when the GUID is missing from the
        /// map, so callers can't tell the two cases apart.
        /// </summary>
        public string GetNameByGuid(Guid userGuid)
        {
            if (nameCache == null || !nameCache.ContainsKey(userGuid))
            {
                return null;
            }

            return nameCache[userGuid];
        }

        private readonly DocumentHistoryItemFilter filter;
        public DocumentHistoryItemFilter Filter
        {
            get
            {
                return filter;
            }
        }

        /// <summary>
        /// Saved after the filter in the skip region; a payload without it reads back as 0.
        /// </summary>
        [OptionalField]
        private readonly long maxHistoryItemCount;
        public long MaxHistoryItemCount
        {
            get { return maxHistoryItemCount; }
        }
       
        #region ICompactSerializable Members

        #region Serialization

        public void CompactSave(ByteBuffer buf)
        {
            // Flag 1 marks a present name cache. The skip region holds the filter and the maximum
            // item count, so readers without a skip region fall back to an empty filter.
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, /*createSkipBytesFlag*/true, /*initializeCorruptedObjectDetector*/false);
            if (nameCache != null)
            {
                sh.SetFlag(1);
            }
            sh.SaveFlags();

            if (nameCache != null)
            {
                buf.WriteCompactNumber(nameCache.Count);
                foreach (var user in nameCache)
                {
                    buf.WriteGUID(user.Key);
                    buf.WriteString(user.Value);
                }
            }

            buf.WriteCompactNumber(Count);
            foreach (DocumentHistoryItemInfo element in this)
            {
                element.CompactSave(buf);
            }

            sh.StartSkipBytesRegion();
            filter.CompactSave(buf);
            buf.WriteLong(maxHistoryItemCount);
            sh.EndSkipBytesRegion();
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// Reads in the same order as CompactSave. countIsKnownCallback runs once with the item
        /// count before any item is read, and itemLoadedCallback runs after each item. A payload
        /// with 3 items therefore gives one call with 3, followed by three item calls.
        /// </summary>
        public DocumentHistoryData(ByteBuffer buf, Action<int> countIsKnownCallback = null, Action itemLoadedCallback = null)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            bool nameCacheFlag = sh.IsFlagSet(1);
            if (nameCacheFlag)
            {
                int nameCount = buf.ReadCompactNumber();
                nameCache = new Dictionary<Guid, string>(nameCount);
                for (int j = 0; j < nameCount; j++)
                {
                    Guid userGuid = buf.ReadGUID();
                    string userName = buf.ReadString();
                    // Add throws on a GUID that appears twice in the payload, so a map with
                    // repeated keys can't be loaded.
                    nameCache.Add(userGuid, userName);
                }
            }

            int count = buf.ReadCompactNumber();
            if (countIsKnownCallback!=null)
            {
                countIsKnownCallback.Invoke(count);
            }

            for (int i = 0; i < count; i++)
            {
                Add(new DocumentHistoryItemInfo(buf));
                if (itemLoadedCallback != null)
                {
                    itemLoadedCallback.Invoke();
                }
            }

            if (sh.GetSkipBytes())
            {
                filter = new DocumentHistoryItemFilter(buf);
                if (sh.HasMoreBeforeEndOfSkipBytes())
                {
                    maxHistoryItemCount = buf.ReadLong();
                }
                // Moves past any bytes in the skip region that this reader did not consume, so buf
                // is left at whatever follows.
                sh.SkipToEndOfSkipRegion();
            }
            else
            {
                // Without a skip region, an empty filter is created, so Filter is never null after
                // loading, and the maximum count stays 0.
                filter = new DocumentHistoryItemFilter();
            }
        }

        #endregion

        #endregion        
    }
}
