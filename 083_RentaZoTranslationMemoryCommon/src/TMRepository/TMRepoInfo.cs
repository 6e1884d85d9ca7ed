using System;
using System.Xml.Serialization;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.TranslationMemory.Common.TMRepository;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common.TMRepository
{
    /// <summary>
    /// Foundation class to store TM Repo information about the TM).
    /// </summary>
    [Serializable]
    public class TMRepoInfo : ICompactSerializable
    {
        /// <summary>
        /// Reserved for tm import or opening old versions. Do not use.
        /// </summary>
        [XmlIgnore]
        public bool QueryInProgress = false;
        /// <summary>
        /// Signals whether the last TM query had error.
        /// </summary>
        public bool QueryError = false;
        /// <summary>
        /// The query id.
        /// </summary>
        public int QueryId = -1;
        /// <summary>
        /// Timestamp of the TM creation date.
        /// </summary>
        public DateTime Created = DateTime.MinValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="TMRepoInfo"/> class.
        /// </summary>
        public TMRepoInfo()
        {
        }

        #region ICompactSerializable members

        /// <summary>
        /// Saves this object in compact binary form to the specified buffer.
        /// </summary>
        /// <param name="buf">The buffer to save this object to.</param>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper =
                new CompactSerializationHelper(buf, false);
            // Only an empty flags set is written, so a reload restores none of the fields and they
            // keep their initializers.
            helper.SaveFlags();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TMRepoInfo"/> class from data stored in a buffer.
        /// </summary>
        /// <param name="buf">The buffer to load this object from.</param>
        public TMRepoInfo(ByteBuffer buf)
        {
            CompactSerializationHelper helper =
                new CompactSerializationHelper(buf);
            // legacy data is read past but not used anymore
            if (helper.IsFlagSet(1))
            {
                buf.ReadCompactNumber();
            }
            if (helper.IsFlagSet(4))
            {
                buf.ReadDateTime();
            }
            if (helper.GetSkipBytes())
                helper.SkipToEndOfSkipRegion();
        }

        #endregion ICompactSerializable members
    }
}
