/*
 * Maps one row of the dbo.ServerProjectTranslationDoc table as a LINQ to SQL entity, keyed jointly
 * by ServerProjectGuid and Name. Every setter compares the new value with the stored one and, only
 * on a change, raises PropertyChanging before the field write and PropertyChanged after it, which
 * lets the change tracker record the original values. The ServerProject property keeps the object
 * link, the parent's ServerProjectTranslationDocs collection and the ServerProjectGuid key
 * consistent with each other.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace RentaZo.Networking.DAL
{
	[Table(Name="dbo.ServerProjectTranslationDoc")]
	public class ServerProjectTranslationDoc : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty name is reused for every changing notification, so
		/// listeners learn that something is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ServerProjectGuid;
		
		private string _Name;
		
		private System.Guid _UserSID;
		
		private string _OriginalPath;
		
		private string _ExportPath;
		
		private int _Flags;
		
		private EntityRef<ServerProject> _ServerProject;

		public ServerProjectTranslationDoc()
		{
			this._ServerProject = default(EntityRef<ServerProject>);
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerProjectGuid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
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
					// Once the parent reference has been loaded or assigned, the key may only
					// change by assigning ServerProject, so setting the key directly throws.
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
		
		/// <summary>
		/// Name and ServerProjectGuid together form the composite primary key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency check when an
		/// update is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserSID", DbType="UniqueIdentifier NOT NULL", UpdateCheck=global::System.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging();
					this._UserSID = value;
					this.SendPropertyChanged("UserSID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OriginalPath", DbType="NVarChar(255)", UpdateCheck=global::System.Data.Linq.Mapping.UpdateCheck.Never)]
		public string OriginalPath
		{
			get
			{
				return this._OriginalPath;
			}
			set
			{
				if ((this._OriginalPath != value))
				{
					this.SendPropertyChanging();
					this._OriginalPath = value;
					this.SendPropertyChanged("OriginalPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExportPath", DbType="NVarChar(255)", UpdateCheck=global::System.Data.Linq.Mapping.UpdateCheck.Never)]
		public string ExportPath
		{
			get
			{
				return this._ExportPath;
			}
			set
			{
				if ((this._ExportPath != value))
				{
					this.SendPropertyChanging();
					this._ExportPath = value;
					this.SendPropertyChanged("ExportPath");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Flags", DbType="Int NOT NULL", UpdateCheck=global::System.Data.Linq.Mapping.UpdateCheck.Never)]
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
					this.SendPropertyChanging();
					this._Flags = value;
					this.SendPropertyChanged("Flags");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectTranslationDoc", Storage="_ServerProject", ThisKey="ServerProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				// The unloaded case also passes, so assigning null to a never-loaded reference
				// still runs and resets the key.
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The old parent is detached first; this side's Entity is cleared before its
					// collection is updated, so the reference no longer points at it during the
					// removal.
					if ((previousValue != null))
					{
						this._ServerProject.Entity = null;
						previousValue.ServerProjectTranslationDocs.Remove(this);
					}
					this._ServerProject.Entity = value;
					// The foreign key is copied from the new parent; assigning null resets it to
					// Guid.Empty, the all-zero Guid.
					if ((value != null))
					{
						value.ServerProjectTranslationDocs.Add(this);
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
		
		/// <summary>
		/// Called before a field is overwritten; it does nothing when no handler is attached.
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
				// Unlike the changing event, this builds a new argument object on each call so
				// that it can carry the property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
