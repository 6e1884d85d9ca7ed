/*
 * A corpus penalty keyed by a document type name, with the amount held by the base class. The six
 * constants are the names that CorpusSettings.CreateNewWithDefaults registers.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class DocumentTypePenalty : CorpusPenaltyBase
	{
		/// <summary>
		/// The default amounts from CreateNewWithDefaults are 5 for AutoLinkAlignment, 10 for
		/// UnfinishedAlignment and 0 for the other four.
		/// </summary>
		public const string AutoLinkAlignmentPenaltyName = "AutoLinkAlignment";

		public const string ManualLinkAlignmentPenaltyName = "ManualLinkAlignment";

		public const string UnconfirmedBilingualPenaltyName = "UnconfirmedBilingual";

		public const string ConfirmedBilingualPenaltyName = "ConfirmedBilingual";

		public const string ProofreadBilingualPenaltyName = "ProofreadBilingual";

		public const string UnfinishedAlignmentPenaltyName = "UnfinishedAlignment";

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

		public DocumentTypePenalty(string penaltyName, byte penalty)
			: base(penalty)
		{
			this.penaltyName = penaltyName;
		}

		public DocumentTypePenalty()
			: base()
		{
		}

		/// <summary>
		/// Copies the name and the amount into a new penalty of the same type.
		/// </summary>
		public override CorpusPenaltyBase Clone()
		{
			return new DocumentTypePenalty(penaltyName, penalty);
		}
	}
}
