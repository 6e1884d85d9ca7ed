/*
 * Pairs a start and an end TimeStamp and makes them XML-serializable through wrapper properties
 * that carry the raw Time value, with equality based on calendar days.
 */
using System;
using RentaZo.CoreStructures;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class DateRange
	{
		public class XmlSerializableTimeStamp
		{
			public UInt32 time;
		}
		
		/// <summary>
		/// The TimeStamp fields are hidden from XmlSerializer; XmlSerializableStartDate and
		/// XmlSerializableEndDate carry them instead.
		/// </summary>
		[XmlIgnore]
		public TimeStamp StartDate;

		[XmlIgnore]
		public TimeStamp EndDate;

		public DateRange(TimeStamp startDate, TimeStamp endDate)
		{
			this.StartDate = startDate;
			this.EndDate = endDate;
		}

		/// <summary>
		/// Parameterless constructor, as XmlSerializer requires.
		/// </summary>
		public DateRange()
		{
			
		}

		/// <summary>
		/// Two ranges are equal when their start and end dates give the same local short date
		/// strings, so different times on the same local day compare equal. The result depends on
		/// the current culture and time zone. GetHashCode builds the same string, so it agrees with
		/// Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (StartDate.AsLocalDateTime().ToShortDateString() + "-" + EndDate.AsLocalDateTime().ToShortDateString()).Equals(
				(obj as DateRange).StartDate.AsLocalDateTime().ToShortDateString() + "-" + (obj as DateRange).EndDate.AsLocalDateTime().ToShortDateString());
		}

		public override int GetHashCode()
		{
			return (StartDate.AsLocalDateTime().ToShortDateString() + "-" + EndDate.AsLocalDateTime().ToShortDateString()).GetHashCode();
		}
		
		[XmlElement("StartDate")]
		public XmlSerializableTimeStamp XmlSerializableStartDate
		{
			// Null stays null in both directions, and on set the TimeStamp is rebuilt from the
			// Time value.
			get { return (StartDate == null) ? null : new XmlSerializableTimeStamp{time = StartDate.Time}; }
			set { StartDate = (value == null) ? null : new TimeStamp(value.time); }
		}

		[XmlElement("EndDate")]
		public XmlSerializableTimeStamp XmlSerializableEndDate
		{
			get { return (EndDate == null) ? null : new XmlSerializableTimeStamp {time = EndDate.Time}; }
			set { EndDate = (value == null) ? null : new TimeStamp(value.time); }
		}
	}
}
