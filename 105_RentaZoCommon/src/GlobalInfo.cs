/*
 * Serves as the abstract serializable base for resource metadata. Public fields hold identity,
 * ownership, access and default-value data. Localized captions are fetched once from the resource
 * manager and cached in static fields, and ToString uses them to build a multi-line "caption:
 * value" summary. Subclasses supply the resource Type and the version check. A deserialization
 * hook resets IsIntact before the stored fields are applied.
 */
using System;
using System.Text;
using RentaZo.Common.ResFx;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RentaZo.Common.Utils;

namespace RentaZo.Common.Legacy
{
	[Serializable]
	public abstract class GlobalInfo
	{
		public enum StatusEnum
		{
			Normal,
			NoLongerRegisteredOnServer,
		};	

		public StatusEnum Status = StatusEnum.Normal;
		public int Version = 1;
		public string Name = "";
		public Guid Guid;
		public Guid OriginalGuid;
		public string AuthorInfo = "";
		public string Description = "";
		public string ClientID = string.Empty;
		public string ProjectID = string.Empty;
		public string DefaultDomain = "";
		public string DefaultSubject = "";
		public string Directory = "";
		public string Url = "";
		public bool AvailableOffline = true;
        /// <summary>
        /// Data serialized without this field still deserializes. The field then keeps the value
        /// set in onDeserializing.
        /// </summary>
        [OptionalField]
        public bool IsIntact = true;
		public bool ReadOnly;
        public Guid RestrictedProjectId = Guid.Empty;
        public Guid MasterResourceGuid = Guid.Empty;

		/// <summary>
		/// Null means not fetched yet, so the lookup is repeated while GetString keeps returning
		/// null. The same pattern is used for each cap*_ field.
		/// </summary>
		static string capVersion_;
		protected static string capVersion
		{
			get
			{
				if (capVersion_ == null)
					capVersion_ = RentaZoResourceManager.Instance.GetString("Common.Version");
				return capVersion_;
			}
		}

		static string capName_;
		protected static string capName
		{
			get
			{
				if (capName_ == null)
					capName_ = RentaZoResourceManager.Instance.GetString("Common.Name");
				return capName_;
			}
		}

		static string capLanguages_;
		protected static string capLanguages
		{
			get
			{
				if (capLanguages_ == null)
					capLanguages_ = RentaZoResourceManager.Instance.GetString("Common.Languages");
				return capLanguages_;
			}
		}

		static string capAuthorInfo_;
		protected static string capAuthorInfo
		{
			get
			{
				if (capAuthorInfo_ == null)
					capAuthorInfo_ = RentaZoResourceManager.Instance.GetString("Common.AuthorInfo");
				return capAuthorInfo_;
			}
		}

		static string capDescription_;
		protected static string capDescription
		{
			get
			{
				if (capDescription_ == null)
					capDescription_ = RentaZoResourceManager.Instance.GetString("Common.Description");
				return capDescription_;
			}
		}

		static string capType_;
		protected static string capType
		{
			get
			{
				if (capType_ == null)
					capType_ = RentaZoResourceManager.Instance.GetString("Common.Type");
				return capType_;
			}
		}

		static string capDirectory_;
		protected static string capDirectory
		{
			get
			{
				if (capDirectory_ == null)
					capDirectory_ = RentaZoResourceManager.Instance.GetString("Common.Directory");
				return capDirectory_;
			}
		}

		/// <summary>
		/// Returns fixed text rather than a resource lookup, as capGuid does.
		/// </summary>
		protected static string capUrl
		{
			get
			{
				return "Url";
			}
		}

		static string capClientID_;
		protected static string capClientID
		{
			get
			{
				if (capClientID_ == null)
					capClientID_ = RentaZoResourceManager.Instance.GetString("Common.ClientID");
				return capClientID_;
			}
		}

		static string capProjectID_;
		protected static string capProjectID
		{
			get
			{
				if (capProjectID_ == null)
					capProjectID_ = RentaZoResourceManager.Instance.GetString("Common.ProjectID");
				return capProjectID_;
			}
		}

		static string capDefaultDomain_;
		protected static string capDefaultDomain
		{
			get
			{
				if (capDefaultDomain_ == null)
					capDefaultDomain_ = RentaZoResourceManager.Instance.GetString("Common.DefaultDomain");
				return capDefaultDomain_;
			}
		}

		static string capDefaultSubject_;
		protected static string capDefaultSubject
		{
			get
			{
				if (capDefaultSubject_ == null)
					capDefaultSubject_ = RentaZoResourceManager.Instance.GetString("Common.DefaultSubject");
				return capDefaultSubject_;
			}
		}

		protected static string capGuid
		{
			get
			{
				return "Guid";
			}
		}

		static string capReadonly_;
		protected static string capReadonly
		{
			get
			{
				if (capReadonly_ == null)
					capReadonly_ = RentaZoResourceManager.Instance.GetString("Common.Readonly");
				return capReadonly_;
			}
		}
		
		public bool IsLocal()
		{
			// Every ResourceType except Remote counts as local.
			return Type != ResFx.ResourceType.Remote;
		}

		public bool IsRestrictedToProject()
		{
			// Guid.Empty means the resource is not tied to any project.
			return this.RestrictedProjectId != Guid.Empty;
		}

        public abstract bool MatchesCurrentVersion();
		
		[XmlIgnore()]
		public abstract ResourceType Type
		{
			get;
			set;
		}

		public override string ToString()
		{
			// Writes one CRLF-terminated line per field, in this order: Version, Name, Guid,
			// AuthorInfo, Description, ClientID, ProjectID, DefaultDomain, DefaultSubject,
			// ReadOnly. For example, Version 1 gives "<Version caption>: 1\r\n". Status, Url,
			// Directory and the other fields are left out.
			StringBuilder strb = new StringBuilder();
            strb.Append(capVersion);
			strb.Append(": ");
			strb.Append(Version);
            strb.Append("\r\n");
            strb.Append(capName);
			strb.Append(": ");
			strb.Append(Name);
			strb.Append("\r\n");
            strb.Append(capGuid);
			strb.Append(": ");
			strb.Append(Guid);
			strb.Append("\r\n");
            strb.Append(capAuthorInfo);
			strb.Append(": ");
			strb.Append(AuthorInfo);
			strb.Append("\r\n");
            strb.Append(capDescription);
			strb.Append(": ");
			strb.Append(Description);
			strb.Append("\r\n");
            strb.Append(capClientID);
			strb.Append(": ");
			strb.Append(ClientID);
			strb.Append("\r\n");
            strb.Append(capProjectID);
			strb.Append(": ");
			strb.Append(ProjectID);
			strb.Append("\r\n");
            strb.Append(capDefaultDomain);
			strb.Append(": ");
			strb.Append(DefaultDomain);
			strb.Append("\r\n");
            strb.Append(capDefaultSubject);
			strb.Append(": ");
			strb.Append(DefaultSubject);
			strb.Append("\r\n");
            strb.Append(capReadonly);
			strb.Append(": ");
			// ReadOnly is written by the resource manager's BoolToString, not by bool.ToString.
			strb.Append(RentaZoResourceManager.Instance.BoolToString(ReadOnly));
			strb.Append("\r\n");
			return strb.ToString();
		}

        /// <summary>
        /// Formatter deserialization does not run field initializers, so without this hook IsIntact
        /// would be false whenever the stream does not contain it.
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            IsIntact = true;
        }
	}
}
