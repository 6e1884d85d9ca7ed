/*
 * Maps one row of the dbo.EMailMessages table as a LINQ to SQL entity that reports its own
 * changes. Each scalar setter does nothing when the value is unchanged; otherwise it runs the
 * partial hook, raises PropertyChanging, stores the value, raises PropertyChanged and runs the
 * second hook. The three child collections are EntitySets whose attach and detach callbacks set
 * each child's EMailMessage reference, so both sides of the link stay consistent. The
 * ServerProject reference and the ServerProjectGuid key are kept in step by the ServerProject
 * setter. Once that reference is loaded or assigned, the raw key can no longer be set on its own.
 */
#pragma warning disable 1591

namespace RentaZo.Networking.DAL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.EMailMessages")]
	public partial class EMailMessage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// raise, so no property is named and nothing is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _Guid;
		
		private byte _MessageType;
		
		private System.Guid _ServerProjectGuid;
		
		private System.Xml.Linq.XElement _MessageXML;
		
		private System.Nullable<System.DateTime> _SendDate;
		
		private EntitySet<EMailAttachment> _EMailAttachments;
		
		private EntitySet<EMailQueue> _EMailQueues;
		
		private EntitySet<EMailRecipient> _EMailRecipients;
		
		/// <summary>
		/// A default EntityRef has no loaded or assigned value; the ServerProjectGuid setter relies
		/// on that state to allow direct key writes.
		/// </summary>
		private EntityRef<ServerProject> _ServerProject;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Partial methods with no implementing body are removed by the compiler, together with every
    /// call to them.
    /// </summary>
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnGuidChanging(System.Guid value);
    partial void OnGuidChanged();
    partial void OnMessageTypeChanging(byte value);
    partial void OnMessageTypeChanged();
    partial void OnServerProjectGuidChanging(System.Guid value);
    partial void OnServerProjectGuidChanged();
    partial void OnMessageXMLChanging(System.Xml.Linq.XElement value);
    partial void OnMessageXMLChanged();
    partial void OnSendDateChanging(System.Nullable<System.DateTime> value);
    partial void OnSendDateChanged();
    #endregion
		public EMailMessage()
		{
			// The callbacks fire when an item is added to or removed from a set, and they point
			// the item's EMailMessage back at this message or clear it.
			this._EMailAttachments = new EntitySet<EMailAttachment>(new Action<EMailAttachment>(this.attach_EMailAttachments), new Action<EMailAttachment>(this.detach_EMailAttachments));
			this._EMailQueues = new EntitySet<EMailQueue>(new Action<EMailQueue>(this.attach_EMailQueues), new Action<EMailQueue>(this.detach_EMailQueues));
			this._EMailRecipients = new EntitySet<EMailRecipient>(new Action<EMailRecipient>(this.attach_EMailRecipients), new Action<EMailRecipient>(this.detach_EMailRecipients));
			this._ServerProject = default(EntityRef<ServerProject>);
			OnCreated();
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
				// The equality test means that assigning the same value raises no events and runs
				// no hooks.
				if ((this._Guid != value))
				{
					this.OnGuidChanging(value);
					this.SendPropertyChanging();
					this._Guid = value;
					this.SendPropertyChanged("Guid");
					this.OnGuidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageType", DbType="TinyInt NOT NULL")]
		public byte MessageType
		{
			get
			{
				return this._MessageType;
			}
			set
			{
				if ((this._MessageType != value))
				{
					this.OnMessageTypeChanging(value);
					this.SendPropertyChanging();
					this._MessageType = value;
					this.SendPropertyChanged("MessageType");
					this.OnMessageTypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerProjectGuid", DbType="UniqueIdentifier NOT NULL")]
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
					// After the parent is loaded or assigned, a bare key change would disagree
					// with the reference, so LINQ to SQL throws; change the ServerProject property
					// instead.
					if (this._ServerProject.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnServerProjectGuidChanging(value);
					this.SendPropertyChanging();
					this._ServerProjectGuid = value;
					this.SendPropertyChanged("ServerProjectGuid");
					this.OnServerProjectGuidChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this XML column out of optimistic-concurrency checks on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageXML", DbType="Xml", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Xml.Linq.XElement MessageXML
		{
			get
			{
				return this._MessageXML;
			}
			set
			{
				// XElement does not overload !=, so this is a reference test: assigning a
				// different element with identical content still counts as a change.
				if ((this._MessageXML != value))
				{
					this.OnMessageXMLChanging(value);
					this.SendPropertyChanging();
					this._MessageXML = value;
					this.SendPropertyChanged("MessageXML");
					this.OnMessageXMLChanged();
				}
			}
		}
		
		/// <summary>
		/// SmallDateTime stores values only to the minute, so seconds are lost on a round trip
		/// through the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendDate", DbType="SmallDateTime")]
		public System.Nullable<System.DateTime> SendDate
		{
			get
			{
				return this._SendDate;
			}
			set
			{
				if ((this._SendDate != value))
				{
					this.OnSendDateChanging(value);
					this.SendPropertyChanging();
					this._SendDate = value;
					this.SendPropertyChanged("SendDate");
					this.OnSendDateChanged();
				}
			}
		}
		
		/// <summary>
		/// Children are matched where their EMailGuid equals this message's Guid.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EMailMessage_EMailAttachment", Storage="_EMailAttachments", ThisKey="Guid", OtherKey="EMailGuid")]
		public EntitySet<EMailAttachment> EMailAttachments
		{
			get
			{
				return this._EMailAttachments;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than the field, so the
				// attach and detach callbacks stay wired and fire for each item.
				this._EMailAttachments.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EMailMessage_EMailQueue", Storage="_EMailQueues", ThisKey="Guid", OtherKey="EMailGuid")]
		public EntitySet<EMailQueue> EMailQueues
		{
			get
			{
				return this._EMailQueues;
			}
			set
			{
				this._EMailQueues.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="EMailMessage_EMailRecipient", Storage="_EMailRecipients", ThisKey="Guid", OtherKey="EMailGuid")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_EMailMessage", Storage="_ServerProject", ThisKey="ServerProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				// The branch also runs when the value is unchanged but nothing has been loaded or
				// assigned yet. For example, a new message set to null has previousValue null, but
				// HasLoadedOrAssignedValue is false, so the reference is still marked as assigned
				// and the key is reset.
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove runs. If Remove calls back into
						// this setter with null, the values then match, the reference is already
						// assigned, and the branch does not run again.
						this._ServerProject.Entity = null;
						previousValue.EMailMessages.Remove(this);
					}
					this._ServerProject.Entity = value;
					if ((value != null))
					{
						// The reference is stored before Add, so a callback that assigns the same
						// parent back finds equal values and skips the branch.
						value.EMailMessages.Add(this);
						// The key is written to the field directly, which bypasses the throwing
						// ServerProjectGuid setter and its events.
						this._ServerProjectGuid = value.Guid;
					}
					else
					{
						this._ServerProjectGuid = default(System.Guid);
					}
					// Only ServerProject is named in PropertyChanged, although ServerProjectGuid
					// has changed as well.
					this.SendPropertyChanged("ServerProject");
				}
			}
		}

		#region INotifyPropertyChanging Members
		public event PropertyChangingEventHandler PropertyChanging;
		#endregion
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		/// <summary>
		/// This is virtual, so a derived class can change how change notice is raised. It always
		/// passes the shared empty-name args.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object is created for each call so that it can carry the changed property's
		/// name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Raising PropertyChanging first lets a change tracker record this message before the
		/// child's back-reference is set.
		/// </summary>
		private void attach_EMailAttachments(EMailAttachment entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = this;
		}
		
		private void detach_EMailAttachments(EMailAttachment entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = null;
		}
		
		private void attach_EMailQueues(EMailQueue entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = this;
		}
		
		private void detach_EMailQueues(EMailQueue entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = null;
		}
		
		private void attach_EMailRecipients(EMailRecipient entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = this;
		}
		
		private void detach_EMailRecipients(EMailRecipient entity)
		{
			this.SendPropertyChanging();
			entity.EMailMessage = null;
		}
	}

} 
#pragma warning restore 1591
