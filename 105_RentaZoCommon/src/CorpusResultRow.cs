/*
 * Holds one corpus hit: a source segment and an optional target segment, document identity and
 * row, hit source, modification time, user name and keywords. CompactSave and CompactLoad write
 * and read the fields in one fixed order to and from a ByteBuffer, with a leading 2-byte flag word
 * that records whether a target exists. Clone gives a copy with its own segment and keyword
 * objects.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	[Serializable()]
	public class CorpusResultRow : ITMorCorpusEntry, ICompactSerializer
	{
		private Segment sourceSegment;
		public Segment SourceSegment
		{
			get { return this.sourceSegment; }
		}

		private Segment targetSegment;
		public Segment TargetSegment
		{
			get { return this.targetSegment; }
		}


		private string documentName;
		public string DocumentName
		{
			get { return this.documentName; }
		}

		private Guid documentGuid;
		public Guid DocumentGuid
		{
			get { return this.documentGuid; }
		}

		private uint documentRowIndex;
		public uint DocumentRowIndex
		{
			get { return this.documentRowIndex; }
		}

		private CorpusHitSources hitSource;
		public CorpusHitSources HitSource
		{
			get { return this.hitSource; }
		}

		private DateTime lastModified;
		public DateTime LastModified
		{
			get { return this.lastModified; }
		}

		private string userName;
		public string UserName
		{
			get { return this.userName; }
		}

		/// <summary>
		/// Keywords returns a new array on each call, so changing that array does not alter the
		/// row.
		/// </summary>
		private List<string> keywords;
		public string[] Keywords
		{
			get { return this.keywords.ToArray(); }
		}

		public void ReplaceTargetSegment(Segment adjustedTrgSegment)
		{
			targetSegment = adjustedTrgSegment;
		}

		/// <summary>
		/// Leaves every field unset; CompactLoad assigns all of them.
		/// </summary>
		public CorpusResultRow()
		{ }
		/// <summary>
		/// documentName is not a parameter and stays null here. The keyword list is copied.
		/// </summary>
		public CorpusResultRow(
			Segment sourceSegment, Segment targetSegment,
			Guid documentGuid, uint documentRowIndex,
			CorpusHitSources hitSource, DateTime lastModified,
			string userName, List<string> keywords)
		{
			this.sourceSegment = sourceSegment;
			this.targetSegment = targetSegment;
			this.documentGuid = documentGuid;
			this.documentRowIndex = documentRowIndex;
			this.hitSource = hitSource;
			this.lastModified = lastModified;
			this.userName = userName;
			this.keywords = new List<string>(keywords);
		}

		/// <summary>
		/// Segments are cloned and a null target stays null. documentName is copied afterwards
		/// because the constructor does not take it.
		/// </summary>
		public CorpusResultRow Clone()
		{
			CorpusResultRow clone = new CorpusResultRow(
				this.sourceSegment.Clone(), this.targetSegment == null ? null : this.targetSegment.Clone(),
				this.documentGuid, this.documentRowIndex,
				this.hitSource, this.lastModified, this.userName,
				new List<string>(this.keywords));
			clone.documentName = this.documentName;
			return clone;
		}

		/// <summary>
		/// Write order: flags (bit 0 = target present), source, target if present, document name,
		/// GUID, 4-byte row index, hit source as one byte, last modified, user name, keywords with
		/// a 2-byte count, then an empty skip region. CompactLoad must read in the same order.
		/// </summary>
		public void CompactSave(ByteBuffer buff)
		{
			ushort bits = 0;
			if (this.targetSegment != null) bits |= 1;
			buff.Write2ByteUint(bits);
			this.sourceSegment.CompactSave(buff);
			if (this.targetSegment != null) this.targetSegment.CompactSave(buff);
			buff.WriteString(this.documentName);
			buff.WriteGUID(this.documentGuid);
			buff.Write4ByteUint(this.documentRowIndex);
			buff.WriteByte((byte)this.hitSource);
			buff.WriteDateTime(this.lastModified);
			buff.WriteString(this.userName);
			ByteBuffer.CompactSaveArray<string>(buff, this.keywords, false,
				ByteBuffer.StoreLenInBytes.B2,
				delegate(string item, ByteBuffer b)
				{
					b.WriteString(item);
				}
			);
			// The region is written empty. CompactLoad ends by jumping to its end position.
			int skipRegionPosition = buff.StartSkipBytesRegion();
			buff.EndSkipBytesRegion(skipRegionPosition);
		}

		public void CompactLoad(ByteBuffer buff)
		{
			ushort bits = (ushort)buff.Read2ByteUint();
			this.sourceSegment = new Segment();
			this.sourceSegment.CompactLoad(buff);
			// Without bit 0 the target is set to null instead of being read.
			if ((bits & 1) > 0) // load segment
			{
				this.targetSegment = new Segment();
				this.targetSegment.CompactLoad(buff);
			}
			else
				this.targetSegment = null;
			this.documentName = buff.ReadString();
			this.documentGuid = buff.ReadGUID();
			this.documentRowIndex = buff.Read4ByteUint();
			this.hitSource = (CorpusHitSources)buff.ReadByte();
			this.lastModified = buff.ReadDateTime();
			this.userName = buff.ReadString();
			this.keywords = new List<string>(
				ByteBuffer.CreateAndCompactLoadArray<string>(buff, false,
					ByteBuffer.StoreLenInBytes.B2, false,
					delegate(ByteBuffer b)
					{
						return b.ReadString();
					}
			));
			int endPosition = buff.GetSkipRegionEndPosition();
			buff.SkipToEndOfSkipRegion(endPosition);
		}
	}
}
