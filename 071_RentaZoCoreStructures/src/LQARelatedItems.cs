/*
 * Holds two compact-serializable records: a rule that pairs an error count with category and
 * severity indexes over a number of text units, and a comment with creator, creation time stamp
 * and text. Each type writes its fields to a ByteBuffer in a fixed order and reads them back in
 * the same order in its ByteBuffer constructor, so the writer and the reader must change together.
 */
using System;
using Bridarix.Utils.Serialization;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	[Serializable]
	public class CritDefinitionRule : ICompactSerializable
	{
		public int NumOfErrors;
		public int CategoryIdx;
		public int SeverityIdx;
		public int NumOfTextUnits;
		public TextUnitType TextUnitType;

		public CritDefinitionRule(int numOfErrors, int categoryIdx, int severityIdx, int numOfTextUnits, TextUnitType textUnitType)
		{
			NumOfErrors = numOfErrors;
			CategoryIdx = categoryIdx;
			SeverityIdx = severityIdx;
			NumOfTextUnits = numOfTextUnits;
			this.TextUnitType = textUnitType;
		}
		public CritDefinitionRule() { }

		#region ICompactSerializable

		public CritDefinitionRule(ByteBuffer buf)
		{
			NumOfErrors = buf.ReadCompactNumber();
			// Indexes are stored shifted up by one and shifted back here, so an index of -1 is
			// written as 0 and reads back as -1.
			CategoryIdx = buf.ReadCompactNumber() - 1;
			SeverityIdx = buf.ReadCompactNumber() - 1;
			NumOfTextUnits = buf.ReadCompactNumber();
			this.TextUnitType = (TextUnitType)buf.ReadCompactNumber();
		}

		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteCompactNumber(NumOfErrors);
			buf.WriteCompactNumber(CategoryIdx + 1);
			buf.WriteCompactNumber(SeverityIdx + 1);
			buf.WriteCompactNumber(NumOfTextUnits);
			buf.WriteCompactNumber((int)this.TextUnitType);
		}

		#endregion

		/// <summary>
		/// All five fields must match; a null argument gives false.
		/// </summary>
		public bool Equals(CritDefinitionRule other)
		{
			return other != null && NumOfErrors == other.NumOfErrors && CategoryIdx == other.CategoryIdx && SeverityIdx == other.SeverityIdx && NumOfTextUnits == other.NumOfTextUnits && TextUnitType == other.TextUnitType;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CritDefinitionRule);
		}

		/// <summary>
		/// Equal rules have equal fields, so they get equal hash codes, as Equals requires.
		/// </summary>
		public override int GetHashCode()
		{
			return ((NumOfTextUnits << 4 << 8) + (NumOfErrors << 8) + (CategoryIdx << 4) + SeverityIdx + NumOfTextUnits) / ((int)TextUnitType + 1);
		}
	}



	public class LQACommentItem : ICompactSerializable
	{
		public readonly string Creator;
		public readonly TimeStamp CreationTimeUTC;
		public readonly string CommentText;

		public LQACommentItem(string creator, TimeStamp creationTimeUTC, string text)
		{
			this.Creator = creator;
			this.CreationTimeUTC = creationTimeUTC;
			this.CommentText = text;
		}

		#region ICompactSerializable

		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteString(Creator);
			CreationTimeUTC.CompactSave(buf);
			buf.WriteString(CommentText);
		}

		/// <summary>
		/// Reads in the order CompactSave writes: creator string, time stamp, comment text.
		/// </summary>
		public LQACommentItem(ByteBuffer buf)
		{
			Creator = buf.ReadString();
			CreationTimeUTC = new TimeStamp(buf);
			CommentText = buf.ReadString();
		}

		#endregion
	}
}
