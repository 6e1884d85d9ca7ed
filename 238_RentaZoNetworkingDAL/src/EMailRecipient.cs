/*
 * Maps one row of dbo.EMailRecipients for LINQ to SQL, linking an EMailMessage to a User together
 * with a RecipientRole string and an IsCC flag. The row has two foreign keys, EMailGuid and
 * UserGuid, each paired with a reference property. The reference setters keep the key and the
 * other side's EMailRecipients collection in step. Each key setter refuses a change once its own
 * reference is loaded or assigned. Every setter raises PropertyChanging and PropertyChanged around
 * the write, and only for a differing value.
 */
namespace RentaZo.Networking.DAL {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EMailRecipients")]
	public class EMailRecipient : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _Guid;
		
		private System.Guid _EMailGuid;
		
		private System.Guid _UserGuid;
		
		private string _RecipientRole;
		
		private bool _IsCC;

		/// <summary>
		/// The User and EMailMessage references are tracked separately, so linking one leaves the
		/// other's key writable.
		/// </summary>
		private EntityRef<User> _User;
		
		private EntityRef<EMailMessage> _EMailMessage;
				
		public EMailRecipient()
		{
			// Both references start with nothing loaded or assigned, which leaves both raw key
			// setters usable until a reference is set.
			this._User = default(EntityRef<User>);
			this._EMailMessage = default(EntityRef<EMailMessage>);
		}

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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMailGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid EMailGuid
		{
			get
			{
				return this._EMailGuid;
			}
			set
			{
				if ((this._EMailGuid != value))
				{
					if (this._EMailMessage.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._EMailGuid = value;
					this.SendPropertyChanged("EMailGuid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid UserGuid
		{
			get
			{
				return this._UserGuid;
			}
			set
			{
				if ((this._UserGuid != value))
				{
					// Guards UserGuid the same way EMailGuid is guarded, but against the User
					// reference only; setting EMailMessage does not lock this key.
					if (this._User.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserGuid = value;
					this.SendPropertyChanged("UserGuid");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(50) without NOT NULL, so null is an allowed value; unlike the Guid keys this
		/// column has no guard.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecipientRole", DbType="NVarChar(50)")]
		public string RecipientRole
		{
			get
			{
				return this._RecipientRole;
			}
			set
			{
				if ((this._RecipientRole != value))
				{
					this.SendPropertyChanging();
					this._RecipientRole = value;
					this.SendPropertyChanged("RecipientRole");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCC", DbType="Bit NOT NULL")]
		public bool IsCC
		{
			get
			{
				return this._IsCC;
			}
			set
			{
				if ((this._IsCC != value))
				{
					this.SendPropertyChanging();
					this._IsCC = value;
					this.SendPropertyChanged("IsCC");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="User_EMailRecipient", Storage="_User", ThisKey="UserGuid", OtherKey="SID", IsForeignKey=true)]
		public User User
		{
			get
			{
				return this._User.Entity;
			}
			set
			{
				User previousValue = this._User.Entity;
				// Assigning the user already linked is a no-op once the reference holds a value. A
				// fresh entity runs the body even for null, which marks the reference assigned.
				if (((previousValue != value) 
							|| (this._User.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._User.Entity = null;
						// The previous user's EMailRecipients loses this recipient only after the
						// reference is cleared, so that user is already unlinked when its
						// collection reacts.
						previousValue.EMailRecipients.Remove(this);
					}
					this._User.Entity = value;
					if ((value != null))
					{
						value.EMailRecipients.Add(this);
						// The key comes from the user's SID, matching OtherKey in the association
						// attribute; for example, a user with SID S leaves UserGuid equal to S.
						this._UserGuid = value.SID;
					}
					else
					{
						// Unlinking resets UserGuid to default(Guid) without a UserGuid
						// notification; only User is reported.
						this._UserGuid = default(System.Guid);
					}
					this.SendPropertyChanged("User");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EMailMessage_EMailRecipient", Storage="_EMailMessage", ThisKey="EMailGuid", OtherKey="Guid", IsForeignKey=true)]
		public EMailMessage EMailMessage
		{
			get
			{
				return this._EMailMessage.Entity;
			}
			set
			{
				EMailMessage previousValue = this._EMailMessage.Entity;
				if (((previousValue != value) 
							|| (this._EMailMessage.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._EMailMessage.Entity = null;
						previousValue.EMailRecipients.Remove(this);
					}
					this._EMailMessage.Entity = value;
					if ((value != null))
					{
						// Adds this recipient to the new message's list and copies its Guid, so
						// after this setter EMailGuid matches the linked message.
						value.EMailRecipients.Add(this);
						this._EMailGuid = value.Guid;
					}
					else
					{
						this._EMailGuid = default(System.Guid);
					}
					this.SendPropertyChanged("EMailMessage");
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
