/*
 * Holds the options for merging or deleting duplicate TM entries: which fields must match, how the
 * master entry is chosen, and how dates and metadata are combined. The master priorities are
 * packed as four decimal digits in one int and exposed as a four-item list. The single-merge date
 * and metadata choices use their own values only while RememberSingleMergeSettings is on;
 * otherwise they fall back to the general ones. CompactSave and the ByteBuffer constructor must
 * keep exactly the same field order.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    // TM dedupl:
    public class TMMergeSettings : ICompactSerializable
    {
        public bool MatchingCaseSensitive;
        public bool MatchingIgnorePunct;
        public bool MatchingIgnoreTags;
        public int WhatEquals = TMDuplWhatShouldEqual.Source;
        public bool MatchingSameContext;
        public TMITagStrictness TagStrictness;
        public bool PreferEntriesWithNoRole;

        // 1234, =user,role,date,tag
        private int masterPriorities = TMDuplMasterPriorityValues.User * 1000 +
                                       TMDuplMasterPriorityValues.Role * 100 +
                                       TMDuplMasterPriorityValues.Date * 10 + TMDuplMasterPriorityValues.Tags;

        public List<string> PreferredUsers = new List<string>();
        public List<string> UnPreferredUsers = new List<string>();

        public int DeleteOrMerge = 2;

        // remember the settings used when merging a single segment.
        public bool RememberSingleMergeSettings;
        /// <summary>
        /// These general choices are what the single-merge properties return while
        /// RememberSingleMergeSettings is off.
        /// </summary>
        public int DateMasterOrCurrent = 1;
        public int MetaMasterOrConcatenate = 1;
        int singleMergeDateMasterOrCurrent = 1;
        int singleMergeMetaMasterOrConcatenate = 1;

        public TMMergeSettings() { } // need parameterless & public c'tor for compactserialization

        #region Single merge remember helpers
        /// <summary>
        /// The getter returns the remembered value only while RememberSingleMergeSettings is true.
        /// A set while the flag is false is ignored, so turning the flag on later exposes the older
        /// stored value, which starts at 1.
        /// </summary>
        public int SingleMergeDateMasterOrCurrent
        {
            get
            {
                if (RememberSingleMergeSettings)
                {
                    return this.singleMergeDateMasterOrCurrent;
                }
                else
                {
                    return this.DateMasterOrCurrent;
                }
            }

            set
            {
                if (RememberSingleMergeSettings)
                {
                    this.singleMergeDateMasterOrCurrent = value;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as SingleMergeDateMasterOrCurrent, applied to the metadata choice.
        /// </summary>
        public int SingleMergeMetaMasterOrConcatenate
        {
            get
            {
                if (RememberSingleMergeSettings)
                {
                    return this.singleMergeMetaMasterOrConcatenate;
                }
                else
                {
                    return this.MetaMasterOrConcatenate;
                }
            }
            set
            {
                if (RememberSingleMergeSettings)
                {
                    this.singleMergeMetaMasterOrConcatenate = value;
                }
            }
        }

        /// <summary>
        /// The getter unpacks the digits from the last position: 1234 % 10 = 4 goes to index 3,
        /// then 123 % 10 = 3 to index 2, and so on, giving [1,2,3,4].
        /// </summary>
        public List<int> MasterPriorities
        {
            get
            {
                var result = new int[4];
                var i = masterPriorities;
                for (var index = 3; index >= 0; --index)
                {
                    result[index] = i % 10;
                    i /= 10;
                }

                return result.ToList();
            }
            set
            {
                if (value.Count != 4)
                {
                    throw new System.ArgumentException("The priority list needs to have 4 items.");
                }

                // Building from the first item keeps the order, e.g. [1,2,3,4] stores 1234,
                // which the getter returns as [1,2,3,4]; getter and setter round-trip.
                this.masterPriorities = 0;
                
                // The list is processed from its first item to its last.
                for (int i = 0; i < value.Count; i++)
                {
                    // Each item must be between 1 and 4, but duplicates pass the check; for
                    // example [1,1,1,1] stores 1111.
                    if (value[i] < 1 || value[i] > 4)
                    {
                        throw new System.ArgumentException("The priority list contains wrong value.");
                    }
                    this.masterPriorities = this.masterPriorities * 10 + value[i];
                }
            }
        }

        /// <summary>
        /// Any value from 1234 to 4321 inclusive is stored as given.
        /// </summary>
        public void SetMasterPriorities(int priorities)
        {
            if (priorities < 1234 || priorities > 4321)
            {
                throw new System.ArgumentException("The priorities can only contain 1,2,3,4.");
            }

            this.masterPriorities = priorities;
        }
        #endregion

        #region CompactSerializable implementation
        /// <summary>
        /// Writes six flags, then WhatEquals, TagStrictness and the packed priorities, the two user
        /// lists, DeleteOrMerge and the four date and metadata choices.
        /// </summary>
        public virtual void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, true);

            if (MatchingCaseSensitive)
            {
                csh.SetFlag(1);
            }

            if (MatchingIgnorePunct)
            {
                csh.SetFlag(2);
            }

            if (MatchingIgnoreTags)
            {
                csh.SetFlag(3);
            }
            
            if (MatchingSameContext)
            {
                csh.SetFlag(4);
            }

            if (PreferEntriesWithNoRole)
            {
                csh.SetFlag(5);
            }

            if (RememberSingleMergeSettings)
            {
                csh.SetFlag(6);
            }

            csh.SaveFlags();

            buf.WriteCompactNumber(WhatEquals);
            buf.WriteCompactNumber((int) TagStrictness);
            // The priorities are written in packed form, such as 1234, not as a list.
            buf.WriteCompactNumber(masterPriorities);

            // Both lists are always written, even when empty or null, so these writes stay
            // aligned with CreateAndCompactLoadArrayString.
            buf.CompactSaveArray(PreferredUsers ?? new List<string>(), false);
            buf.CompactSaveArray(UnPreferredUsers ?? new List<string>(), false);

            buf.WriteCompactNumber(DeleteOrMerge);

            buf.WriteCompactNumber(DateMasterOrCurrent);
            buf.WriteCompactNumber(MetaMasterOrConcatenate);

            // The fields are written directly rather than through the properties, so values kept
            // while the remember flag is off still survive a save and load.
            buf.WriteCompactNumber(this.singleMergeDateMasterOrCurrent);
            buf.WriteCompactNumber(this.singleMergeMetaMasterOrConcatenate);

            // The flags announce a skip region, which the reader looks for after the last field.
            csh.StartSkipBytesRegion();
            csh.EndSkipBytesRegion();
        }

        /// <summary>
        /// Reads in CompactSave's order. A null user list that was saved comes back as an empty
        /// list, because an empty one was written in its place.
        /// </summary>
        public TMMergeSettings(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            MatchingCaseSensitive = csh.IsFlagSet(1);
            MatchingIgnorePunct = csh.IsFlagSet(2);
            MatchingIgnoreTags = csh.IsFlagSet(3);
            MatchingSameContext = csh.IsFlagSet(4);
            PreferEntriesWithNoRole = csh.IsFlagSet(5);
            RememberSingleMergeSettings = csh.IsFlagSet(6);
            WhatEquals = buf.ReadCompactNumber();
            TagStrictness = (TMITagStrictness)buf.ReadCompactNumber();
            masterPriorities = buf.ReadCompactNumber();

            PreferredUsers = new List<string>(buf.CreateAndCompactLoadArrayString(false));
            UnPreferredUsers = new List<string>(buf.CreateAndCompactLoadArrayString(false));

            DeleteOrMerge = buf.ReadCompactNumber();

            this.DateMasterOrCurrent = buf.ReadCompactNumber();
            this.MetaMasterOrConcatenate = buf.ReadCompactNumber();

            this.singleMergeDateMasterOrCurrent = buf.ReadCompactNumber();
            this.singleMergeMetaMasterOrConcatenate = buf.ReadCompactNumber();

            // Moves the buffer past the skip region that the writer opens and closes after its
            // last field.
            if (csh.GetSkipBytes())
            {
                csh.SkipToEndOfSkipRegion();
            }
        }
        #endregion
    }
}
