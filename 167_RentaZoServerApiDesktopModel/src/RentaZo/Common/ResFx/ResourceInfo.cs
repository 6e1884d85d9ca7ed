using System;
using System.Security.Permissions;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.ResFx;
using System.Xml.Serialization;
using RentaZo.Common.Security;

using RentaZo.DesktopApi.DataModel;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Container of all properties about a common resource. Meant to
	/// be a base class for more specialized containers. Search these
	/// classes to see examples.
	/// </summary>
	public class ResourceInfo : ICloneable
	{
		#region Public fields

		/// <summary>
		/// Each private field here is named in the protobuf registration by exact name, so a rename
		/// silently changes the wire layout.
		/// </summary>
		private Guid guid = Guid.Empty;
		/// <summary>
		/// Gets and sets the unique identifier of the resource.
		/// </summary>
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		private string name = null;
		/// <summary>
		/// Gets and sets the name of the resource.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private string description = null;
		/// <summary>
		/// Gets and sets the description of the resource.
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		private string directory = null;
		/// <summary>
		/// Gets and sets the directory where the resource is stored in on the server.
		/// Documents cannot be in a directory, because if the parent project gets
		/// renamed, the document directory tree also gets modified on the server.
		/// </summary>
		public string Directory
		{
			get { return directory; }
			set { directory = value; }
		}

		private string fileName = null;
		/// <summary>
		/// Gets and sets the physical file name of the resource.
		/// For automatic import of ref docs from Xliff, doc display name attribute goes here.
		/// </summary>
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		private bool isDefault = false;
		/// <summary>
		/// Gets and sets whether resource is default resource in its kind.
		/// </summary>
		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}

		private RemoteResourceInfo remoteInfo = null;
		/// <summary>
		/// Gets and sets remote resource properties if resource is remote.
		/// </summary>
		public RemoteResourceInfo RemoteInfo
		{
			get { return remoteInfo; }
			set { remoteInfo = value; }
		}

		private bool isReadonly = false;
		/// <summary>
		/// Gets and sets whether resource content is readonly.
		/// </summary>
		public bool IsReadonly
		{
			get { return isReadonly; }
			set { isReadonly = value; }
		}

		private bool isPublished = false;
		/// <summary>
		/// Gets and sets whether resource is published thus distributed to all users.
		/// </summary>
		public bool IsPublished
		{
			get { return isPublished; }
			set { isPublished = value; }
		}

		/// <summary>
		/// Starts as tick 0 in UTC; GetDescriptionString prints "null" for this value because it
		/// equals default(DateTime).
		/// </summary>
		private DateTime timeStamp = new DateTime(0, DateTimeKind.Utc);
		/// <summary>
		/// Gets and sets the timestamp of the resource when information of the resource was last retrieved from the server or a remote repository.
		/// </summary>
		public DateTime TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}

		private Guid restrictedProjectId = Guid.Empty;
		/// <summary>
		/// Gets and sets the identifier of the project the resource is limited to.
		/// </summary>
		public Guid RestrictedProjectId
		{
			get { return restrictedProjectId; }
			set { restrictedProjectId = value; }
		}

		private Guid masterResourceGuid = Guid.Empty;
		/// <summary>
		/// Gets and sets the unique identifier of the master copy of the resource.
		/// </summary>
        public Guid MasterResourceGuid
        {
            get { return masterResourceGuid; }
            set { masterResourceGuid = value; }
        }

        /// <summary>
        /// Created per instance so OperationState is never null unless it is set to null, which
        /// GetDescriptionString relies on.
        /// </summary>
        private LightResourceOperationState operationState = new LightResourceOperationState();
		/// <summary>
		/// Gets the operation state of the resource. The operation state indicates
		/// whether the resource was being created, modified, deleted or only exists on the client.
		/// </summary>
		public LightResourceOperationState OperationState
		{
			get { return operationState; }
			set { operationState = value; }
		}

        /// <summary>
        /// Created per instance so LastOperationResult is non-null by default; its Data is not set
        /// here and can still be null.
        /// </summary>
        private DataWithTimestamp<ResultInfo> lastOperationResult = new DataWithTimestamp<ResultInfo>();
		/// <summary>
		/// Gets the last create, modify or delete operation result.
		/// </summary>
		public DataWithTimestamp<ResultInfo> LastOperationResult
		{
			get { return lastOperationResult; }
			set { lastOperationResult = value; }
		}

		#endregion

		#region Clone

		/// <summary>
		/// Gets a shallow copy of this object.
		/// </summary>
		/// <returns>Shallow copy.</returns>
		public virtual object Clone()
		{
			// Shallow: the clone shares remoteInfo, operationState and lastOperationResult with
			// the original.
			return MemberwiseClone();
		}

		/// <summary>
		/// Populate given instance with member data from this instance.
		/// This is useful for populating inherited members, because traversing a deep
		/// type heritage tree is not simple but cloning the references of a type level
		/// is much simpler, safer and short.
		/// </summary>
        /// <param name="dest">Destination.</param>
		public void CloneTo(ResourceInfo dest)
		{
			dest.guid = guid;
			dest.name = name;
			dest.description = description;
			dest.directory = directory;
			dest.fileName = fileName;
			dest.isDefault = isDefault;
			dest.remoteInfo = remoteInfo;
			dest.isReadonly = isReadonly;
			dest.isPublished = isPublished;
			dest.timeStamp = timeStamp;
			dest.restrictedProjectId = restrictedProjectId;
            dest.masterResourceGuid = masterResourceGuid;
			dest.operationState = operationState;
			dest.lastOperationResult = lastOperationResult;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets a string description of this resource info object.
		/// Useful for debugging purposes.
		/// </summary>
		/// <returns>A description string output.</returns>
		public virtual string GetDescriptionString()
		{
			string str = this.GetType().FullName;
            str += " { guid = " + this.Guid.ToString();
            str += ", name = '" + this.Name + "'";
            str += ", description = '" + this.Description + "'";
            str += ", directory = '" + this.Directory + "'";
            str += ", fileName = '" + this.FileName + "'";
            str += ", isDefault = " + this.IsDefault.ToString();
			if (this.RemoteInfo != null)
				str += ", remoteInfo.url = '" + this.RemoteInfo.Url + "'";
			else
				str += ", remoteInfo = null";
			str += ", isReadonly = " + this.IsReadonly.ToString();
			str += ", isPublished = " + this.IsPublished.ToString();
            // The format string escapes every separator, so the output does not depend on the
            // culture.
            str += ", timeStamp = " + (this.TimeStamp == default(DateTime) ? "null" : this.TimeStamp.ToString(@"yyyy\-MM\-dd HH\:mm\:ss\.FFFFFFFzzz"));
            str += ", restrictedProjectId = " + ((this.RestrictedProjectId == Guid.Empty) ? "null" : this.RestrictedProjectId.ToString());
            str += ", masterResourceGuid = " + ((this.MasterResourceGuid == Guid.Empty) ? "null" : this.MasterResourceGuid.ToString());
			// Throws a NullReferenceException if OperationState has been set to null.
			str += ", operationState = " + this.OperationState.State.ToString();
			// Needs LastOperationResult and its Data to be non-null; the default Data is not set
			// here, so this line can throw.
			str += ", lastOperationResult.data.Main = '" + this.LastOperationResult.Data.MainMessage + "'";
			str += ", lastOperationResult.data.Detail = '" + this.LastOperationResult.Data.DetailedMessage + "'";
			str += ", lastOperationResult.timestamp = " + this.LastOperationResult.Timestamp.ToString(@"yyyy\-MM\-dd HH\:mm\:ss\.FFFFFFFzzz");
			str += @" }";

			return str;
		}

		#endregion

	}
}
