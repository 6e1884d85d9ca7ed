using System;
using System.Xml.Serialization;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Controls
{
	/// <summary>
	/// A read-only client-side representation of information on a connected
	/// project at Language Terminal.
	/// </summary>
	public class ClientSPLTConnectedProjectInfo
	{
		/// <summary>
		/// Contructs a new SPLTConnectedProjectInfo instance.
		/// </summary>
		public ClientSPLTConnectedProjectInfo()
		{
			// Set explicitly so a freshly built instance reports an unknown origin rather than
			// whatever the enum's zero value is.
			this.origin = LTConnectedProjectOrigin.Unknown;
			this.projectId = System.Guid.Empty;
		}

		#region Property Accessors
		/// <summary>
		/// Collects XML elements this class has no member for, so data written by a newer schema
		/// survives a load and save round trip.
		/// </summary>
		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// Whether or not the last attempt at syncing this connected project with Language
		/// Terminal has succeeded.
		/// </summary>
		public bool LastSyncSucceeded { get { return lastSyncSucceeded; } set { lastSyncSucceeded = value; } }

		private bool lastSyncSucceeded;

		/// <summary>
		/// Time (in this computer's local time) of the last sync attempt for this
		/// connected project.
		/// </summary>
		public System.DateTime LastSyncTime { get { return lastSyncTime; } set { lastSyncTime = value; } }

		private System.DateTime lastSyncTime;

		/// <summary>
		/// Property accessed by the serializer.
		/// </summary>
		public LTConnectedProjectOrigin Origin { get { return origin; } set { origin = value; } }

		private LTConnectedProjectOrigin origin;

		/// <summary>
		/// Unique ID of this project. (rentaZo's own, locally unique ID.)
		/// </summary>
		public System.Guid ProjectId { get { return projectId; } set { projectId = value; } }

		private System.Guid projectId;

		/// <summary>
		/// Name of the project.
		/// </summary>
		public string ProjectName { get { return projectName; } set { projectName = value; } }

		private string projectName;

		/// <summary>
		/// Not public, so XmlSerializer ignores this field and it is never written or read with the
		/// rest of the record.
		/// </summary>
		private System.DateTime syncLTTime;

		/// <summary>
		/// Likewise private, so it is not serialized and always starts at zero after loading.
		/// </summary>
		private int syncRetryCount;
		#endregion
	}
}
