using System.Runtime.Serialization;
using System.Xml.Serialization;
using Bridarix.Utils.Threading;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The server's own state of a registered termbase (written from 237's ServerTermbaseManager, which keeps it on the
	/// termbase's project info): the loaded termbase while it is in memory, and the machine-wide lock that keeps the termbase's
	/// files to this server while it is registered. Neither goes to a client.
	/// </summary>
	public partial class TBProjectInfo
	{
		[field: System.NonSerialized]
		[XmlIgnore, IgnoreDataMember]
		public ITermbase DataObject { get; set; }

		[field: System.NonSerialized]
		[XmlIgnore, IgnoreDataMember]
		public NamedSystemLock NamedSystemLock { get; set; }
	}
}
