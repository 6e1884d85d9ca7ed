using System;
using System.Collections;
using System.Text;
using RentaZo.Common.Resources;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.Common.ResFx
{
	[Serializable]
	public abstract class GlobalInfo : RentaZo.Common.IIdentifiableSupportName, RentaZo.Common.IDirectoryBased
	{
		/// <summary>
		/// NoLongerRegisteredOnServer marks an info the server no longer lists.
		/// </summary>
		public enum StatusEnum
		{
			Normal,
			NoLongerRegisteredOnServer,
		}

		public StatusEnum Status;
		public bool ReadOnly;

		/// <summary>
		/// Compared by MatchesCurrentVersion in derived classes; ToString prints it first.
		/// </summary>
		public int Version = 1;

		string name = "";
		Guid guid = new Guid("00000000-0000-0000-0000-000000000000");

		// The Guid of the resource that has been renamed the last. 
		// It is essential to avoid renaming it again on e.g. another client of the server.
		// The value should be empty if the resource has never been renamed after creation.
		public Guid OriginalGuid = new Guid("00000000-0000-0000-0000-000000000000");

		public string AuthorInfo = "";

		public string Description = "";

		public string ClientID = "";
		public string ProjectID = "";
        /// <summary>
        /// This property is used to allow domain selection on import
        /// 
        /// This property is inactive and only used by grandfathered TMs
        /// </summary>
		public string DefaultDomain = "";
        /// <summary>
        /// This property is used to allow subject selection on import
        /// 
        /// This property is inactive and only used by grandfathered TMs
        /// </summary>
		public string DefaultSubject = "";

		public string Directory = "";

		public string Url = "";
		public bool AvailableOffline = true;

		// This should be used in case a default UI element is added in a new version of rentaZo
		[OptionalField]
		public bool IsIntact = true;

		/// <summary>
		/// Guid.Empty means the resource is not restricted to a project (see
		/// IsRestrictedToProject).
		/// </summary>
		public Guid RestrictedProjectId = Guid.Empty;
		public Guid MasterResourceGuid = Guid.Empty;

		/// <summary>
		/// Also optional for serialization; a missing value stays null.
		/// </summary>
		[OptionalField]
		public string MasterServerUrl = null;

		/// <summary>
		/// Left out of XML serialization, so derived classes must set the type themselves when they
		/// are loaded.
		/// </summary>
		[XmlIgnore]
		public abstract ResourceType Type { get; set; }
		public bool IsLocal()
		{
			// SQLBased and Offline resources are both local; Remote is the only remote type
			// checked, and other types count as neither.
			return Type == ResourceType.Local || Type == ResourceType.Offline;
		}

		public bool IsRemote()
		{
			return Type == ResourceType.Remote;
		}

		public bool IsRestrictedToProject()
		{
			return RestrictedProjectId != Guid.Empty;
		}

		/// <summary>
		/// Returns, whether this info matches the current version.
		/// If not, it's probably a newer version that cannot be dealt with properly ...
		/// </summary>
		public abstract bool MatchesCurrentVersion();

		public string Name { get { return this.name; } set { this.name = value; } }
		public Guid Guid { get { return this.guid; } set { this.guid = value; } }
		string IDirectoryBased.Directory { get { return this.Directory; } }

		/// <summary>
		/// Each caption is fetched from the resource manager once, on first use, and then cached
		/// for the life of the process.
		/// </summary>
		static string capVersion_; protected static string capVersion { get { if (capVersion_ == null) capVersion_ = RentaZoResourceManager.Instance.GetString("Common.Version"); return capVersion_; } }
		static string capName_; protected static string capName { get { if (capName_ == null) capName_ = RentaZoResourceManager.Instance.GetString("Common.Name"); return capName_; } }
		static string capLanguages_; protected static string capLanguages { get { if (capLanguages_ == null) capLanguages_ = RentaZoResourceManager.Instance.GetString("Common.Languages"); return capLanguages_; } }
		static string capAuthorInfo_; protected static string capAuthorInfo { get { if (capAuthorInfo_ == null) capAuthorInfo_ = RentaZoResourceManager.Instance.GetString("Common.AuthorInfo"); return capAuthorInfo_; } }
		static string capDescription_; protected static string capDescription { get { if (capDescription_ == null) capDescription_ = RentaZoResourceManager.Instance.GetString("Common.Description"); return capDescription_; } }
		static string capType_; protected static string capType { get { if (capType_ == null) capType_ = RentaZoResourceManager.Instance.GetString("Common.Type"); return capType_; } }
		static string capDirectory_; protected static string capDirectory { get { if (capDirectory_ == null) capDirectory_ = RentaZoResourceManager.Instance.GetString("Common.Directory"); return capDirectory_; } }
		protected static string capUrl { get { return "Url"; } } // https:// is language agnostic
		static string capClientID_; protected static string capClientID { get { if (capClientID_ == null) capClientID_ = RentaZoResourceManager.Instance.GetString("Common.ClientID"); return capClientID_; } }
		static string capProjectID_; protected static string capProjectID { get { if (capProjectID_ == null) capProjectID_ = RentaZoResourceManager.Instance.GetString("Common.ProjectID"); return capProjectID_; } }
		static string capDefaultDomain_; protected static string capDefaultDomain { get { if (capDefaultDomain_ == null) capDefaultDomain_ = RentaZoResourceManager.Instance.GetString("Common.DefaultDomain"); return capDefaultDomain_; } }
		static string capDefaultSubject_; protected static string capDefaultSubject { get { if (capDefaultSubject_ == null) capDefaultSubject_ = RentaZoResourceManager.Instance.GetString("Common.DefaultSubject"); return capDefaultSubject_; } }
		protected static string capGuid { get { return "Guid"; } }
		static string capReadonly_; protected static string capReadonly { get { if (capReadonly_ == null) capReadonly_ = RentaZoResourceManager.Instance.GetString("Common.Readonly"); return capReadonly_; } }
		/// <summary>
		/// 'Readable' representation. Trying to extract information should be done through properties instead of parsing this output.
		/// </summary>
		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			result.Append(capVersion);
			result.Append(": ");
			result.Append(this.Version);
			result.Append("\r\n");
			result.Append(capName);
			result.Append(": ");
			result.Append(this.Name);
			result.Append("\r\n");
			result.Append(capGuid);
			result.Append(": ");
			result.Append(this.Guid);
			result.Append("\r\n");
			result.Append(capAuthorInfo);
			result.Append(": ");
			result.Append(this.AuthorInfo);
			result.Append("\r\n");
			result.Append(capDescription);
			result.Append(": ");
			result.Append(this.Description);
			result.Append("\r\n");
			result.Append(capClientID);
			result.Append(": ");
			result.Append(this.ClientID);
			result.Append("\r\n");
			result.Append(capProjectID);
			result.Append(": ");
			result.Append(this.ProjectID);
			result.Append("\r\n");
			result.Append(capDefaultDomain);
			result.Append(": ");
			result.Append(this.DefaultDomain);
			result.Append("\r\n");
			result.Append(capDefaultSubject);
			result.Append(": ");
			result.Append(this.DefaultSubject);
			result.Append("\r\n");
			result.Append(capReadonly);
			result.Append(": ");
			result.Append(RentaZoResourceManager.Instance.BoolToString(this.ReadOnly));
			result.Append("\r\n");
			return result.ToString();
		}

		/// <summary>
		/// Runs before field values are filled in, so IsIntact keeps true unless the stored data
		/// overrides it.
		/// </summary>
		[OnDeserializing]
		private void onDeserializing(StreamingContext context)
		{
			this.IsIntact = true;
		}
	}

	[Serializable]
	public abstract class GlobalInfoCollection : CollectionBase
	{
		/// <summary>
		/// Adds without any type check, since CollectionBase stores plain objects.
		/// </summary>
		public void AddObject(object o)
		{
			List.Add(o);
		}
	}
}
