using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// A class allowing us to save the time stamp of the last modification
    /// </summary>
    public class ExtendedCorpusInfo
    {
        /// <summary>
        /// The CorpusInfo
        /// </summary>
        public CorpusInfo corpusInfo;
        /// <summary>
        /// The timestamp of the last modification within the project
        /// </summary>
        [XmlIgnore]
        public TimeStamp timestamp;

		/// <summary>
		/// Wrapper that lets XmlSerializer write the timestamp as a uint under the "timestamp"
		/// element, because the TimeStamp field itself is excluded with XmlIgnore.
		/// </summary>
		public class DummyCorpusInfoTimeStamp
		{
			public uint time;
		}
		[XmlElement("timestamp")]
		public DummyCorpusInfoTimeStamp XmlSerializableTimeStampOfLastModification
		{
			// The getter builds a new wrapper on each read. The setter rebuilds the TimeStamp, so
			// a null element would throw here.
			get { return new DummyCorpusInfoTimeStamp() { time = timestamp.Time }; }
			set { timestamp = new TimeStamp(value.time); }
		}

		/// <summary>
		/// Default constructor, necessary for XML serialization
		/// </summary>
		public ExtendedCorpusInfo()
        {
        }

        /// <summary>
        /// A normal constructor
        /// </summary>
        /// <param name="newCI">The CorpusInfo</param>
        /// <param name="newTS">The timestamp</param>
        public ExtendedCorpusInfo(CorpusInfo newCI, TimeStamp newTS)
        {
            // Cloned so that later changes to the caller's CorpusInfo do not alter the stored
            // snapshot.
            corpusInfo = newCI.Clone();
            timestamp = newTS;
        }
    }
}
