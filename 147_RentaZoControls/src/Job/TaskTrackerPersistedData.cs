/*
 * XML-serialized snapshot of tracked jobs; elements with no matching member are captured in
 * __forwardCompatibleElements.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.Job
{
	public class TaskTrackerPersistedData
	{
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;	
		
		public readonly List<PersistedJobInfo> Jobs = new List<PersistedJobInfo>();
	}
}
