using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace RentaZo.Networking.DAL
{
	// The LINQ to SQL data classes of RentaZoServerDtx that are in no part of the first commit,
	// written from their callers: the context's table getters, the associations of ServerProject,
	// User, ServerProjectTB and ServerProjectTM (their keys name the columns), HandoffHubDAL's
	// inserts and queries, and 237's group lookup.

	[Table(Name = "dbo.Handoff")]
	public class Handoff
	{
		private EntityRef<ServerProject> _ServerProject;
		private EntityRef<User> _User;

		[Column(IsPrimaryKey = true)]
		public Guid Guid { get; set; }

		[Column]
		public Guid MasterProjectGuid { get; set; }

		[Column]
		public Guid UserID { get; set; }

		[Column]
		public byte UserRole { get; set; }

		[Column]
		public bool CheckedOut { get; set; }

		[Column]
		public DateTime Deadline { get; set; }

		[Column]
		public DateTime Created { get; set; }

		[Column]
		public string FileName { get; set; }

		[Association(Name = "ServerProject_Handoff", Storage = "_ServerProject", ThisKey = "MasterProjectGuid", OtherKey = "Guid", IsForeignKey = true)]
		public ServerProject ServerProject
		{
			get { return _ServerProject.Entity; }
			set
			{
				_ServerProject.Entity = value;
				if (value != null)
					MasterProjectGuid = value.Guid;
			}
		}

		[Association(Name = "User_Handoff", Storage = "_User", ThisKey = "UserID", OtherKey = "SID", IsForeignKey = true)]
		public User User
		{
			get { return _User.Entity; }
			set
			{
				_User.Entity = value;
				if (value != null)
					UserID = value.SID;
			}
		}
	}

	[Table(Name = "dbo.Handback")]
	public class Handback
	{
		private EntityRef<ServerProject> _ServerProject;
		private EntityRef<User> _User;

		[Column(IsPrimaryKey = true)]
		public Guid Guid { get; set; }

		[Column]
		public Guid MasterProjectGuid { get; set; }

		[Column]
		public Guid UserID { get; set; }

		[Column]
		public byte UserRole { get; set; }

		[Column]
		public bool Approved { get; set; }

		[Column]
		public bool Rejected { get; set; }

		[Column]
		public string FileName { get; set; }

		[Association(Name = "ServerProject_Handback", Storage = "_ServerProject", ThisKey = "MasterProjectGuid", OtherKey = "Guid", IsForeignKey = true)]
		public ServerProject ServerProject
		{
			get { return _ServerProject.Entity; }
			set
			{
				_ServerProject.Entity = value;
				if (value != null)
					MasterProjectGuid = value.Guid;
			}
		}

		[Association(Name = "User_Handback", Storage = "_User", ThisKey = "UserID", OtherKey = "SID", IsForeignKey = true)]
		public User User
		{
			get { return _User.Entity; }
			set
			{
				_User.Entity = value;
				if (value != null)
					UserID = value.SID;
			}
		}
	}

	[Table(Name = "dbo.[Group]")]
	public class Group
	{
		[Column(IsPrimaryKey = true)]
		public Guid SID { get; set; }

		[Column]
		public string Name { get; set; }
	}

	[Table(Name = "dbo.GroupUser")]
	public class GroupUser
	{
		[Column(IsPrimaryKey = true)]
		public Guid GroupSID { get; set; }

		[Column(IsPrimaryKey = true)]
		public Guid UserSID { get; set; }
	}

	/// <summary>A granted permission (the columns dbo.NewPermission writes).</summary>
	[Table(Name = "dbo.Permission")]
	public class Permission
	{
		[Column(IsPrimaryKey = true)]
		public Guid ObjectGuid { get; set; }

		[Column(IsPrimaryKey = true)]
		public Guid Sid { get; set; }

		[Column(IsPrimaryKey = true)]
		public int PermissionId { get; set; }

		[Column(CanBeNull = true)]
		public DateTime? ExpirationDate { get; set; }
	}

	[Table(Name = "dbo.Termbase")]
	public class Termbase
	{
		private EntitySet<ServerProjectTB> _ServerProjectTBs;

		public Termbase()
		{
			_ServerProjectTBs = new EntitySet<ServerProjectTB>(tb => tb.Termbase = this, tb => tb.Termbase = null);
		}

		[Column(IsPrimaryKey = true)]
		public Guid Guid { get; set; }

		[Association(Name = "Termbase_ServerProjectTB", Storage = "_ServerProjectTBs", ThisKey = "Guid", OtherKey = "TBGuid")]
		public EntitySet<ServerProjectTB> ServerProjectTBs
		{
			get { return _ServerProjectTBs; }
			set { _ServerProjectTBs.Assign(value); }
		}
	}

	[Table(Name = "dbo.TranslationMemory")]
	public class TranslationMemory
	{
		private EntitySet<ServerProjectTM> _ServerProjectTMs;

		public TranslationMemory()
		{
			_ServerProjectTMs = new EntitySet<ServerProjectTM>(tm => tm.TranslationMemory = this, tm => tm.TranslationMemory = null);
		}

		[Column(IsPrimaryKey = true)]
		public Guid Guid { get; set; }

		[Association(Name = "TranslationMemory_ServerProjectTM", Storage = "_ServerProjectTMs", ThisKey = "Guid", OtherKey = "TMGuid")]
		public EntitySet<ServerProjectTM> ServerProjectTMs
		{
			get { return _ServerProjectTMs; }
			set { _ServerProjectTMs.Assign(value); }
		}
	}

	public partial class ServerProject
	{
		private EntitySet<ServerProjectTranslationDoc> _ServerProjectTranslationDocs;

		/// <summary>The project's translation document rows (ServerProjectTranslationDoc's association).</summary>
		[Association(Name = "ServerProject_ServerProjectTranslationDoc", ThisKey = "Guid", OtherKey = "ServerProjectGuid")]
		public EntitySet<ServerProjectTranslationDoc> ServerProjectTranslationDocs
		{
			get
			{
				if (_ServerProjectTranslationDocs == null)
					_ServerProjectTranslationDocs = new EntitySet<ServerProjectTranslationDoc>(doc => doc.ServerProject = this, doc => doc.ServerProject = null);
				return _ServerProjectTranslationDocs;
			}
			set { ServerProjectTranslationDocs.Assign(value); }
		}
	}

	public partial class RentaZoServerDtx
	{
		public Table<GroupUser> GroupUsers
		{
			get { return this.GetTable<GroupUser>(); }
		}
	}
}
