/*
 * Maps a QA error or warning id to a category index and a subcategory index. It supports compact
 * binary serialization and equality by value over those three integers. The order of writes in
 * CompactSave must match the order of reads in the ByteBuffer constructor.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	[Serializable]
	public class QALQAMappingItem : ICompactSerializable
	{
		#region Members

		private int qaErrorWarningID; // the error id
		private int categoryIdx;
		private int subCategoryIdx;

		#endregion Members

		#region Public properties

		public int QAErrorWarningID
		{
			get { return this.qaErrorWarningID; }
			set { this.qaErrorWarningID = value; }
		}

		public int CategoryIdx
		{
			get { return this.categoryIdx; }
			set { this.categoryIdx = value; }
		}

		public int SubcategoryIdx
		{
			get { return this.subCategoryIdx; }
			set { this.subCategoryIdx = value; }
		}

		#endregion

		#region Constructors
		//necessary for compact serialization
		public QALQAMappingItem()
		{            
		}

		public QALQAMappingItem(int qaErrorWarningId, int catIdx, int subCatIdx)
		{
			qaErrorWarningID = qaErrorWarningId;
			categoryIdx = catIdx;
			subCategoryIdx = subCatIdx;
		}
		
		//for deserialization
		public QALQAMappingItem(ByteBuffer buf)
		{
			qaErrorWarningID = buf.ReadCompactNumber();
			categoryIdx = buf.ReadCompactNumber();
			subCategoryIdx = buf.ReadCompactNumber() - 1;	//we store as +1, because read to -1 means eof in ByteBuffer
		}
		#endregion

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteCompactNumber(qaErrorWarningID);
			buf.WriteCompactNumber(categoryIdx);
			// Stores the value plus one so that a subcategory of -1 is written as 0, and the
			// constructor subtracts the one again. Example: -1 is written as 0 and read back as
			// -1.
			buf.WriteCompactNumber(subCategoryIdx + 1);
		}

		#endregion

		#region Equal

		/// <summary>
		/// A null argument gives false. Otherwise all three fields must be equal.
		/// </summary>
		public bool Equals(QALQAMappingItem other)
		{
			return other != null &&
					this.qaErrorWarningID == other.qaErrorWarningID && 
					this.categoryIdx == other.categoryIdx && 
					this.subCategoryIdx == other.subCategoryIdx;		
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as QALQAMappingItem);
		}

		public override int GetHashCode()
		{
			// Hashes the concatenated decimal strings. Different triples can share a hash, such as
			// (1,23,4) and (12,3,4), which both give "1234". Equals still tells them apart.
			return (this.qaErrorWarningID.ToString() + this.categoryIdx.ToString() + this.subCategoryIdx.ToString()).GetHashCode();
		}
		#endregion
	}
}
