/*
 * A penalty whose subject is a corpus name, held as a string.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusPenalty : CorpusPenaltyBase
	{
		private string corpusName;

		public override object Subject
		{
			get
			{
				return corpusName;
			}
			set
			{
				// Only a value whose runtime type is exactly string is accepted; anything else
				// throws.
				if (value.GetType() != typeof(string))
				{
					throw new Exception("Invalid type");
				}
				corpusName = value as string;
			}
		}

		public CorpusPenalty()
		{
		}

		public CorpusPenalty(string corpusName, byte penalty)
			: base(penalty)
		{
			this.corpusName = corpusName;
		}

		public override CorpusPenaltyBase Clone()
		{
			return new CorpusPenalty(corpusName, penalty);
		}
	}
}
