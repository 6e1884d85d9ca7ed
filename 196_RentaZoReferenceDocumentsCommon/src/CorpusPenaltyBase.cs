/*
 * Base for all penalties: a subject defined by each subclass plus a percentage from 0 to 100. The
 * serializer attributes list the derived types so that lists of the base type can be written and
 * read.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	[XmlInclude(typeof(UserPenalty))]
	[XmlInclude(typeof(CorpusPenalty))]
	[XmlInclude(typeof(DocumentTypePenalty))]
	[XmlInclude(typeof(KeywordPenalty))]
	[XmlInclude(typeof(DateRangePenalty))]
	[XmlInclude(typeof(DateRange))]
	[XmlInclude(typeof(DifferentSubLanguagePenalty))]
	[KnownType(typeof(UserPenalty))]
	[KnownType(typeof(CorpusPenalty))]
	[KnownType(typeof(DocumentTypePenalty))]
	[KnownType(typeof(KeywordPenalty))]
	[KnownType(typeof(DateRangePenalty))]
	[KnownType(typeof(DateRange))]
	[KnownType(typeof(DifferentSubLanguagePenalty))]
	public abstract class CorpusPenaltyBase
	{
		protected byte penalty;

		public abstract object Subject
		{
			get;
			set;
		}

		public byte Penalty
		{
			get
			{
				return penalty;
			}
			set
			{
				CheckPercentRange(value, "Penalty");
				penalty = value;
			}
		}

		/// <summary>
		/// Turns the percentage into a factor: 20 gives 0.8, 0 gives 1.0 and 100 gives 0.0.
		/// </summary>
		public double PenaltyMultiplierAsFloat => 1.0 - (double)(int)Penalty / 100.0;

		public CorpusPenaltyBase(byte penalty)
		{
			Penalty = penalty;
		}

		public CorpusPenaltyBase()
		{
		}

		/// <summary>
		/// Values above 100 throw ArgumentOutOfRangeException; 0 to 100 pass.
		/// </summary>
		protected void CheckPercentRange(byte value, string fieldName)
		{
			if (value > 100)
			{
				throw new ArgumentOutOfRangeException(fieldName, "The " + fieldName + " should be equal or less than 100.");
			}
		}

		public abstract CorpusPenaltyBase Clone();
	}
}
