using System.Xml.Serialization;
using RentaZo.Termbase.Common;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// A TBProjectInfo with info about when it was modified.
	/// </summary>
	public class ExtendedTBInfo
	{
		/// <summary>
		/// Wraps the TimeStamp time so XmlSerializer can write it as an element.
		/// </summary>
		public class DummyTBTimeStamp { public uint time; } // For the sake of serialization which is oh so special with classes not marked serializable.
		public ExtendedTBInfo() { }
		public ExtendedTBInfo(TBProjectInfo newTermBaseInfo, TimeStamp newTimestampOfLastModification) { termBaseInfo = newTermBaseInfo; timestampOfLastModification = newTimestampOfLastModification; }
		public TBProjectInfo termBaseInfo;
		/// <summary>
		/// Excluded from XML; serialized through the wrapper property under
		/// "timestampOfLastModification".
		/// </summary>
		[XmlIgnore]
		public TimeStamp timestampOfLastModification;
		[XmlElement( "timestampOfLastModification" )]
		public DummyTBTimeStamp XmlSerializableTimeStampOfLastModification
		{
			// Returns a fresh wrapper each time, so edits to it are not kept.
			get { return new DummyTBTimeStamp() { time = timestampOfLastModification.Time }; }
			set { timestampOfLastModification = new TimeStamp( value.time ); }
		}
	}
}
