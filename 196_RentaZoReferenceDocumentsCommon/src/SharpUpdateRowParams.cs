/*
 * Carries one document row to update, with its context ID and the preceding and following source
 * and target segments, through the compact byte format. The row is always written first and is
 * required by the constructor; each of the five optional parts is written and read only when its
 * flag is set. Both sides use the same order: row, context ID, preceding source, preceding target,
 * following source, following target.
 */
using RentaZo.CoreStructures;
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
   public class SharpUpdateRowParams:ICompactSerializable
	{

		public readonly DocumentRow Row;
		public readonly string ContextID;
		public readonly Segment PrecedingSrc;
		public readonly Segment FollowingSrc;
		public readonly Segment PrecedingTrg;
		public readonly Segment FollowingTrg;

		/// <summary>
		/// This parameter order puts both preceding segments before both following ones, which
		/// differs from the order in IDocumentStorageService.SharpUpdateRow, so callers should
		/// check argument positions.
		/// </summary>
		public SharpUpdateRowParams(DocumentRow row, string contextID, Segment precedingSrc, Segment precedingTrg, Segment followingSrc, Segment followingTrg)
		{
			if (row == null)
				throw new ArgumentNullException("row");
			this.Row = row;
			this.ContextID = contextID;
			this.PrecedingSrc = precedingSrc;
			this.PrecedingTrg = precedingTrg;
			this.FollowingSrc = followingSrc;
			this.FollowingTrg = followingTrg;
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			if (this.ContextID != null)
				h.SetFlag(1);
			if (this.PrecedingSrc != null)
				h.SetFlag(2);
			if (this.PrecedingTrg != null)
				h.SetFlag(3);
			if (this.FollowingSrc != null)
				h.SetFlag(4);
			if (this.FollowingTrg != null)
				h.SetFlag(5);

			h.SaveFlags();
			
			this.Row.CompactSave(buf);

			if (this.ContextID != null)
				buf.WriteString(ContextID);

			if (this.PrecedingSrc != null)
				this.PrecedingSrc.CompactSave(buf);

			if (this.PrecedingTrg != null)
				this.PrecedingTrg.CompactSave(buf);

			if (this.FollowingSrc != null)
				this.FollowingSrc.CompactSave(buf);

			if (this.FollowingTrg != null)
				this.FollowingTrg.CompactSave(buf);
		}

		public SharpUpdateRowParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			this.Row = new DocumentRow(buf);

			if (h.IsFlagSet(1))
				this.ContextID = buf.ReadString();

			if (h.IsFlagSet(2))
				this.PrecedingSrc = new Segment(buf);

			if (h.IsFlagSet(3))
				this.PrecedingTrg = new Segment(buf);

			if (h.IsFlagSet(4))
				this.FollowingSrc = new Segment(buf);

			if (h.IsFlagSet(5))
				this.FollowingTrg = new Segment(buf);

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}

		#endregion

	}

}
