using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// TMQueryInfo, deserialized on the server side.
    /// </summary>
    /// <remarks>
    /// CLR queries abide by the LookupOptions set by the client that created the query. TMs maintain
    /// their own LookupOptions objects, so CLR queries need to be customized for individual TMs.
    /// This wrapper remembers a connection's index in the client's GetTranslations() project info array.
    /// </remarks>
    [Serializable]
    public struct LookupServerInfo : ICompactSerializable
    {
        /// <summary>
        /// Unique ID of query, used in logs.
        /// </summary>
        public Guid Guid;
        /// <summary>
        /// Detailed parameters of the query.
        /// </summary>
        public TMQueryInfo QueryInfo;
        /// <summary>
        /// Lets the client match the server's answer to the right entry in its project info array.
        /// </summary>
        public int IndexInProjectInfoCollectionOnClient;
        /// <summary>
        /// The translation strategy of the resource that performs the lookup.
        /// Role mask in lower 16 bits and penalties in the upper 48 for 
        /// correct backward compatibility.
        /// </summary>
        [OptionalField]
        public ulong RoleMaskNPenalties;
        #region Binary serialization
        /// <summary>
        /// Flag 1 marks that a Guid follows, so an empty Guid costs no bytes; flag 2 is always set
        /// to mark RoleMaskNPenalties.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);

            if (Guid != Guid.Empty)
                helper.SetFlag(1);

            helper.SetFlag(2);

            helper.SaveFlags();

            if (Guid != Guid.Empty)
                buf.WriteGUID(Guid);

            // Field order must match the ByteBuffer constructor exactly.
            QueryInfo.CompactSave(buf);
            buf.WriteCompactNumber(IndexInProjectInfoCollectionOnClient);

            // RoleMaskNPenalties sits in a skippable region so readers that don't know it can skip
            // over it.
            helper.StartSkipBytesRegion();
            buf.Write8ByteUint(RoleMaskNPenalties);
            helper.EndSkipBytesRegion();
        }

        /// <summary>
        /// Reads fields in the same order CompactSave writes them.
        /// </summary>
        public LookupServerInfo(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            if (helper.IsFlagSet(1))
                Guid = buf.ReadGUID();
            else
                Guid = Guid.Empty;

            QueryInfo = new TMQueryInfo(buf);
            IndexInProjectInfoCollectionOnClient = buf.ReadCompactNumber();

            // Used when the stream has no skip region or flag 2 is clear, so data without this
            // field still gets a value.
            RoleMaskNPenalties = 0x7f00000000000000; // Default combination that should theoretically be the same as the default of the Properties project.
            
            if (helper.GetSkipBytes())
            {
                if (helper.IsFlagSet(2))
                    RoleMaskNPenalties = buf.Read8ByteUint();

                // Moves past any trailing bytes that newer writers may have added.
                helper.SkipToEndOfSkipRegion();
            }
        }
        #endregion
    }
}
