/*
 * A corpus penalty whose subject is a name string, normally one of the two constants here,
 * alongside the penalty amount held by the base class.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class DifferentSubLanguagePenalty : CorpusPenaltyBase
	{
		/// <summary>
		/// CorpusSettings.CreateNewWithDefaults uses these same two names as string literals, both
		/// with an amount of 0.
		/// </summary>
		public const string DifferentInSourcePenaltyName = "DifferentInSource";

		public const string DifferentInTargetPenaltyName = "DifferentInTarget";

		string penaltyName;

		public override object Subject
		{
			get { return penaltyName; }
			// Accepts only an object whose exact type is string; anything else throws.
			set
			{
				if (value.GetType() != typeof(string))
					throw new Exception("Invalid type");
				this.penaltyName = value as string;
			}
		}

		public DifferentSubLanguagePenalty(string penaltyName, byte penalty)
			: base(penalty)
		{
			this.penaltyName = penaltyName;
		}

		public DifferentSubLanguagePenalty()
			: base()
		{
		}

		public override CorpusPenaltyBase Clone()
		{
			return new DifferentSubLanguagePenalty(penaltyName, penalty);
		}
	}
}
