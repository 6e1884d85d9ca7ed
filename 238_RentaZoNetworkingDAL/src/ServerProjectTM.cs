/*
 * Maps a row of dbo.ServerProjectTM, keyed by the pair ServerProjectGuid and TMGuid. Only TMGuid
 * is backed by a reference, TranslationMemory. The TranslationMemory setter keeps TMGuid and the
 * memory's ServerProjectTMs collection in step, and TMGuid refuses hand edits once that reference
 * is loaded or assigned. ServerProjectGuid has no reference here, so its setter only raises the
 * usual hooks and events around the store.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ServerProjectTM")]
	public partial class ServerProjectTM : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One empty-named args object is reused for all PropertyChanging events.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Guid _ServerProjectGuid;
		
		private System.Guid _TMGuid;
		
		private bool _IsPrimary;
		
		private bool _HandledLocally;
		
		/// <summary>
		/// The only reference in this class; its HasLoadedOrAssignedValue flag decides whether
		/// TMGuid may be set directly.
		/// </summary>
		private EntityRef<TranslationMemory> _TranslationMemory;

        #region Extensibility Method Definitions
        partial void OnCreated();
        partial void OnServerProjectGuidChanging(System.Guid value);
        partial void OnServerProjectGuidChanged();
        partial void OnTMGuidChanging(System.Guid value);
        partial void OnTMGuidChanged();
        partial void OnIsPrimaryChanging(bool value);
        partial void OnIsPrimaryChanged();
        partial void OnHandledLocallyChanging(bool value);
        partial void OnHandledLocallyChanged();
        #endregion

		public ServerProjectTM()
		{
			this._TranslationMemory = default(EntityRef<TranslationMemory>);
			OnCreated();
		}
		
		/// <summary>
		/// Half of the composite key; there is no EntityRef behind it, so nothing else ever writes
		/// this field.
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
				// No foreign-key guard appears here, because no project reference exists to fall
				// out of step with.
				if ((this._ServerProjectGuid != value))
				{
					this.OnServerProjectGuidChanging(value);
					this.SendPropertyChanging();
					this._ServerProjectGuid = value;
					this.SendPropertyChanged("ServerProjectGuid");
					this.OnServerProjectGuidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TMGuid", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid TMGuid
		{
			get
			{
				return this._TMGuid;
			}
			set
			{
				if ((this._TMGuid != value))
				{
					// Once a TranslationMemory object is attached, changing TMGuid by hand throws
					// instead of letting key and reference disagree.
					if (this._TranslationMemory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnTMGuidChanging(value);
					this.SendPropertyChanging();
					this._TMGuid = value;
					this.SendPropertyChanged("TMGuid");
					this.OnTMGuidChanged();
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TranslationMemory_ServerProjectTM", Storage="_TranslationMemory", ThisKey="TMGuid", OtherKey="Guid", IsForeignKey=true)]
		public TranslationMemory TranslationMemory
		{
			get
			{
				return this._TranslationMemory.Entity;
			}
			set
			{
				TranslationMemory previousValue = this._TranslationMemory.Entity;
				// Also runs when the reference was never loaded or assigned, so a first null
				// assignment marks it assigned.
				if (((previousValue != value) 
							|| (this._TranslationMemory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Emptying the reference before Remove lets a collection callback that
						// nulls TranslationMemory stop at the check above rather than recurse.
						this._TranslationMemory.Entity = null;
						previousValue.ServerProjectTMs.Remove(this);
					}
					this._TranslationMemory.Entity = value;
					if ((value != null))
					{
						value.ServerProjectTMs.Add(this);
						// Written directly, because the TMGuid setter would throw now that the
						// reference is set. For example, assigning memory M with Guid m makes
						// TMGuid m and adds this row to M.ServerProjectTMs.
						this._TMGuid = value.Guid;
					}
					else
					{
						// Without a memory, TMGuid returns to default(Guid) while
						// ServerProjectGuid is left unchanged.
						this._TMGuid = default(System.Guid);
					}
					this.SendPropertyChanged("TranslationMemory");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Skipped when no handler is attached.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// New args per call name the property that changed.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
