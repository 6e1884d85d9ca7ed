/*
 * A corpus penalty whose subject is a keyword string, with a ContainedKeyword flag and the amount
 * held by the base class.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class KeywordPenalty : CorpusPenaltyBase
	{
		string keyword;

		bool containedKeyword;

		public override object Subject
		{
			get { return keyword; }
			// Accepts only an object whose exact type is string; anything else throws.
			set
			{
				if (value.GetType() != typeof(string))
					throw new Exception("Invalid type");
				this.keyword = value as string;
			}
		}

		public bool ContainedKeyword
		{
			get { return containedKeyword; }
			set { containedKeyword = value; }
		}

		public KeywordPenalty(string keyword, bool containedKeyword, byte penalty)
			: base(penalty)
		{
			this.keyword = keyword;
			this.containedKeyword = containedKeyword;
		}

		public KeywordPenalty()
			: base()
		{
		}

		/// <summary>
		/// The clone copies the keyword, the flag and the amount.
		/// </summary>
		public override CorpusPenaltyBase Clone()
		{
			return new KeywordPenalty(keyword, containedKeyword, penalty);
		}
	}
}
