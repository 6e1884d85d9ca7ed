/*
 * Maps one row of the dbo.Document table to an object for LINQ to SQL and keeps change tracking
 * and the two related entities in step. Every column property setter does the same thing: it
 * returns early when the value is unchanged, and otherwise calls the partial Changing hook, raises
 * PropertyChanging, writes the field, raises PropertyChanged with the property name and calls the
 * partial Changed hook. The DocSegments collection calls back into attach_DocSegments and
 * detach_DocSegments, so each segment's Document reference follows its membership. The
 * ServerProject reference and the ProjectGuid column hold the same link, and the ServerProject
 * setter is what keeps them consistent.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Document")]
	public partial class Document : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event, so
		/// no property setter allocates. As a result, listeners learn only that something on this
		/// object is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		/// <summary>
		/// Backing field for the identity primary key. Until an insert has been submitted, it holds
		/// whatever was assigned, which is zero on a new object.
		/// </summary>
		private int _DocumentID;
		
		private string _Name;

        private bool _IsView;
		
		private int _NumOfRows;
		
		private System.Data.Linq.Binary _DocData;
		
		private System.Nullable<int> _DocTimeStamp;
		
		private System.Nullable<int> _ImportTimeStamp;

        private int _ConfirmedCount;

        private int _ProofreadCount;

        /// <summary>
        /// Foreign-key value for the owning ServerProject. The ServerProject setter writes this
        /// field directly so that it stays equal to the referenced project's Guid.
        /// </summary>
        private System.Guid _ProjectGuid;
		
		private System.Nullable<byte> _DocumentStatus;
		
		private string _TargetLang;
		
		private System.Nullable<System.Guid> _TranslatorID;
		
		private System.Nullable<System.DateTime> _TranslatorDeadline;
		
		private System.Nullable<System.Guid> _Reviewer1ID;
		
		private System.Nullable<System.DateTime> _Reviewer1Deadline;
		
		private System.Nullable<System.Guid> _Reviewer2ID;
		
		private System.Nullable<System.DateTime> _Reviewer2Deadline;
		
		private string _OriginalPath;
		
		private string _ExportPath;

        private int _Flags;

        private System.Guid _DocumentGuid;
		
		private System.Nullable<byte> _TranslatorHoStatus;
		
		private System.Nullable<byte> _Reviewer1HoStatus;
		
		private System.Nullable<byte> _Reviewer2HoStatus;
		
		/// <summary>
		/// Child segments whose DocumentID matches this document's DocumentID. The set is created
		/// in the constructor with the attach and detach callbacks wired in.
		/// </summary>
		private EntitySet<DocSegment> _DocSegments;
		
		/// <summary>
		/// Single reference to the owning project. While it has no loaded or assigned value,
		/// ProjectGuid may still be set on its own.
		/// </summary>
		private EntityRef<ServerProject> _ServerProject;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// These partial hooks are optional. Any hook with no implementing declaration in another part
    /// of the class is removed along with its calls, so a setter then only compares, notifies and
    /// stores.
    /// </summary>
    partial void OnLoaded();
    /// <summary>
    /// LINQ to SQL calls this during SubmitChanges with the pending insert, update or delete.
    /// OnLoaded runs after a row has been read into a new instance.
    /// </summary>
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnDocumentIDChanging(int value);
    partial void OnDocumentIDChanged();
    partial void OnNameChanging(string value);
    partial void OnNameChanged();
    partial void OnIsViewChanging(bool value);
    partial void OnIsViewChanged();
    partial void OnNumOfRowsChanging(int value);
    partial void OnNumOfRowsChanged();
    partial void OnDocDataChanging(System.Data.Linq.Binary value);
    partial void OnDocDataChanged();
    partial void OnDocTimeStampChanging(System.Nullable<int> value);
    partial void OnDocTimeStampChanged();
    partial void OnImportTimeStampChanging(System.Nullable<int> value);
    partial void OnImportTimeStampChanged();
    partial void OnConfirmedCountChanging(int value);
    partial void OnConfirmedCountChanged();
    partial void OnProofreadCountChanging(int value);
    partial void OnProofreadCountChanged();
    partial void OnProjectGuidChanging(System.Guid value);
    partial void OnProjectGuidChanged();
    partial void OnDocumentStatusChanging(System.Nullable<byte> value);
    partial void OnDocumentStatusChanged();
    partial void OnTargetLangChanging(string value);
    partial void OnTargetLangChanged();
    partial void OnTranslatorIDChanging(System.Nullable<System.Guid> value);
    partial void OnTranslatorIDChanged();
    partial void OnTranslatorDeadlineChanging(System.Nullable<System.DateTime> value);
    partial void OnTranslatorDeadlineChanged();
    partial void OnReviewer1IDChanging(System.Nullable<System.Guid> value);
    partial void OnReviewer1IDChanged();
    partial void OnReviewer1DeadlineChanging(System.Nullable<System.DateTime> value);
    partial void OnReviewer1DeadlineChanged();
    partial void OnReviewer2IDChanging(System.Nullable<System.Guid> value);
    partial void OnReviewer2IDChanged();
    partial void OnReviewer2DeadlineChanging(System.Nullable<System.DateTime> value);
    partial void OnReviewer2DeadlineChanged();
    partial void OnOriginalPathChanging(string value);
    partial void OnOriginalPathChanged();
    partial void OnExportPathChanging(string value);
    partial void OnExportPathChanged();
    partial void OnFlagsChanging(int value);
    partial void OnFlagsChanged();
    partial void OnDocumentGuidChanging(System.Guid value);
    partial void OnDocumentGuidChanged();
    partial void OnTranslatorHoStatusChanging(System.Nullable<byte> value);
    partial void OnTranslatorHoStatusChanged();
    partial void OnReviewer1HoStatusChanging(System.Nullable<byte> value);
    partial void OnReviewer1HoStatusChanged();
    partial void OnReviewer2HoStatusChanging(System.Nullable<byte> value);
    partial void OnReviewer2HoStatusChanged();
    #endregion
		
		/// <summary>
		/// Instances come from user code or from the DataContext when it reads rows. In both cases
		/// the association containers must exist before any property or association is touched.
		/// </summary>
		public Document()
		{
			this._DocSegments = new EntitySet<DocSegment>(new Action<DocSegment>(this.attach_DocSegments), new Action<DocSegment>(this.detach_DocSegments));
			// A default EntityRef reports no loaded or assigned value, which is the state the
			// ProjectGuid setter checks before it allows a change.
			this._ServerProject = default(EntityRef<ServerProject>);
			OnCreated();
		}
		
		/// <summary>
		/// The database generates the value. AutoSync.OnInsert makes LINQ to SQL read the new
		/// identity back into _DocumentID after the insert, so code should not rely on the value
		/// before SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int DocumentID
		{
			get
			{
				return this._DocumentID;
			}
			set
			{
				// The equality guard keeps redundant assignments from raising events or marking
				// the entity as modified.
				if ((this._DocumentID != value))
				{
					this.OnDocumentIDChanging(value);
					// PropertyChanging must fire before the field is written, because the change
					// tracker uses it to capture the original values that are later compared on
					// update.
					this.SendPropertyChanging();
					this._DocumentID = value;
					this.SendPropertyChanged("DocumentID");
					this.OnDocumentIDChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column. A null Name is accepted here but will be
		/// rejected when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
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
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_IsView", DbType = "Bit NOT NULL")]
        public bool IsView
        {
            get
            {
                return this._IsView;
            }
            set
            {
                if ((this._IsView != value))
                {
                    this.OnIsViewChanging(value);
                    this.SendPropertyChanging();
                    this._IsView = value;
                    this.SendPropertyChanged("IsView");
                    this.OnIsViewChanged();
                }
            }
        }
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NumOfRows", DbType="Int NOT NULL")]
		public int NumOfRows
		{
			get
			{
				return this._NumOfRows;
			}
			set
			{
				if ((this._NumOfRows != value))
				{
					this.OnNumOfRowsChanging(value);
					this.SendPropertyChanging();
					this._NumOfRows = value;
					this.SendPropertyChanged("NumOfRows");
					this.OnNumOfRowsChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this large image column out of the optimistic-concurrency
		/// comparison on update, so a concurrent change to DocData alone does not cause a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocData", DbType="Image", CanBeNull=true, UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary DocData
		{
			get
			{
				return this._DocData;
			}
			set
			{
				if ((this._DocData != value))
				{
					this.OnDocDataChanging(value);
					this.SendPropertyChanging();
					this._DocData = value;
					this.SendPropertyChanged("DocData");
					this.OnDocDataChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocTimeStamp", DbType="Int")]
		public System.Nullable<int> DocTimeStamp
		{
			get
			{
				return this._DocTimeStamp;
			}
			set
			{
				// Lifted nullable comparison: null and null count as equal, and null against any
				// number counts as a change, so clearing the value still raises both events.
				if ((this._DocTimeStamp != value))
				{
					this.OnDocTimeStampChanging(value);
					this.SendPropertyChanging();
					this._DocTimeStamp = value;
					this.SendPropertyChanged("DocTimeStamp");
					this.OnDocTimeStampChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportTimeStamp", DbType="Int")]
		public System.Nullable<int> ImportTimeStamp
		{
			get
			{
				return this._ImportTimeStamp;
			}
			set
			{
				if ((this._ImportTimeStamp != value))
				{
					this.OnImportTimeStampChanging(value);
					this.SendPropertyChanging();
					this._ImportTimeStamp = value;
					this.SendPropertyChanged("ImportTimeStamp");
					this.OnImportTimeStampChanged();
				}
			}
		}

        /// <summary>
        /// Non-nullable count stored as a NOT NULL integer. A new object starts at zero unless it
        /// is set before insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ConfirmedCount", DbType = "Int NOT NULL")]
        public int ConfirmedCount
        {
            get
            {
                return this._ConfirmedCount;
            }
            set
            {
                if ((this._ConfirmedCount != value))
                {
                    this.OnConfirmedCountChanging(value);
                    this.SendPropertyChanging();
                    this._ConfirmedCount = value;
                    this.SendPropertyChanged("ConfirmedCount");
                    this.OnConfirmedCountChanged();
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ProofreadCount", DbType = "Int NOT NULL")]
        public int ProofreadCount
        {
            get
            {
                return this._ProofreadCount;
            }
            set
            {
                if ((this._ProofreadCount != value))
                {
                    this.OnProofreadCountChanging(value);
                    this.SendPropertyChanging();
                    this._ProofreadCount = value;
                    this.SendPropertyChanged("ProofreadCount");
                    this.OnProofreadCountChanged();
                }
            }
        }
		
		/// <summary>
		/// Setting this directly is allowed only while ServerProject has not been loaded or
		/// assigned. After that, the project has to be changed through the ServerProject property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProjectGuid", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid ProjectGuid
		{
			get
			{
				return this._ProjectGuid;
			}
			set
			{
				if ((this._ProjectGuid != value))
				{
					// This prevents the foreign key from disagreeing with an already loaded or
					// assigned ServerProject. It throws even when the new Guid matches another
					// existing project.
					if (this._ServerProject.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnProjectGuidChanging(value);
					this.SendPropertyChanging();
					this._ProjectGuid = value;
					this.SendPropertyChanged("ProjectGuid");
					this.OnProjectGuidChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable tiny integer. Null is distinct from every byte value and passes through the
		/// setter as a real change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentStatus", DbType="TinyInt")]
		public System.Nullable<byte> DocumentStatus
		{
			get
			{
				return this._DocumentStatus;
			}
			set
			{
				if ((this._DocumentStatus != value))
				{
					this.OnDocumentStatusChanging(value);
					this.SendPropertyChanging();
					this._DocumentStatus = value;
					this.SendPropertyChanged("DocumentStatus");
					this.OnDocumentStatusChanged();
				}
			}
		}
		
		/// <summary>
		/// Non-null string limited by the column to ten characters. Longer values are stored in the
		/// object without complaint, and the limit applies only when saving.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TargetLang", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string TargetLang
		{
			get
			{
				return this._TargetLang;
			}
			set
			{
				if ((this._TargetLang != value))
				{
					this.OnTargetLangChanging(value);
					this.SendPropertyChanging();
					this._TargetLang = value;
					this.SendPropertyChanged("TargetLang");
					this.OnTargetLangChanged();
				}
			}
		}
		
		/// <summary>
		/// Optional assignee identifier. Null means no translator is recorded; no association
		/// object is mapped for it here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TranslatorID", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> TranslatorID
		{
			get
			{
				return this._TranslatorID;
			}
			set
			{
				if ((this._TranslatorID != value))
				{
					this.OnTranslatorIDChanging(value);
					this.SendPropertyChanging();
					this._TranslatorID = value;
					this.SendPropertyChanged("TranslatorID");
					this.OnTranslatorIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TranslatorDeadline", DbType="DateTime")]
		public System.Nullable<System.DateTime> TranslatorDeadline
		{
			get
			{
				return this._TranslatorDeadline;
			}
			set
			{
				if ((this._TranslatorDeadline != value))
				{
					this.OnTranslatorDeadlineChanging(value);
					this.SendPropertyChanging();
					this._TranslatorDeadline = value;
					this.SendPropertyChanged("TranslatorDeadline");
					this.OnTranslatorDeadlineChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer1ID", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> Reviewer1ID
		{
			get
			{
				return this._Reviewer1ID;
			}
			set
			{
				if ((this._Reviewer1ID != value))
				{
					this.OnReviewer1IDChanging(value);
					this.SendPropertyChanging();
					this._Reviewer1ID = value;
					this.SendPropertyChanged("Reviewer1ID");
					this.OnReviewer1IDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer1Deadline", DbType="DateTime")]
		public System.Nullable<System.DateTime> Reviewer1Deadline
		{
			get
			{
				return this._Reviewer1Deadline;
			}
			set
			{
				if ((this._Reviewer1Deadline != value))
				{
					this.OnReviewer1DeadlineChanging(value);
					this.SendPropertyChanging();
					this._Reviewer1Deadline = value;
					this.SendPropertyChanged("Reviewer1Deadline");
					this.OnReviewer1DeadlineChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer2ID", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> Reviewer2ID
		{
			get
			{
				return this._Reviewer2ID;
			}
			set
			{
				if ((this._Reviewer2ID != value))
				{
					this.OnReviewer2IDChanging(value);
					this.SendPropertyChanging();
					this._Reviewer2ID = value;
					this.SendPropertyChanged("Reviewer2ID");
					this.OnReviewer2IDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer2Deadline", DbType="DateTime")]
		public System.Nullable<System.DateTime> Reviewer2Deadline
		{
			get
			{
				return this._Reviewer2Deadline;
			}
			set
			{
				if ((this._Reviewer2Deadline != value))
				{
					this.OnReviewer2DeadlineChanging(value);
					this.SendPropertyChanging();
					this._Reviewer2Deadline = value;
					this.SendPropertyChanged("Reviewer2Deadline");
					this.OnReviewer2DeadlineChanged();
				}
			}
		}
		
		/// <summary>
		/// Paths of up to 1024 characters that may be null. The setter's comparison is ordinal
		/// string equality, so changing only the letter case counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OriginalPath", DbType="NVarChar(1024)")]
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
					this.OnOriginalPathChanging(value);
					this.SendPropertyChanging();
					this._OriginalPath = value;
					this.SendPropertyChanged("OriginalPath");
					this.OnOriginalPathChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExportPath", DbType="NVarChar(1024)")]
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
					this.OnExportPathChanging(value);
					this.SendPropertyChanging();
					this._ExportPath = value;
					this.SendPropertyChanged("ExportPath");
					this.OnExportPathChanged();
				}
			}
		}

        /// <summary>
        /// Plain integer column. The setter treats any different int as a change and gives its bits
        /// no meaning of its own.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Flags", DbType = "Int NOT NULL")]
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
        /// Unlike DocumentID, this column is neither generated nor a key, so a new document keeps
        /// Guid.Empty unless a value is assigned before insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DocumentGuid", DbType = "UniqueIdentifier NOT NULL")]
        public System.Guid DocumentGuid
        {
            get
            {
                return this._DocumentGuid;
            }
            set
            {
                if ((this._DocumentGuid != value))
                {
                    this.OnDocumentGuidChanging(value);
                    this.SendPropertyChanging();
                    this._DocumentGuid = value;
                    this.SendPropertyChanged("DocumentGuid");
                    this.OnDocumentGuidChanged();
                }
            }
        }
		
		/// <summary>
		/// Same nullable tiny-integer pattern as DocumentStatus. The three status properties are
		/// independent of one another and of the ID and deadline fields.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TranslatorHoStatus", DbType="TinyInt")]
		public System.Nullable<byte> TranslatorHoStatus
		{
			get
			{
				return this._TranslatorHoStatus;
			}
			set
			{
				if ((this._TranslatorHoStatus != value))
				{
					this.OnTranslatorHoStatusChanging(value);
					this.SendPropertyChanging();
					this._TranslatorHoStatus = value;
					this.SendPropertyChanged("TranslatorHoStatus");
					this.OnTranslatorHoStatusChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer1HoStatus", DbType="TinyInt")]
		public System.Nullable<byte> Reviewer1HoStatus
		{
			get
			{
				return this._Reviewer1HoStatus;
			}
			set
			{
				if ((this._Reviewer1HoStatus != value))
				{
					this.OnReviewer1HoStatusChanging(value);
					this.SendPropertyChanging();
					this._Reviewer1HoStatus = value;
					this.SendPropertyChanged("Reviewer1HoStatus");
					this.OnReviewer1HoStatusChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer2HoStatus", DbType="TinyInt")]
		public System.Nullable<byte> Reviewer2HoStatus
		{
			get
			{
				return this._Reviewer2HoStatus;
			}
			set
			{
				if ((this._Reviewer2HoStatus != value))
				{
					this.OnReviewer2HoStatusChanging(value);
					this.SendPropertyChanging();
					this._Reviewer2HoStatus = value;
					this.SendPropertyChanged("Reviewer2HoStatus");
					this.OnReviewer2HoStatusChanged();
				}
			}
		}
		
		/// <summary>
		/// The association links ThisKey DocumentID to the segment's DocumentID. Segments are
		/// loaded or assigned through this set, not queried by hand.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Document_DocSegment", Storage="_DocSegments", ThisKey="DocumentID", OtherKey="DocumentID")]
		public EntitySet<DocSegment> DocSegments
		{
			get
			{
				return this._DocSegments;
			}
			set
			{
				// Assign replaces the set's contents with the given entities. Removing or adding
				// entities this way passes them through the detach and attach callbacks.
				this._DocSegments.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as holding the key. Assigning a project here is the
		/// supported way to change ProjectGuid once the reference has a value.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ServerProject_Document", Storage="_ServerProject", ThisKey="ProjectGuid", OtherKey="Guid", IsForeignKey=true)]
		public ServerProject ServerProject
		{
			get
			{
				return this._ServerProject.Entity;
			}
			set
			{
				ServerProject previousValue = this._ServerProject.Entity;
				// The setter goes on either when the target differs or when the reference has
				// never been loaded or assigned. That way, even a first assignment of null marks
				// the reference as assigned.
				if (((previousValue != value) 
							|| (this._ServerProject.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the document is removed from the old
						// project's Documents. If that removal sets this document's ServerProject
						// again, the setter then sees null with an assigned value, does nothing
						// and so avoids a loop.
						this._ServerProject.Entity = null;
						previousValue.Documents.Remove(this);
					}
					this._ServerProject.Entity = value;
					if ((value != null))
					{
						value.Documents.Add(this);
						// The field is written directly because the ProjectGuid setter would throw
						// now that the reference is assigned. As a result, no ProjectGuid hooks or
						// ProjectGuid-named events fire for this change.
						this._ProjectGuid = value.Guid;
					}
					else
					{
						// Clearing the project stores Guid.Empty in the non-nullable key. Saving
						// in that state leaves a key that matches no project unless the document
						// is deleted or reassigned.
						this._ProjectGuid = default(System.Guid);
					}
					this.SendPropertyChanged("ServerProject");
				}
			}
		}

        #region Abandoned
        public void test()
        {
            Document doc = new Document();
            doc.MarkPropChanged(doc_ => doc_.Reviewer1ID);
        }

        public void MarkPropChanged<TResult>(System.Linq.Expressions.Expression<Func<Document, TResult>> propSelector)
        {
            string name = ((MemberExpression)(propSelector.Body)).Member.Name;
            this.SendPropertyChanged(name);
        }
        #endregion

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual so that a derived class can change how notifications go out. With no subscriber,
		/// it does nothing.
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
				// A new args object carrying the property name is created on each change, unlike
				// the shared empty one used for PropertyChanging.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The EntitySet calls this when a segment is added. The change is announced first, then
		/// the segment's back-reference points here so both sides agree.
		/// </summary>
		private void attach_DocSegments(DocSegment entity)
		{
			this.SendPropertyChanging();
			entity.Document = this;
		}
		
		private void detach_DocSegments(DocSegment entity)
		{
			this.SendPropertyChanging();
			// This runs when a segment leaves the set, and clears the segment's back-reference to
			// this document.
			entity.Document = null;
		}
	}

}
#pragma warning restore 1591
