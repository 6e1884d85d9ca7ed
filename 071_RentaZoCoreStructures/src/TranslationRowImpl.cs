/*
 * Holds one translation row as a source segment, a target segment, row meta and a decoration, all
 * fixed at construction. The row is written in the compact format: a flag header, then the four
 * parts in order, read back in the same order by the buffer constructor. Standard .NET
 * serialization reuses that format by storing the compact bytes as a single value, so both paths
 * carry the same bytes.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    [Serializable]
    public class TranslationRowImpl : TranslationRow, ICompactSerializable, ISerializable
    {
        private readonly Segment source;
        /// <summary>
        /// Source segment.
        /// </summary>
        public Segment Source { get { return source; } }

        private readonly Segment target;
        /// <summary>
        /// Target segment.
        /// </summary>
        public Segment Target { get { return target; } }

        private readonly RowMeta meta;
        /// <summary>
        /// Meta.
        /// </summary>
        public RowMeta Meta { get { return meta; } }

        private readonly RowDecorationImpl decoration;
        /// <summary>
        /// Decoration implementation.
        /// </summary>
        public RowDecorationImpl __Decoration { get { return decoration; } }
        /// <summary>
        /// Decoration.
        /// </summary>
        public RowDecoration Decoration { get { return decoration; } }

        /// <summary>
        /// The row's ID, taken from its meta.
        /// </summary>
        public Guid RowID { get { return this.Meta.RowID; } }

        /// <summary>
        /// True if the row has no first structural tag label, which marks a translatable attribute value row.
        /// </summary>
        public bool IsTranlatableAttributeRow { get { return this.Meta.FirstStructuralTagLabel == -1; } }

        /// <summary>
        /// All four parts must be non-null; each missing one raises ArgumentNullException naming
        /// that parameter, so rows built here never hold a null part.
        /// </summary>
        public TranslationRowImpl(Segment source, Segment target, RowMeta meta, RowDecorationImpl decoration)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (target == null) throw new ArgumentNullException("target");
            if (meta == null) throw new ArgumentNullException("meta");
            if (decoration == null) throw new ArgumentNullException("decoration");

            this.source = source;
            this.target = target;
            this.meta = meta;
            this.decoration = decoration;
        }

        #region ISerializable members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }
        
        /// <summary>
        /// Rebuilds the row by wrapping the stored compact bytes in a ByteBuffer and running the
        /// buffer constructor on them.
        /// </summary>
        public TranslationRowImpl(SerializationInfo info, StreamingContext context) : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) {}
        #endregion

        #region Compact Serialization members
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            //No flags needed right now
            helper.SaveFlags();


            // The write order of source, target, meta and decoration must match the read order in
            // the buffer constructor, or each part would be read from another part's bytes.
            this.Source.CompactSave(buf);
            this.Target.CompactSave(buf);
            this.Meta.CompactSave(buf);
            this.decoration.CompactSave(buf);
        }

        public TranslationRowImpl(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            //No flags needed right now


            this.source = new Segment(buf);
            this.target = new Segment(buf);
            // RowMeta's buffer constructor hands back the row ID it read, and the decoration is
            // built with that ID, so meta has to be read before decoration.
            string rowID;
            this.meta = new RowMeta(buf, out rowID);
            this.decoration = new RowDecorationImpl(buf, rowID);

            // When the helper reports a skip region, the buffer is moved to the end of that region
            // before the constructor returns.
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
