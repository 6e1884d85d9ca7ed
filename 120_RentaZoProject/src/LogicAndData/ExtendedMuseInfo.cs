/*
 * Pairs a MuseInfo with a TimeStamp and supports two XML forms. For XmlSerializer, the TimeStamp
 * field is skipped and its uint time travels through a small wrapper property stored as a
 * "timestamp" element, which rebuilds the TimeStamp when read back. SaveAsXML instead builds its
 * own element tree from the MuseInfo fields, its training sources and the raw time value.
 */
using System.Xml.Linq;
using System.Xml.Serialization;
using RentaZo.Muse.Common;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// A MuseInfo with info about when it was modified.
	/// </summary>
	public class ExtendedMuseInfo
	{
		/// <summary>
		/// A public type with a public field, so XmlSerializer can write and read it in place of
		/// TimeStamp.
		/// </summary>
		public class DummyMuseInfoTimeStamp { public uint time; } // For the sake of serialization which is oh so special with classes not marked serializable.

		public ExtendedMuseInfo() {}
		public ExtendedMuseInfo(MuseInfo newMI, TimeStamp newTS) { OrigMuseInfo = newMI; timestamp = newTS; }
		public MuseInfo OrigMuseInfo;
		[XmlIgnore]
		public TimeStamp timestamp;
		[XmlElement("timestamp")]
		public DummyMuseInfoTimeStamp XmlSerializableTimeStampOfLastModification
		{
			// Builds a fresh wrapper on every read, so changing the returned time field does not
			// alter timestamp.
			get { return new DummyMuseInfoTimeStamp() { time = timestamp.Time }; }
			// Replaces timestamp with a new TimeStamp built from the wrapper's time.
			set { timestamp = new TimeStamp( value.time ); }
		}

		public XElement SaveAsXML()
		{
			XElement museInfo = new XElement("ExtendedMuseInfo");
			XElement trainingSources = new XElement("TrainingSources");
			foreach (var ts in OrigMuseInfo.TrainingSources)
			{
				// Any nonzero ResourceType is written as 1 and zero as 0, and a null Url is
				// written as an empty element.
				var trainingSource = new XElement("TrainingSource", 
					new XElement("ResourceId", ts.ResourceId),
					new XElement("ResourceName", ts.ResourceName),
					new XElement("ResourceType", ts.ResourceType != 0 ? 1 : 0),
					new XElement("URL", ts.Url == null ? string.Empty : ts.Url)
					);
				trainingSources.Add( trainingSource );
			}
			XElement miInfo = new XElement("MuseInfo",
				new XElement("AuthorInfo", OrigMuseInfo.AuthorInfo),
				new XElement("ClientID", OrigMuseInfo.ClientID),
				new XElement("DefaultDomain", OrigMuseInfo.DefaultDomain),
				new XElement("DefaultSubject", OrigMuseInfo.DefaultSubject),
				new XElement("Description", OrigMuseInfo.Description),
				new XElement("Directory", OrigMuseInfo.Directory),
				new XElement("Guid", OrigMuseInfo.Guid.ToString()),
				new XElement("IsIntact", OrigMuseInfo.IsIntact.ToString()),
				new XElement("IsLocal", OrigMuseInfo.IsLocal.ToString()),
				new XElement("IsReadOnly", OrigMuseInfo.IsReadOnly.ToString()),
				new XElement("IsTrained", OrigMuseInfo.IsTrained.ToString()),
				new XElement("SourceLangCode", OrigMuseInfo.LangCodePair.SourceLangCode),
				new XElement("TargetLangCode", OrigMuseInfo.LangCodePair.TargetLangCode),
				new XElement("Name", OrigMuseInfo.Name),
				new XElement("PrecisionValue", OrigMuseInfo.PrecisionValue.ToString()),
				new XElement("ProjectID", OrigMuseInfo.ProjectID),
				new XElement("SensitivityValue", OrigMuseInfo.SensitivityValue.ToString()),
				new XElement("ServerUrl", OrigMuseInfo.ServerUrl),
				trainingSources,
				new XElement("Version", OrigMuseInfo.Version.ToString())
				);
			// The returned root holds the MuseInfo element, with TrainingSources placed just
			// before Version, followed by a TimeStamp element.
			museInfo = new XElement( "ExtendedMuseInfo", miInfo );
			// Reads the time through the wrapper getter, so the text is timestamp.Time as a plain
			// unsigned number.
			museInfo.Add( new XElement( "TimeStamp", this.XmlSerializableTimeStampOfLastModification.time.ToString() ) );
			return museInfo;
		}
	}
}
