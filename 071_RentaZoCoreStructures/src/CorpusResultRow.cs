/*
 * Holds one aligned row from a corpus document: source and optional target segments, the document
 * name, GUID and row index, alignment state, hit source, modification date, user, keywords and an
 * optional description. Only the two Replace methods change it after construction. CompactSave
 * writes helper flags for the optional and boolean parts, then the segments and fields in a fixed
 * order; the ByteBuffer constructor reads the same order and sets absent parts to null.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    public class CorpusResultRow : ITMOrCorpusEntry, ICompactSerializable
	{
		private Segment sourceSegment;
		public Segment SourceSegment {
			get { return sourceSegment; }
		}

		private Segment targetSegment;
		public Segment TargetSegment {
			get { return targetSegment; }
		}

		private string documentName;
		public string DocumentName {
			get { return documentName; }
		}

		private Guid documentGuid;
		public Guid DocumentGuid {
			get { return documentGuid; }
		}

		private uint documentRowIndex;
		public uint DocumentRowIndex {
			get { return documentRowIndex; }
		}

		private bool alignmentFinished;
		public bool AlignmentFinished {
			get { return alignmentFinished; }
		}

		private CorpusHitSources hitSource;
		public CorpusHitSources HitSource {
			get { return hitSource; }
		}

		private DateTime lastModified;
		public DateTime LastModified {
			get { return lastModified; }
		}

        private string userName;
        public string UserName {
            get { return userName; }
        }

        /// <summary>
        /// Returns a new array on each call, so changes to it don't reach the row.
        /// </summary>
        public string[] Keywords => this.keywords.ToArray();

        private List<string> keywords;

	    private string description;
        public string Description => description;

	    /// <summary>
	    /// Assigns the field only; a clone made earlier keeps its own reference to the old segment.
	    /// </summary>
	    public void ReplaceTargetSegment(Segment adjustedTrgSegment)
	    {
	        targetSegment = adjustedTrgSegment;
	    }

	    public void ReplaceSourceSegment(Segment adjustedSrcSegment)
	    {
	        sourceSegment = adjustedSrcSegment;
	    }

	    public CorpusResultRow()
		{}
		
		public CorpusResultRow(Segment sourceSegment, Segment targetSegment,
		                Guid documentGuid, string documentName, uint documentRowIndex, bool alignmentFinished,
		                CorpusHitSources hitSource, DateTime lastModified, string userName,
                        List<string> keywords,
                        string description = null)
		{
				this.sourceSegment = sourceSegment;
				this.targetSegment = targetSegment;
				this.documentGuid = documentGuid;
				this.documentName = documentName;
				this.documentRowIndex = documentRowIndex;
				this.alignmentFinished = alignmentFinished;
				this.hitSource = hitSource;
				this.lastModified = lastModified;
				this.userName = userName;
                // The keyword list is copied, so later changes to the caller's list don't show
                // here; a null list makes the List constructor throw.
                this.keywords = new List<string>(keywords);
			    this.description = description;
		}
		
		public CorpusResultRow Clone()
		{
				// Builds a new row with a new keyword list but the same Segment objects as this
				// row.
				return new CorpusResultRow(
				               this.sourceSegment, this.targetSegment,
				               this.documentGuid, this.documentName, this.documentRowIndex, this.alignmentFinished,
				               this.hitSource, this.lastModified, this.userName, new List<string>(this.keywords), this.description
				              );
		}

        public void CompactSave(ByteBuffer buff)
        {
            // Flag 1 marks a target present, 2 alignment finished, 3 a user name present, 4 a hit
            // source of AlignmentCross, and 5 a description present.
            CompactSerializationHelper csh = new CompactSerializationHelper(buff, false, false);
            if (this.targetSegment != null)
                csh.SetFlag(1);
            if (this.alignmentFinished)
                csh.SetFlag(2);
            if (this.userName != null)
                csh.SetFlag(3);
            if (hitSource == CorpusHitSources.AlignmentCross)
                csh.SetFlag(4);
            if (this.description != null)
                csh.SetFlag(5);
            csh.SaveFlags();

            // The source segment is written without a check, so it must not be null.
            this.sourceSegment.CompactSave(buff);
            if(this.targetSegment != null)
                this.targetSegment.CompactSave(buff);
            buff.WriteString(this.documentName);
            buff.WriteGUID(this.documentGuid);
            buff.WriteNByteUint(4, this.documentRowIndex);
            // AlignmentCross is stored as the MonoLing byte and marked only by flag 4, which the
            // reader uses to restore it.
            if (hitSource != CorpusHitSources.AlignmentCross)
                buff.WriteByte((byte)this.hitSource);
            else
                buff.WriteByte((byte)CorpusHitSources.MonoLing);
            buff.WriteDateTime(this.lastModified);
            if (this.userName != null)
                buff.WriteString(this.userName);

            // Keywords are always written, even when the list is empty, and always read, so a row
            // read back always has a keyword list.
            buff.CompactSaveArray(this.keywords, false);
            if (this.description != null)
                buff.WriteString(this.description);
        }

		
		public CorpusResultRow(ByteBuffer buff)
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buff);
		    this.sourceSegment = new Segment(buff);
		    if (csh.IsFlagSet(1))
		        this.targetSegment = new Segment(buff);
		    else
		        this.targetSegment = null;
		    this.alignmentFinished = csh.IsFlagSet(2);
			this.documentName = buff.ReadString();
			this.documentGuid = buff.ReadGUID();
			this.documentRowIndex = buff.ReadNByteUint(4);
			// The byte read here is replaced when flag 4 is set, so an AlignmentCross row comes
			// back as AlignmentCross rather than MonoLing.
			this.hitSource = (CorpusHitSources)buff.ReadByte();
            if(csh.IsFlagSet(4))
                this.hitSource = CorpusHitSources.AlignmentCross;
            this.lastModified = buff.ReadDateTime();
            this.userName = csh.IsFlagSet(3) ? buff.ReadString() : null;
            this.keywords = new List<string>(buff.CreateAndCompactLoadArrayString(false));

            this.description = csh.IsFlagSet(5) ? buff.ReadString() : null;

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
		}
	}
}
