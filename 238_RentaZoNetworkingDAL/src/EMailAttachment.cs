/*
 * Maps one row of dbo.EMailAttachments for LINQ to SQL: an attachment's binary content plus the
 * key of the EMailMessage it belongs to. Each setter does nothing when the new value equals the
 * old one. Otherwise it raises PropertyChanging, writes the field, then raises PropertyChanged,
 * which is how a DataContext learns the entity was modified. EMailGuid and the EMailMessage
 * reference share state. Once the reference is loaded or assigned, only the EMailMessage setter
 * may move the key.
 */
namespace RentaZo.Networking.DAL {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EMailAttachments")]
	public class EMailAttachment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _Guid;
		
		private System.Guid _EMailGuid;
		
		private System.Data.Linq.Binary _Attachment;
		
		private EntityRef<EMailMessage> _EMailMessage;
				
		public EMailAttachment()
		{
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
					// With the reference already loaded or assigned, a raw key change would
					// disagree with it, so the change is refused; reassign EMailMessage instead.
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
		
		/// <summary>
		/// UpdateCheck.Never keeps this large column out of the optimistic concurrency comparison
		/// LINQ to SQL makes on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Attachment", DbType="VarBinary(MAX) NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Attachment
		{
			get
			{
				return this._Attachment;
			}
			set
			{
				if ((this._Attachment != value))
				{
					this.SendPropertyChanging();
					this._Attachment = value;
					this.SendPropertyChanged("Attachment");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EMailMessage_EMailAttachment", Storage="_EMailMessage", ThisKey="EMailGuid", OtherKey="Guid", IsForeignKey=true)]
		public EMailMessage EMailMessage
		{
			get
			{
				return this._EMailMessage.Entity;
			}
			set
			{
				EMailMessage previousValue = this._EMailMessage.Entity;
				// A fresh entity has nothing loaded or assigned, so even assigning null runs the
				// body. The reference becomes assigned and the key is reset, which makes later
				// differing EMailGuid writes throw.
				if (((previousValue != value) 
							|| (this._EMailMessage.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old message's collection is asked to
						// drop this attachment, so the old link is already gone when that
						// collection reacts.
						this._EMailMessage.Entity = null;
						previousValue.EMailAttachments.Remove(this);
					}
					this._EMailMessage.Entity = value;
					if ((value != null))
					{
						value.EMailAttachments.Add(this);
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
