using System.Xml.Serialization;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// A TMProjectInfo with info about when it was modified.
	/// </summary>
	public class ExtendedTMInfo
	{
		/// <summary>
		/// Wraps the TimeStamp time so XmlSerializer can write it as an element.
		/// </summary>
		public class DummyTMTimeStamp { public uint time; } // For the sake of serialization which is silly picky with classes not marked serializable.
		public ExtendedTMInfo() {}
		public ExtendedTMInfo(TMProjectInfo newTranslationMemoryInfo, TimeStamp newTimestampOfModification) { translationMemoryInfo = newTranslationMemoryInfo; timestampOfLastModification = newTimestampOfModification; }
		public TMProjectInfo translationMemoryInfo;
		/// <summary>
		/// Excluded from XML; serialized through the wrapper property under
		/// "timestampOfLastModification".
		/// </summary>
		[XmlIgnore]
		public TimeStamp timestampOfLastModification;
		[XmlElement( "timestampOfLastModification" )]
		public DummyTMTimeStamp XmlSerializableTimeStampOfLastModification
		{
			// Returns a fresh wrapper each time, so edits to it are not kept.
			get { return new DummyTMTimeStamp() { time = timestampOfLastModification.Time }; }
			set { timestampOfLastModification = new TimeStamp( value.time ); }
		}
	}
}
