/*
 * Maps one row of dbo.ServerProject for LINQ to SQL and acts as the parent side of seven child
 * collections, each joined on this project's Guid. The constructor wires each EntitySet to an
 * attach and a detach callback. Adding a child to a set then points that child's ServerProject at
 * this project, and removing it clears that link. Both callbacks first raise PropertyChanging on
 * the project. Scalar setters follow one pattern: skip equal values, otherwise raise
 * PropertyChanging, write, then raise PropertyChanged with the property name.
 */
namespace RentaZo.Networking.DAL {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServerProject")]
	public partial class ServerProject : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One args instance serves every PropertyChanging raised by any project, including those
		/// from the attach and detach callbacks.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _Guid;
		
		private string _Name;
		
		private System.DateTime _CreationTime;
		
		private string _SourceLang;
		
		private System.DateTime _Deadline;
		
		private string _Description;
		
		private string _Subject;
		
		private string _Domain;
		
		private string _Client;
		
		private string _Project;
		
		private System.Guid _ForumGuid;
		
		private bool _EnableComm;
		
		/// <summary>
		/// Stored as TinyInt, so the full byte range 0 to 255 fits the column exactly.
		/// </summary>
		private byte _Flags;
		
		/// <summary>
		/// Nullable, matching the UniqueIdentifier column that lacks NOT NULL; no association is
		/// declared on it, so it is a plain value.
		/// </summary>
		private System.Nullable<System.Guid> _CreatorUser;
		
		private string _TargetLangs;
		
		private System.Nullable<System.DateTime> _TimeClosed;

        private System.Nullable<System.Guid> _LocalProjectGuid;

        private byte _ProjectType;

        private bool _IsDistributed;

        /// <summary>
        /// Held as an XElement for the Xml column and may be null, since the column allows it.
        /// </summary>
        private System.Xml.Linq.XElement _NotificationSettings;
		
		/// <summary>
		/// The seven EntitySet fields are created once in the constructor and never reassigned; the
		/// public setters only replace their contents.
		/// </summary>
		private EntitySet<ServerProjectUser> _ServerProjectUsers;
		
		private EntitySet<Handoff> _Handoffs;
		
		private EntitySet<Handback> _Handbacks;
		
		private EntitySet<ServerProjectTB> _ServerProjectTBs;
		
		private EntitySet<ServerProjectResource> _ServerProjectResources;
		
		private EntitySet<Document> _Documents;
		
		private EntitySet<EMailMessage> _EMailMessages;
				
		public ServerProject()
		{
			// Each set gets this project's attach and detach methods as its add and remove
			// callbacks; without them, a child added to a set would not have its ServerProject
			// reference set by this class.
			this._ServerProjectUsers = new EntitySet<ServerProjectUser>(new Action<ServerProjectUser>(this.attach_ServerProjectUsers), new Action<ServerProjectUser>(this.detach_ServerProjectUsers));
			this._Handoffs = new EntitySet<Handoff>(new Action<Handoff>(this.attach_Handoffs), new Action<Handoff>(this.detach_Handoffs));
			this._Handbacks = new EntitySet<Handback>(new Action<Handback>(this.attach_Handbacks), new Action<Handback>(this.detach_Handbacks));
            this._ServerProjectTBs = new EntitySet<ServerProjectTB>(new Action<ServerProjectTB>(this.attach_ServerProjectTBs), new Action<ServerProjectTB>(this.detach_ServerProjectTBs));
            this._ServerProjectResources = new EntitySet<ServerProjectResource>(new Action<ServerProjectResource>(this.attach_ServerProjectResources), new Action<ServerProjectResource>(this.detach_ServerProjectResources));
            this._Documents = new EntitySet<Document>(new Action<Document>(this.attach_Documents), new Action<Document>(this.detach_Documents));
            this._EMailMessages = new EntitySet<EMailMessage>(new Action<EMailMessage>(this.attach_EMailMessages), new Action<EMailMessage>(this.detach_EMailMessages));
		}
		
		/// <summary>
		/// Primary key and the ThisKey of all seven associations below.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Guid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid Guid
		{
			get
			{
				return this._Guid;
			}
			set
			{
				if ((this._Guid != value))
				{
					this.SendPropertyChanging();
					this._Guid = value;
					this.SendPropertyChanged("Guid");
				}
			}
		}
		
		/// <summary>
		/// Declared non-nullable, unlike Description, Subject, Domain, Client and Project, whose
		/// columns allow null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		/// <summary>
		/// DateTime equality compares ticks only, so assigning the same instant with a different
		/// Kind raises no notification.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreationTime", DbType="DateTime NOT NULL")]
		public System.DateTime CreationTime
		{
			get
			{
				return this._CreationTime;
			}
			set
			{
				if ((this._CreationTime != value))
				{
					this.SendPropertyChanging();
					this._CreationTime = value;
					this.SendPropertyChanged("CreationTime");
				}
			}
		}
		
		/// <summary>
		/// VarChar(6) NOT NULL; the setter itself checks neither length nor null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SourceLang", DbType="VarChar(6) NOT NULL", CanBeNull=false)]
		public string SourceLang
		{
			get
			{
				return this._SourceLang;
			}
			set
			{
				if ((this._SourceLang != value))
				{
					this.SendPropertyChanging();
					this._SourceLang = value;
					this.SendPropertyChanged("SourceLang");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deadline", DbType="DateTime NOT NULL")]
		public System.DateTime Deadline
		{
			get
			{
				return this._Deadline;
			}
			set
			{
				if ((this._Deadline != value))
				{
					this.SendPropertyChanging();
					this._Deadline = value;
					this.SendPropertyChanged("Deadline");
				}
			}
		}
		
		/// <summary>
		/// Nullable NVarChar(1024); null and a non-null string compare unequal, so a change in
		/// either direction raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(1024)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Subject", DbType="NVarChar(255)")]
		public string Subject
		{
			get
			{
				return this._Subject;
			}
			set
			{
				if ((this._Subject != value))
				{
					this.SendPropertyChanging();
					this._Subject = value;
					this.SendPropertyChanged("Subject");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Domain", DbType="NVarChar(255)")]
		public string Domain
		{
			get
			{
				return this._Domain;
			}
			set
			{
				if ((this._Domain != value))
				{
					this.SendPropertyChanging();
					this._Domain = value;
					this.SendPropertyChanged("Domain");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Client", DbType="NVarChar(255)")]
		public string Client
		{
			get
			{
				return this._Client;
			}
			set
			{
				if ((this._Client != value))
				{
					this.SendPropertyChanging();
					this._Client = value;
					this.SendPropertyChanged("Client");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Project", DbType="NVarChar(255)")]
		public string Project
		{
			get
			{
				return this._Project;
			}
			set
			{
				if ((this._Project != value))
				{
					this.SendPropertyChanging();
					this._Project = value;
					this.SendPropertyChanged("Project");
				}
			}
		}
		
		/// <summary>
		/// A plain NOT NULL Guid column with no association declared on it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ForumGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid ForumGuid
		{
			get
			{
				return this._ForumGuid;
			}
			set
			{
				if ((this._ForumGuid != value))
				{
					this.SendPropertyChanging();
					this._ForumGuid = value;
					this.SendPropertyChanged("ForumGuid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnableComm", DbType="Bit NOT NULL")]
		public bool EnableComm
		{
			get
			{
				return this._EnableComm;
			}
			set
			{
				if ((this._EnableComm != value))
				{
					this.SendPropertyChanging();
					this._EnableComm = value;
					this.SendPropertyChanged("EnableComm");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flags", DbType="TinyInt NOT NULL")]
		public byte Flags
		{
			get
			{
				return this._Flags;
			}
			set
			{
				if ((this._Flags != value))
				{
					this.SendPropertyChanging();
					this._Flags = value;
					this.SendPropertyChanged("Flags");
				}
			}
		}
		
		/// <summary>
		/// The nullable comparison is lifted: null to null is no change, while null to a Guid or
		/// back is a change. Example: with CreatorUser null, setting null raises nothing; setting G
		/// raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreatorUser", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> CreatorUser
		{
			get
			{
				return this._CreatorUser;
			}
			set
			{
				if ((this._CreatorUser != value))
				{
					this.SendPropertyChanging();
					this._CreatorUser = value;
					this.SendPropertyChanged("CreatorUser");
				}
			}
		}
		
		/// <summary>
		/// VarChar(1200) NOT NULL string; this class does not parse or split its contents.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TargetLangs", DbType="VarChar(1200) NOT NULL", CanBeNull=false)]
		public string TargetLangs
		{
			get
			{
				return this._TargetLangs;
			}
			set
			{
				if ((this._TargetLangs != value))
				{
					this.SendPropertyChanging();
					this._TargetLangs = value;
					this.SendPropertyChanged("TargetLangs");
				}
			}
		}
		
		/// <summary>
		/// Nullable DateTime column; assigning a time after null, or null after a time, raises both
		/// events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeClosed", DbType="DateTime")]
		public System.Nullable<System.DateTime> TimeClosed
		{
			get
			{
				return this._TimeClosed;
			}
			set
			{
				if ((this._TimeClosed != value))
				{
					this.SendPropertyChanging();
					this._TimeClosed = value;
					this.SendPropertyChanged("TimeClosed");
				}
			}
		}

        /// <summary>
        /// Another nullable Guid column without an association, compared the same lifted way as
        /// CreatorUser.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_LocalProjectGuid", DbType = "UniqueIdentifier")]
        public System.Nullable<System.Guid> LocalProjectGuid
        {
            get
            {
                return this._LocalProjectGuid;
            }
            set
            {
                if ((this._LocalProjectGuid != value))
                {
                    this.SendPropertyChanging();
                    this._LocalProjectGuid = value;
                    this.SendPropertyChanged("LocalProjectGuid");
                }
            }
        }
		
		/// <summary>
		/// TinyInt NOT NULL held as a byte, like Flags.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectType", DbType="TinyInt NOT NULL")]
		public byte ProjectType
		{
			get
			{
				return this._ProjectType;
			}
			set
			{
				if ((this._ProjectType != value))
				{
					this.SendPropertyChanging();
					this._ProjectType = value;
					this.SendPropertyChanged("ProjectType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDistributed", DbType="Bit NOT NULL")]
		public bool IsDistributed
		{
			get
			{
				return this._IsDistributed;
			}
			set
			{
				if ((this._IsDistributed != value))
				{
					this.SendPropertyChanging();
					this._IsDistributed = value;
					this.SendPropertyChanged("IsDistributed");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never drops this column from LINQ to SQL's optimistic concurrency check. The
		/// != test compares XElement references, so editing the same element in place raises no
		/// notification; assign a new element to record a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NotificationSettings", DbType="Xml", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Xml.Linq.XElement NotificationSettings
		{
			get
			{
				return this._NotificationSettings;
			}
			set
			{
				if ((this._NotificationSettings != value))
				{
					this.SendPropertyChanging();
					this._NotificationSettings = value;
					this.SendPropertyChanged("NotificationSettings");
				}
			}
		}
		
		/// <summary>
		/// Parent side of the relation, with no IsForeignKey; children are matched where their
		/// ServerProjectGuid equals this project's Guid.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectUser", Storage="_ServerProjectUsers", ThisKey="Guid", OtherKey="ServerProjectGuid")]
		public EntitySet<ServerProjectUser> ServerProjectUsers
		{
			get
			{
				return this._ServerProjectUsers;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the field, so the
				// set keeps the callbacks wired in the constructor.
				this._ServerProjectUsers.Assign(value);
			}
		}

        /// <summary>
        /// Handoffs are matched on MasterProjectGuid rather than ServerProjectGuid.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name = "ServerProject_Handoff", Storage = "_Handoffs", ThisKey = "Guid", OtherKey = "MasterProjectGuid")]
        public EntitySet<Handoff> Handoffs
        {
            get
            {
                return this._Handoffs;
            }
            set
            {
                this._Handoffs.Assign(value);
            }
        }
		
		/// <summary>
		/// Handbacks use MasterProjectGuid as well.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_Handback", Storage="_Handbacks", ThisKey="Guid", OtherKey="MasterProjectGuid")]
		public EntitySet<Handback> Handbacks
		{
			get
			{
				return this._Handbacks;
			}
			set
			{
				this._Handbacks.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectTB", Storage="_ServerProjectTBs", ThisKey="Guid", OtherKey="ServerProjectGuid")]
		public EntitySet<ServerProjectTB> ServerProjectTBs
		{
			get
			{
				return this._ServerProjectTBs;
			}
			set
			{
				this._ServerProjectTBs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectResource", Storage="_ServerProjectResources", ThisKey="Guid", OtherKey="ServerProjectGuid")]
		public EntitySet<ServerProjectResource> ServerProjectResources
		{
			get
			{
				return this._ServerProjectResources;
			}
			set
			{
				this._ServerProjectResources.Assign(value);
			}
		}
		
		/// <summary>
		/// Documents are matched on ProjectGuid.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_Document", Storage="_Documents", ThisKey="Guid", OtherKey="ProjectGuid")]
		public EntitySet<Document> Documents
		{
			get
			{
				return this._Documents;
			}
			set
			{
				this._Documents.Assign(value);
			}
		}
		
		/// <summary>
		/// EMailMessages join on ServerProjectGuid, the same key name used by ServerProjectUsers,
		/// ServerProjectTBs and ServerProjectResources.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_EMailMessage", Storage="_EMailMessages", ThisKey="Guid", OtherKey="ServerProjectGuid")]
		public EntitySet<EMailMessage> EMailMessages
		{
			get
			{
				return this._EMailMessages;
			}
			set
			{
				this._EMailMessages.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
						
		/// <summary>
		/// Raised by every scalar setter and by each attach and detach callback, so adding or
		/// removing a child also reports this project as changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Virtual, as is SendPropertyChanging, so a subclass can add to or replace the
		/// notifications.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a child is added to ServerProjectUsers; setting the child's ServerProject
		/// makes both sides of the relation agree.
		/// </summary>
		private void attach_ServerProjectUsers(ServerProjectUser entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		/// <summary>
		/// Runs when a child leaves ServerProjectUsers and clears its ServerProject, so the child
		/// no longer points here.
		/// </summary>
		private void detach_ServerProjectUsers(ServerProjectUser entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		/// <summary>
		/// Same pattern for Handoffs: raise PropertyChanging, then link the child to this project.
		/// </summary>
		private void attach_Handoffs(Handoff entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		private void detach_Handoffs(Handoff entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		private void attach_Handbacks(Handback entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		private void detach_Handbacks(Handback entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		/// <summary>
		/// For ServerProjectTBs, the child's ServerProject is set to this project after the change
		/// notice.
		/// </summary>
		private void attach_ServerProjectTBs(ServerProjectTB entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		private void detach_ServerProjectTBs(ServerProjectTB entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		private void attach_ServerProjectResources(ServerProjectResource entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		private void detach_ServerProjectResources(ServerProjectResource entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		/// <summary>
		/// Attaching a Document links it back here through its ServerProject property.
		/// </summary>
		private void attach_Documents(Document entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		private void detach_Documents(Document entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
		
		/// <summary>
		/// The last attach and detach pair, for EMailMessages, repeats the same two steps.
		/// </summary>
		private void attach_EMailMessages(EMailMessage entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = this;
		}
		
		/// <summary>
		/// Detaching sets the message's ServerProject to null after reporting this project as
		/// changing.
		/// </summary>
		private void detach_EMailMessages(EMailMessage entity)
		{
			this.SendPropertyChanging();
			entity.ServerProject = null;
		}
	}
}
