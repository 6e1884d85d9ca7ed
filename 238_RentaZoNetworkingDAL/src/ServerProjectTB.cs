/*
 * Maps a row of dbo.ServerProjectTB, a link row whose primary key is the pair ServerProjectGuid
 * and TBGuid. Each half of the key is also a foreign key with a matching reference, ServerProject
 * and Termbase. Each reference setter moves this row from the old parent's ServerProjectTBs
 * collection to the new one and copies the parent's Guid into the key field. Each key setter
 * throws once its reference has been loaded or assigned. Column setters follow the same order
 * throughout: ignore equal values, Changing hook, PropertyChanging, store, PropertyChanged,
 * Changed hook.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServerProjectTB")]
	public partial class ServerProjectTB : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single empty-named args object is reused for every PropertyChanging event, so no
		/// allocation happens per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ServerProjectGuid;
		
		private System.Guid _TBGuid;
		
		private bool _IsPrimary;
		
		private bool _HandledLocally;
		
		/// <summary>
		/// Lazily held Termbase; HasLoadedOrAssignedValue guards hand edits of TBGuid.
		/// </summary>
		private EntityRef<Termbase> _Termbase;
		
		/// <summary>
		/// Lazily held ServerProject; HasLoadedOrAssignedValue guards hand edits of
		/// ServerProjectGuid.
		/// </summary>
		private EntityRef<ServerProject> _ServerProject;

        #region Extensibility Method Definitions
        partial void OnCreated();
        partial void OnServerProjectGuidChanging(System.Guid value);
        partial void OnServerProjectGuidChanged();
        partial void OnTBGuidChanging(System.Guid value);
        partial void OnTBGuidChanged();
        partial void OnIsPrimaryChanging(bool value);
        partial void OnIsPrimaryChanged();
        partial void OnHandledLocallyChanging(bool value);
        partial void OnHandledLocallyChanged();
        #endregion

		public ServerProjectTB()
		{
			this._Termbase = default(EntityRef<Termbase>);
			this._ServerProject = default(EntityRef<ServerProject>);
			OnCreated();
		}
		
		/// <summary>
		/// Together with TBGuid this forms the composite primary key, so one project and termbase
		/// pair identifies one row.
		/// </summary>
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
					// A hand edit after the project object is attached would split the key from
					// the reference, so it throws ForeignKeyReferenceAlreadyHasValueException.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TBGuid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid TBGuid
        {
			get
			{
				return this._TBGuid;
			}
			set
			{
				if ((this._TBGuid != value))
				{
					// The same guard applies to the termbase half of the key, tied to _Termbase
					// rather than _ServerProject.
					if (this._Termbase.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnTBGuidChanging(value);
					this.SendPropertyChanging();
					this._TBGuid = value;
					this.SendPropertyChanged("TBGuid");
					this.OnTBGuidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPrimary", DbType="Bit NOT NULL")]
		public bool IsPrimary
		{
			get
			{
				return this._IsPrimary;
			}
			set
			{
				if ((this._IsPrimary != value))
				{
					this.OnIsPrimaryChanging(value);
					this.SendPropertyChanging();
					this._IsPrimary = value;
					this.SendPropertyChanged("IsPrimary");
					this.OnIsPrimaryChanged();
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Termbase_ServerProjectTB", Storage="_Termbase", ThisKey="TBGuid", OtherKey="Guid", IsForeignKey=true)]
		public Termbase Termbase
		{
			get
			{
				return this._Termbase.Entity;
			}
			set
			{
				Termbase previousValue = this._Termbase.Entity;
				// Also runs when the reference was never loaded or assigned, so a first assignment
				// of null still counts as assigned.
				if (((previousValue != value) 
							|| (this._Termbase.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is emptied before Remove, so a collection callback that
						// sets Termbase to null meets an already null, assigned reference and
						// stops at the check above.
						this._Termbase.Entity = null;
						previousValue.ServerProjectTBs.Remove(this);
					}
					this._Termbase.Entity = value;
					if ((value != null))
					{
						value.ServerProjectTBs.Add(this);
						// The field is written directly because the TBGuid setter would throw now
						// that the reference is set. For example, assigning termbase T with Guid t
						// makes TBGuid t and adds this row to T.ServerProjectTBs.
						this._TBGuid = value.Guid;
					}
					else
					{
						// Detaching the termbase resets TBGuid to default(Guid).
						this._TBGuid = default(System.Guid);
					}
					this.SendPropertyChanged("Termbase");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_ServerProjectTB", Storage="_ServerProject", ThisKey="ServerProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ServerProject.Entity = null;
						// The ServerProject side mirrors the Termbase side, but uses the project's
						// own ServerProjectTBs collection.
						previousValue.ServerProjectTBs.Remove(this);
					}
					this._ServerProject.Entity = value;
					if ((value != null))
					{
						value.ServerProjectTBs.Add(this);
						// Bypasses the guarded ServerProjectGuid setter for the same reason as
						// TBGuid above.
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
				// Sends the shared empty-named args; nothing happens when no handler is attached.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Each call allocates new args carrying the changed property's name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
