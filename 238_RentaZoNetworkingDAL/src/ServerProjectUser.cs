/*
 * Maps a row of dbo.ServerProjectUser linking one user to one server project with an integer role
 * value. The primary key is the pair of ServerProjectGuid and UserSID, and each half is also a
 * foreign key with its own association. A key can be set directly only while its association is
 * unloaded; otherwise it is set through the User or ServerProject reference, which also keeps the
 * parent's ServerProjectUsers collection in step.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

namespace RentaZo.Networking.DAL
{
	[Table(Name="dbo.ServerProjectUser")]
	public partial class ServerProjectUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ServerProjectGuid;
		
		private System.Guid _UserSID;
		
		private int _ProjectRoleId;

		private EntityRef<User> _User;
		
		private EntityRef<ServerProject> _ServerProject;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		#endregion
		
		#region Constructors

		public ServerProjectUser()
		{
			this._User = default(EntityRef<User>);
			this._ServerProject = default(EntityRef<ServerProject>);
			OnCreated();
		}
		#endregion
		
		[Column(Storage="_ServerProjectGuid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid ServerProjectGuid
		{
			get
			{
				return this._ServerProjectGuid;
			}
			set
			{
				if ((this._ServerProjectGuid != value))
				{
					// After the ServerProject reference is loaded or assigned, changing the Guid
					// directly would split key and reference, so it throws.
					if (this._ServerProject.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ServerProjectGuid = value;
					this.SendPropertyChanged("ServerProjectGuid");
				}
			}
		}
		
		[Column(Storage="_UserSID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid UserSID
		{
			get
			{
				return this._UserSID;
			}
			set
			{
				if ((this._UserSID != value))
				{
					// Same rule for the user half of the composite key.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserSID = value;
					this.SendPropertyChanged("UserSID");
				}
			}
		}
		
		/// <summary>
		/// With no Name on the attribute, the mapped column takes the property name ProjectRoles,
		/// not the backing field's name. Change notifications use ProjectRoles too.
		/// </summary>
		[Column(Storage="_ProjectRoleId", DbType="Int NOT NULL")]
		public int ProjectRoles
		{
			get
			{
				return this._ProjectRoleId;
			}
			set
			{
				if ((this._ProjectRoleId != value))
				{
					this.SendPropertyChanging();
					this._ProjectRoleId = value;
					this.SendPropertyChanged("ProjectRoles");
				}
			}
		}
		
		[Association(Name="User_ServerProjectUser", Storage="_User", ThisKey="UserSID", OtherKey="SID", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				// Proceeds on a real change or when the reference has never been loaded.
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._User.Entity = null;
						// User's detach callback sets this.User = null. Because the entity was
						// already nulled, that nested call compares null with null on a loaded
						// reference and stops.
						previousValue.ServerProjectUsers.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						// User's attach callback sets this.User back to value. The reference
						// already equals value, so the nested call is a no-op and no loop occurs.
						value.ServerProjectUsers.Add(this);
						// The key follows the parent: a user with SID g puts g into UserSID, and a
						// null user leaves Guid.Empty.
						this._UserSID = value.SID;
					}
					else
					{
						this._UserSID = default(System.Guid);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		[Association(Name="ServerProject_ServerProjectUser", Storage="_ServerProject", ThisKey="ServerProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				// The same guarded sequence as the User setter, applied to the ServerProject side
				// through ServerProject.Guid.
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ServerProject.Entity = null;
						previousValue.ServerProjectUsers.Remove(this);
					}
					this._ServerProject.Entity = value;
					if ((value != null))
					{
						value.ServerProjectUsers.Add(this);
						this._ServerProjectGuid = value.Guid;
					}
					else
					{
						this._ServerProjectGuid = default(System.Guid);
					}
					this.SendPropertyChanged("ServerProject");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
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
	}
}
