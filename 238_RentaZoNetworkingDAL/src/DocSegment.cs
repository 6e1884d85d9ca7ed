/*
 * Maps one row of dbo.DocSegment, a numbered chunk of binary data that belongs to a document, for
 * LINQ to SQL. The setters raise PropertyChanging before a value changes and PropertyChanged
 * after, so a tracking DataContext can record the original value. The Document association keeps
 * the DocumentID key and the parent document's DocSegments collection in step.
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
	[Table(Name="dbo.DocSegment")]
	public partial class DocSegment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is enough, because PropertyChanging is
		/// raised only as a before-edit signal and never names the property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _DocSegId;
		
		private int _DocumentID;
		
		private int _Seq;
		
		private System.Data.Linq.Binary _SegData;

		private EntityRef<Document> _Document;
		
		#region Extensibility Method Definitions
		partial void OnCreated();
		#endregion
		
		#region Constructors

		public DocSegment()
		{
			this._Document = default(EntityRef<Document>);
			OnCreated();
		}
		#endregion
		
		/// <summary>
		/// AutoSync.OnInsert reads the IDENTITY value back after insert, so after SubmitChanges
		/// this field holds the key the database assigned.
		/// </summary>
		[Column(Storage="_DocSegId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int DocSegId
		{
			get
			{
				return this._DocSegId;
			}
			set
			{
				if ((this._DocSegId != value))
				{
					this.SendPropertyChanging();
					this._DocSegId = value;
					this.SendPropertyChanged("DocSegId");
				}
			}
		}
		
		[Column(Storage="_DocumentID", DbType="Int NOT NULL")]
		public int DocumentID
		{
			get
			{
				return this._DocumentID;
			}
			set
			{
				if ((this._DocumentID != value))
				{
					// Once the Document reference is loaded or assigned, the raw key may no longer
					// change on its own. Otherwise the key and the reference could point at
					// different documents.
					if (this._Document.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DocumentID = value;
					this.SendPropertyChanged("DocumentID");
				}
			}
		}
		
		[Column(Storage="_Seq", DbType="Int NOT NULL")]
		public int Seq
		{
			get
			{
				return this._Seq;
			}
			set
			{
				if ((this._Seq != value))
				{
					this.SendPropertyChanging();
					this._Seq = value;
					this.SendPropertyChanged("Seq");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this Image column out of the optimistic-concurrency WHERE
		/// clause, so large payloads are not compared on update.
		/// </summary>
		[Column(Storage="_SegData", DbType="Image", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary SegData
		{
			get
			{
				return this._SegData;
			}
			set
			{
				if ((this._SegData != value))
				{
					this.SendPropertyChanging();
					this._SegData = value;
					this.SendPropertyChanged("SegData");
				}
			}
		}
		
		[Association(Name="Document_DocSegment", Storage="_Document", ThisKey="DocumentID", OtherKey="DocumentID", IsForeignKey=true)]
		public Document Document
		{
			get
			{
				return this._Document.Entity;
			}
			set
			{
				Document previousValue = this._Document.Entity;
				// The second test lets a first assignment proceed even when the value equals the
				// still-unloaded default.
				if (((previousValue != value) 
							|| (this._Document.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. Any call back into this setter
						// with null then sees null == null on a loaded reference and does nothing.
						this._Document.Entity = null;
						previousValue.DocSegments.Remove(this);
					}
					this._Document.Entity = value;
					if ((value != null))
					{
						value.DocSegments.Add(this);
						// The foreign key is copied from the new parent, for example 42 when
						// value.DocumentID is 42. A null parent resets it to 0.
						this._DocumentID = value.DocumentID;
					}
					else
					{
						this._DocumentID = default(int);
					}
					this.SendPropertyChanged("Document");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field is written, so the change tracker can snapshot the old state.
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
	}
}
