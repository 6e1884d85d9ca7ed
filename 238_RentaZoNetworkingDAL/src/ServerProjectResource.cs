/*
 * Maps one row of the dbo.ServerProjectResources table to an object that LINQ to SQL can load,
 * track and save. Each column setter ignores an equal value. Otherwise it runs the partial
 * Changing hook, raises PropertyChanging, stores the field, raises PropertyChanged and runs the
 * Changed hook, so a tracking DataContext hears of the change before the field moves. The
 * ServerProject reference and the ServerProjectGuid column describe the same link. The reference
 * setter keeps the key and the project's ServerProjectResources collection in step, while the key
 * setter refuses edits once a reference is loaded or assigned.
 */
namespace RentaZo.Networking.DAL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServerProjectResources")]
	public partial class ServerProjectResource : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// nothing is allocated per change; listeners learn that the entity is about to change, not
		/// which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ServerProjectGuid;
		
		private System.Guid _ResourceGuid;
		
		private string _ObjectId;
		
		private string _ResourceTypeName;
		
		private int _Flags;
		
		private System.Guid _Guid;
		
		private bool _HandledLocally;
		
		/// <summary>
		/// Holds the related ServerProject; its HasLoadedOrAssignedValue flag decides whether
		/// ServerProjectGuid may still be set directly.
		/// </summary>
		private EntityRef<ServerProject> _ServerProject;

        #region Extensibility Method Definitions
        partial void OnCreated();
        partial void OnServerProjectGuidChanging(System.Guid value);
        partial void OnServerProjectGuidChanged();
        partial void OnResourceGuidChanging(System.Guid value);
        partial void OnResourceGuidChanged();
        partial void OnObjectIdChanging(string value);
        partial void OnObjectIdChanged();
        partial void OnResourceTypeNameChanging(string value);
        partial void OnResourceTypeNameChanged();
        partial void OnFlagsChanging(int value);
        partial void OnFlagsChanged();
        partial void OnGuidChanging(System.Guid value);
        partial void OnGuidChanged();
        partial void OnHandledLocallyChanging(bool value);
        partial void OnHandledLocallyChanged();
        #endregion

		public ServerProjectResource()
		{
			// Starts with no project loaded or assigned, so ServerProjectGuid can be set by hand
			// until the ServerProject property is used.
			this._ServerProject = default(EntityRef<ServerProject>);
			OnCreated();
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
					// Once a ServerProject object is attached, the key must follow that object, so
					// a hand edit throws instead of letting the two disagree. For example, after
					// project P is assigned, setting a different Guid throws, while setting P.Guid
					// again is stopped earlier by the equality check.
					if (this._ServerProject.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// The hook and PropertyChanging run before the store so that listeners can
					// still read the old value.
					this.OnServerProjectGuidChanging(value);
					this.SendPropertyChanging();
					this._ServerProjectGuid = value;
					this.SendPropertyChanged("ServerProjectGuid");
					this.OnServerProjectGuidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResourceGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid ResourceGuid
		{
			get
			{
				return this._ResourceGuid;
			}
			set
			{
				if ((this._ResourceGuid != value))
				{
					this.OnResourceGuidChanging(value);
					this.SendPropertyChanging();
					this._ResourceGuid = value;
					this.SendPropertyChanged("ResourceGuid");
					this.OnResourceGuidChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL the column takes no null; the setter itself accepts
		/// any string, including null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ObjectId", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string ObjectId
		{
			get
			{
				return this._ObjectId;
			}
			set
			{
				// String != compares by value, so assigning an equal string raises no events.
				if ((this._ObjectId != value))
				{
					this.OnObjectIdChanging(value);
					this.SendPropertyChanging();
					this._ObjectId = value;
					this.SendPropertyChanged("ObjectId");
					this.OnObjectIdChanged();
				}
			}
		}
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResourceTypeName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string ResourceTypeName
		{
			get
			{
				return this._ResourceTypeName;
			}
			set
			{
				if ((this._ResourceTypeName != value))
				{
					this.OnResourceTypeNameChanging(value);
					this.SendPropertyChanging();
					this._ResourceTypeName = value;
					this.SendPropertyChanged("ResourceTypeName");
					this.OnResourceTypeNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flags", DbType="Int NOT NULL")]
		public int Flags
		{
			get
			{
				return this._Flags;
			}
			set
			{
				if ((this._Flags != value))
				{
					this.OnFlagsChanging(value);
					this.SendPropertyChanging();
					this._Flags = value;
					this.SendPropertyChanged("Flags");
					this.OnFlagsChanged();
				}
			}
		}
		
		/// <summary>
		/// The primary key is generated by the database; AutoSync.OnInsert makes LINQ to SQL read
		/// the stored value back into _Guid after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Guid", AutoSync=AutoSync.OnInsert, DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.OnGuidChanging(value);
					this.SendPropertyChanging();
					this._Guid = value;
					this.SendPropertyChanged("Guid");
					this.OnGuidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HandledLocally", DbType="Bit NOT NULL")]
		public bool HandledLocally
		{
			get
			{
				return this._HandledLocally;
			}
			set
			{
				if ((this._HandledLocally != value))
				{
					this.OnHandledLocallyChanging(value);
					this.SendPropertyChanging();
					this._HandledLocally = value;
					this.SendPropertyChanged("HandledLocally");
					this.OnHandledLocallyChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectResource", Storage="_ServerProject", ThisKey="ServerProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				// Also runs when the reference was never loaded or assigned, so assigning null to
				// a new entity still marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove means that a callback from the
						// collection that sets ServerProject to null finds it already null and
						// assigned, and it stops at the check above instead of recursing.
						this._ServerProject.Entity = null;
						previousValue.ServerProjectResources.Remove(this);
					}
					this._ServerProject.Entity = value;
					if ((value != null))
					{
						value.ServerProjectResources.Add(this);
						// Writes the field directly, because the ServerProjectGuid setter would
						// now throw with the reference assigned; assigning project P with Guid g
						// leaves ServerProjectGuid equal to g and this row in
						// P.ServerProjectResources.
						this._ServerProjectGuid = value.Guid;
					}
					else
					{
						// With no project, the key falls back to default(Guid).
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
				// Raised only when a handler is attached; a null event would otherwise throw.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Unlike the changing event, each call builds new args carrying the property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
