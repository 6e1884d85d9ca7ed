using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Server project listing result.
    /// Contains project information about a set of server projects.
    /// This structure used in searching for projects.
    /// </summary>
    [Serializable()]
    [KnownType(typeof(ServerProjectForListingInfo[]))]
    public class ProjectSearchResult : ICompactSerializable, ISerializable
    {
        #region Public fields and properties

        /// <summary>
        /// List of projects matching to the search condition has been specified
        /// </summary>
        public ServerProjectForListingInfo[] ServerProjectInfos;

        /// <summary>
        /// Search aborted by timeout.
        /// In this case ServerProjectInfos may contain only a subset of the expected result.
        /// </summary>
        public bool AbortTimeout;

        /// <summary>
        /// Flag 3 in the compact format; ProjectCountInWhichUserIsPM is written only when this is
        /// true.
        /// </summary>
        public bool IsAdminUser;

        public int ProjectCountInWhichUserIsPM;

        /// <summary>
        /// Written only when positive, so zero or a negative value reads back as zero.
        /// </summary>
        public int ElapsedTime;

        #endregion

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            // Replaces null with an empty array so the flags and the array writer never see null;
            // this changes the object itself.
            if (ServerProjectInfos == null) ServerProjectInfos = new ServerProjectForListingInfo[0];
            // The flag numbers make up the wire format: 1 AbortTimeout, 2 non-empty list, 3
            // IsAdminUser, 4 ElapsedTime present. Renumbering breaks readers that already exist.
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, true);
            if (AbortTimeout) csh.SetFlag(1);
            if (ServerProjectInfos.Length > 0) csh.SetFlag(2);
            if (IsAdminUser) csh.SetFlag(3);
            if (ElapsedTime > 0) csh.SetFlag(4);
            csh.SaveFlags();
            buf.CompactSaveArraySafeWithDummies(ServerProjectInfos, false);
            // Extra values go into a skippable region, so older readers that do not know them can
            // jump past it.
            csh.StartSkipBytesRegion();
            // The write order here must match the read order in the ByteBuffer constructor.
            if (IsAdminUser) buf.WriteCompactNumber(ProjectCountInWhichUserIsPM);
            if (ElapsedTime > 0) buf.WriteCompactNumber(ElapsedTime);
            csh.EndSkipBytesRegion();
        }

        public ProjectSearchResult(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            AbortTimeout = csh.IsFlagSet(1);
            IsAdminUser = csh.IsFlagSet(3);
            // The array is read right after the flags and before the skip region, mirroring
            // CompactSave.
            ServerProjectInfos = buf.CreateAndCompactLoadArray(false, delegate(ByteBuffer b) { return new ServerProjectForListingInfo(b); });
            if (csh.GetSkipBytes())
            {
                // If the region is present but flag 3 is clear, the PM count stays 0.
                if (csh.IsFlagSet(3))
                {
                    ProjectCountInWhichUserIsPM = buf.ReadCompactNumber();
                }
                if (csh.IsFlagSet(4))
                {
                    ElapsedTime = buf.ReadCompactNumber();
                }
                // Skips any trailing bytes written by newer senders after the fields this reader
                // knows.
                csh.SkipToEndOfSkipRegion();
            }
        }

        #endregion
        #region ISerializable Members
        // here we should serialize using ICompactSerializable to support old clients

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The whole object goes through the compact format inside one byte array, so older
            // clients reading "compactbytes" still work.
            info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }

        /// <summary>
        /// The key name "compactbytes" must match GetObjectData.
        /// </summary>
        public ProjectSearchResult(SerializationInfo info, StreamingContext context) : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        { }
        #endregion

        /// <summary>
        /// This constructor leaves ServerProjectInfos null until CompactSave replaces it.
        /// </summary>
        public ProjectSearchResult(bool isAdminUser)
        {
            IsAdminUser = isAdminUser;
        }
    }
}
