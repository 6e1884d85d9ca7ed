/*
 * Maps a row of dbo.[User], bracketed because USER is a reserved word in T-SQL. The account fields
 * are change-notifying columns keyed by a caller-supplied SID. Four child collections are
 * EntitySets whose attach and detach callbacks set or clear the child's User reference. Adding a
 * child to a collection and assigning child.User therefore end in the same state, including the
 * child's copied foreign key.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.ComponentModel;

namespace RentaZo.Networking.DAL
{
	[Table(Name="dbo.[User]")]
	public partial class User : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _SID;
		
		private string _UserName;
		
		private string _PasswordHash;
		
		private bool _Disabled;
		
		private string _FullName;
		
		private string _Address;
		
		private string _Email;
		
		private string _MobilePhoneNumber;
		
		private string _PhoneNumber;
		
		private bool _Deleted;
		
		/// <summary>
		/// Owned by this user and created once in the constructor. The collection setters replace
		/// contents via Assign, never the set object.
		/// </summary>
		private EntitySet<ServerProjectUser> _ServerProjectUsers;
		
		private EntitySet<Handoff> _Handoffs;
		
		private EntitySet<Handback> _Handbacks;

        private EntitySet<EMailRecipient> _EMailRecipients;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		#endregion
		
		#region Constructors

		public User()
		{
			// Each set is wired to callbacks invoked when an entity is added or removed, so the
			// back-reference is updated without the caller touching it.
			this._ServerProjectUsers = new EntitySet<ServerProjectUser>(new Action<ServerProjectUser>(this.attach_ServerProjectUsers), new Action<ServerProjectUser>(this.detach_ServerProjectUsers));
			this._Handoffs = new EntitySet<Handoff>(new Action<Handoff>(this.attach_Handoffs), new Action<Handoff>(this.detach_Handoffs));
			this._Handbacks = new EntitySet<Handback>(new Action<Handback>(this.attach_Handbacks), new Action<Handback>(this.detach_Handbacks));
            this._EMailRecipients = new EntitySet<EMailRecipient>(new Action<EMailRecipient>(this.attach_EMailRecipients), new Action<EMailRecipient>(this.detach_EMailRecipients));
			OnCreated();
		}
		#endregion
		
		/// <summary>
		/// Not marked IsDbGenerated, so the caller must supply the Guid before insert. An unset
		/// value stays Guid.Empty.
		/// </summary>
		[Column(Storage="_SID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL in the database: a null name is rejected when the row is written.
		/// </summary>
		[Column(Storage="_UserName", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		/// <summary>
		/// Stores whatever string is assigned, up to 50 characters. Hashing is not done here.
		/// </summary>
		[Column(Storage="_PasswordHash", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string PasswordHash
		{
			get
			{
				return this._PasswordHash;
			}
			set
			{
				if ((this._PasswordHash != value))
				{
					this.SendPropertyChanging();
					this._PasswordHash = value;
					this.SendPropertyChanged("PasswordHash");
				}
			}
		}
		
		[Column(Storage="_Disabled", DbType="Bit NOT NULL")]
		public bool Disabled
		{
			get
			{
				return this._Disabled;
			}
			set
			{
				if ((this._Disabled != value))
				{
					this.SendPropertyChanging();
					this._Disabled = value;
					this.SendPropertyChanged("Disabled");
				}
			}
		}
		
		[Column(Storage="_FullName", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string FullName
		{
			get
			{
				return this._FullName;
			}
			set
			{
				if ((this._FullName != value))
				{
					this.SendPropertyChanging();
					this._FullName = value;
					this.SendPropertyChanged("FullName");
				}
			}
		}
		
		[Column(Storage="_Address", DbType="NVarChar(1000)")]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[Column(Storage="_Email", DbType="NVarChar(255)")]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this.SendPropertyChanging();
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		[Column(Storage="_MobilePhoneNumber", DbType="VarChar(50)")]
		public string MobilePhoneNumber
		{
			get
			{
				return this._MobilePhoneNumber;
			}
			set
			{
				if ((this._MobilePhoneNumber != value))
				{
					this.SendPropertyChanging();
					this._MobilePhoneNumber = value;
					this.SendPropertyChanged("MobilePhoneNumber");
				}
			}
		}
		
		[Column(Storage="_PhoneNumber", DbType="VarChar(50)")]
		public string PhoneNumber
		{
			get
			{
				return this._PhoneNumber;
			}
			set
			{
				if ((this._PhoneNumber != value))
				{
					this.SendPropertyChanging();
					this._PhoneNumber = value;
					this.SendPropertyChanged("PhoneNumber");
				}
			}
		}
		
		/// <summary>
		/// A stored flag. Setting it updates a column and does not remove the row.
		/// </summary>
		[Column(Storage="_Deleted", DbType="Bit NOT NULL")]
		public bool Deleted
		{
			get
			{
				return this._Deleted;
			}
			set
			{
				if ((this._Deleted != value))
				{
					this.SendPropertyChanging();
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
				}
			}
		}
		
		/// <summary>
		/// The inverse side of ServerProjectUser.User, joining SID to UserSID.
		/// </summary>
		[Association(Name="User_ServerProjectUser", Storage="_ServerProjectUsers", ThisKey="SID", OtherKey="UserSID")]
		public EntitySet<ServerProjectUser> ServerProjectUsers
		{
			get
			{
				return this._ServerProjectUsers;
			}
			set
			{
				// Assign replaces the set's contents item by item, firing detach for removed rows
				// and attach for added ones.
				this._ServerProjectUsers.Assign(value);
			}
		}
		
		[Association(Name="User_Handoff", Storage="_Handoffs", ThisKey="SID", OtherKey="UserID")]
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
		
		[Association(Name="User_Handback", Storage="_Handbacks", ThisKey="SID", OtherKey="UserID")]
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

        /// <summary>
        /// Joins this user's SID to EMailRecipient.UserGuid.
        /// </summary>
        [Association(Name = "User_EMailRecipient", Storage = "_EMailRecipients", ThisKey = "SID", OtherKey = "UserGuid")]
        public EntitySet<EMailRecipient> EMailRecipients
        {
            get
            {
                return this._EMailRecipients;
            }
            set
            {
                this._EMailRecipients.Assign(value);
            }
        }
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Also raised from the attach and detach callbacks, so a collection edit counts as a
		/// pending change on this user.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Sets the child's User, whose setter copies SID into the child's UserSID. Adding a link
		/// row for SID g thus leaves its UserSID equal to g.
		/// </summary>
		private void attach_ServerProjectUsers(ServerProjectUser entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		/// <summary>
		/// Clearing the child's User also resets its UserSID to Guid.Empty.
		/// </summary>
		private void detach_ServerProjectUsers(ServerProjectUser entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_Handoffs(Handoff entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_Handoffs(Handoff entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}
		
		private void attach_Handbacks(Handback entity)
		{
			this.SendPropertyChanging();
			entity.User = this;
		}
		
		private void detach_Handbacks(Handback entity)
		{
			this.SendPropertyChanging();
			entity.User = null;
		}

        /// <summary>
        /// Same pattern for e-mail recipients: assigning User syncs the child's key from this user.
        /// </summary>
        private void attach_EMailRecipients(EMailRecipient entity)
        {
            this.SendPropertyChanging();
            entity.User = this;
        }
        
        private void detach_EMailRecipients(EMailRecipient entity)
        {
            this.SendPropertyChanging();
            entity.User = null;
        }
	}
}
