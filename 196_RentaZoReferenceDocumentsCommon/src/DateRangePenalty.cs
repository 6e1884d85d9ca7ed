/*
 * A corpus penalty whose subject is a DateRange; the penalty amount is held by the base class.
 */
using System;
using RentaZo.CoreStructures;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class DateRangePenalty : CorpusPenaltyBase
	{
		private DateRange dateRange;
		public override object Subject
		{
			get { return dateRange; }
			// Accepts only an object whose exact type is DateRange; anything else, including a
			// subclass, throws.
			set
			{
				if (value.GetType() != typeof(DateRange))
					throw new Exception("Invalid type");
				this.dateRange = value as DateRange;
			}
		}

		public DateRangePenalty()
			: base()
		{
		}

		public DateRangePenalty(DateRange dateRange, byte penalty)
			: base(penalty)
		{
			this.dateRange = dateRange;
		}
		/// <summary>
		/// The clone refers to the same DateRange object as the original.
		/// </summary>
		public override CorpusPenaltyBase Clone()
		{
			return new DateRangePenalty(dateRange, penalty);
		}
	}
}
