/*
 * Defines a concordance query that round-trips through a ByteBuffer, plus a strongly typed list of
 * TMEntry objects. CompactLoad must read fields in exactly the order CompactSave writes them: a
 * flag byte, the TM guid array, the text array, the settings, the counted filter pairs, then a
 * skip region.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Common
{
	using RentaZo.Common;
	using Bridarix.Utils.Serialization;
	using RentaZo.CoreStructures;

	/// <summary>
	/// An individual concordance request.
	/// </summary>
	public class ConcordanceRequest : ICompactSerializer
	{
		#region Members

		/// <summary>
		/// List of target Translation Memories.
		/// </summary>
		public Guid[] TMGuids;

		/// <summary>
		/// Text(s) to search for. This text is used
		/// depending on the SearchInTarget flag as:
		/// (true == SearchInTarget) ? TargetText : SourceText
		/// </summary>
		public string[] Texts;

		/// <summary>
		/// Search settings for the query.
		/// </summary>
		public ConcordanceSettings ConcordanceSettings;

		/// <summary>
		/// If SearchInTarget is TRUE, the
		/// match should contain any of the terms listed in Texts in the PlainFormattedTarget
		/// segment. If SearchInTarget is false, plain formatted source segment 
		/// is searched.
		/// </summary>
		public bool SearchInTarget;

		#endregion

		public Dictionary<Guid, TMSettingsFilter> TMFilters = new Dictionary<Guid, TMSettingsFilter>();

		public void CompactSave(ByteBuffer buf)
		{
			// Bit 0 carries SearchInTarget; for example, true saves f = 1, and load recovers it as
			// (1 & 1) > 0.
			byte f = 0;
			if( this.SearchInTarget )
				f |= 1;
			buf.WriteByte( f );

			ByteBuffer.CompactSaveArray<Guid>( buf, this.TMGuids, false, ByteBuffer.StoreLenInBytes.B1, 
				delegate ( Guid item, ByteBuffer b ) { b.WriteGUID( item ); } );
            ByteBuffer.CompactSaveArray<string>(buf, this.Texts, false, ByteBuffer.StoreLenInBytes.B1,
				delegate ( string item, ByteBuffer b ) { b.WriteString( item ); } );

			this.ConcordanceSettings.CompactSave( buf );

            // A two-byte count tells CompactLoad how many pairs follow, and each pair is the TM
            // guid followed by that filter's own bytes.
            buf.Write2ByteUint(this.TMFilters.Count);
            foreach (KeyValuePair<Guid, TMSettingsFilter> tmFilter in this.TMFilters)
            {
                buf.WriteGUID(tmFilter.Key);
                tmFilter.Value.CompactSave(buf);
            }

			// Writes an empty skip region after the fields; CompactLoad jumps to that region's
			// end, so any bytes it spans are passed over and reading resumes after it.
			buf.EndSkipBytesRegion( buf.StartSkipBytesRegion() );
		}

		public void CompactLoad(ByteBuffer buf)
		{
			byte f = buf.ReadByte();
			this.SearchInTarget = ( f & 1 ) > 0;
			
			this.TMGuids = ByteBuffer.CreateAndCompactLoadArray<Guid>( buf, false, ByteBuffer.StoreLenInBytes.B1, false,
				delegate ( ByteBuffer b ) { return b.ReadGUID(); } );
			this.Texts = ByteBuffer.CreateAndCompactLoadArray<string>( buf, false, ByteBuffer.StoreLenInBytes.B1, false,
				delegate ( ByteBuffer b ) { return b.ReadString(); } );

			this.ConcordanceSettings = new ConcordanceSettings(  );
			this.ConcordanceSettings.CompactLoad( buf );

            int filtersCount = buf.Read2ByteUint();
            for (int i = 0; i < filtersCount; i++)
            {
                Guid tmGuid = buf.ReadGUID();
                TMSettingsFilter filter = new TMSettingsFilter(); filter.CompactLoad(buf);
                // Indexer assignment means a repeated guid keeps the last filter read, and entries
                // already in TMFilters before the load stay rather than being cleared.
                this.TMFilters[tmGuid] = filter; 
            }

			buf.SkipToEndOfSkipRegion( buf.GetSkipRegionEndPosition() );
		}
	}

    [Serializable]
    public class TMEntryCollection : System.Collections.CollectionBase
    {
        public TMEntry this[int index] { get { return (TMEntry)base.List[index]; } set { base.List[index] = value; } }

        public int Add(TMEntry value) { return base.List.Add(value); }

        public int IndexOf(TMEntry value) { return base.List.IndexOf(value); }

        public void Insert(int index, TMEntry value) { base.List.Insert(index, value); }

        public void Remove(TMEntry value) { base.List.Remove(value); }

        public bool Contains(TMEntry value) { return base.List.Contains(value); }

        protected override void OnInsert(int index, Object value)
        {
            // GetType compares exact types, so an instance of a class derived from TMEntry is
            // rejected, and a null value fails at GetType with a NullReferenceException instead of
            // this ArgumentException.
            if (value.GetType() != typeof(TMEntry))  throw new ArgumentException("value must be of type TMEntry.", "value");
        }

        protected override void OnRemove(int index, Object value)
        {
            if (value.GetType() != typeof(TMEntry)) throw new ArgumentException("value must be of type TMEntry.", "value");
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (newValue.GetType() != typeof(TMEntry)) throw new ArgumentException("value must be of type TMEntry.", "newValue");
        }

        protected override void OnValidate(Object value)
        {
            // CollectionBase runs this check on adds, inserts, removals and item sets before the
            // list changes.
            if (value.GetType() != typeof(TMEntry)) throw new ArgumentException("value must be of type TMEntry.", "value");
        }
    }
}
