/*
 * Sends the parameters of a TM clone request through a ByteBuffer and reads them back. CompactSave
 * writes a flags header, then the TMCreateInfo, and then the TMMetaScheme only when one is
 * present. The ByteBuffer constructor reads the same header and fields in the same order, so the
 * two methods must change together.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
    #region Server WS parameter classes
    public class CloneTMParams : ICompactSerializable
    {
        /// <summary>
        /// Flag number in the helper's header that records whether a meta scheme follows the create
        /// info.
        /// </summary>
        private const int FLAG_HAS_TMMETASCHEME = 1;

        public TMCreateInfo TMInfo;
        public TMMetaScheme TMMetaScheme;
        public CloneTMParams() { }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);

            if (this.TMMetaScheme != null)
                sh.SetFlag(FLAG_HAS_TMMETASCHEME);
            sh.SaveFlags();

            this.TMInfo.CompactSave(buf);
            if (this.TMMetaScheme != null)
                this.TMMetaScheme.CompactSave(buf);
        }


        public CloneTMParams(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);


            this.TMInfo = new TMCreateInfo(buf);
            if (sh.IsFlagSet(FLAG_HAS_TMMETASCHEME))
                this.TMMetaScheme = new TMMetaScheme(buf);
            else
                this.TMMetaScheme = null;
            
            
            if (sh.GetSkipBytes())
                sh.SkipToEndOfSkipRegion();
        }
    }

    #endregion
}
