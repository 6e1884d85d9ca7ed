/*
 * Holds one row of a result set that LINQ to SQL fills by matching the column names in each
 * ColumnAttribute. The class has no table mapping, raises no change events and has no hooks, so it
 * is a plain carrier of values. A row describes a document: its name and target language, a
 * status, row and progress counts, three matching groups of ID, deadline, name and status, two
 * paths, a flags value and the document's Guid. Every setter stores its value only when it differs
 * from the current one, which has no effect beyond skipping a redundant write.
 */
#pragma warning disable 1591

namespace RentaZo.Networking.DAL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// The class is not partial, so every member lives here.
	/// </summary>
	public class ListServerProjectTranslationDocsResult
	{
		
		private string _Name;
		
		private string _TargetLang;
		
		private System.Nullable<byte> _DocumentStatus;
		
		/// <summary>
		/// Non-nullable int fields start at 0 on a new instance until they are filled.
		/// </summary>
		private int _NumOfRows;
		
		private int _ConfirmedCount;
		
		private int _ProofreadCount;
		
		private System.Nullable<System.Guid> _TranslatorID;
		
		private System.Nullable<System.DateTime> _TranslatorDeadline;
		
		private string _TranslatorName;
		
		private System.Nullable<byte> _TranslatorHoStatus;
		
		private System.Nullable<System.Guid> _Reviewer1ID;
		
		private System.Nullable<System.DateTime> _Reviewer1Deadline;
		
		private string _Reviewer1Name;
		
		private System.Nullable<byte> _Reviewer1HoStatus;
		
		private System.Nullable<System.Guid> _Reviewer2ID;
		
		private System.Nullable<System.DateTime> _Reviewer2Deadline;
		
		private string _Reviewer2Name;
		
		private System.Nullable<byte> _Reviewer2HoStatus;
		
		private string _OriginalPath;
		
		private string _ExportPath;
		
		private int _Flags;
		
		private System.Guid _DocumentGuid;
		
		/// <summary>
		/// The parameterless constructor is needed so that the materializer can create an instance
		/// and then set each mapped property.
		/// </summary>
		public ListServerProjectTranslationDocsResult()
		{
		}
		
		/// <summary>
		/// CanBeNull=false is declared only in the mapping; the setter itself accepts null.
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
				// There are no events or hooks here, so the inequality test guards nothing but the
				// assignment.
				if ((this._Name != value))
				{
					this._Name = value;
				}
			}
		}
		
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
					this._TargetLang = value;
				}
			}
		}
		
		/// <summary>
		/// The nullable byte holds null when the column value is null, unlike the NOT NULL int
		/// columns below.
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
					this._DocumentStatus = value;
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
					this._NumOfRows = value;
				}
			}
		}
		
		/// <summary>
		/// This has the same non-null int mapping as NumOfRows; the code does not relate the two
		/// counts.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfirmedCount", DbType="Int NOT NULL")]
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
					this._ConfirmedCount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProofreadCount", DbType="Int NOT NULL")]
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
					this._ProofreadCount = value;
				}
			}
		}
		
		/// <summary>
		/// The nullable Guid is null when the row carries no value for this column.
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
					this._TranslatorID = value;
				}
			}
		}
		
		/// <summary>
		/// The column maps as DateTime, not SmallDateTime, so a full time value comes back.
		/// </summary>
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
					this._TranslatorDeadline = value;
				}
			}
		}
		
		/// <summary>
		/// The length of 100 appears only in the mapping; the setter does not shorten longer
		/// strings.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TranslatorName", DbType="NVarChar(100)")]
		public string TranslatorName
		{
			get
			{
				return this._TranslatorName;
			}
			set
			{
				if ((this._TranslatorName != value))
				{
					this._TranslatorName = value;
				}
			}
		}
		
		/// <summary>
		/// This is a nullable byte, like DocumentStatus; its values are not interpreted anywhere in
		/// this class.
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
					this._TranslatorHoStatus = value;
				}
			}
		}
		
		/// <summary>
		/// The Reviewer1 group repeats the translator group's ID, deadline, name and status columns
		/// with the same types.
		/// </summary>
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
					this._Reviewer1ID = value;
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
					this._Reviewer1Deadline = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer1Name", DbType="NVarChar(100)")]
		public string Reviewer1Name
		{
			get
			{
				return this._Reviewer1Name;
			}
			set
			{
				if ((this._Reviewer1Name != value))
				{
					this._Reviewer1Name = value;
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
					this._Reviewer1HoStatus = value;
				}
			}
		}
		
		/// <summary>
		/// The Reviewer2 group uses the same four column shapes as Reviewer1.
		/// </summary>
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
					this._Reviewer2ID = value;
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
					this._Reviewer2Deadline = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Reviewer2Name", DbType="NVarChar(100)")]
		public string Reviewer2Name
		{
			get
			{
				return this._Reviewer2Name;
			}
			set
			{
				if ((this._Reviewer2Name != value))
				{
					this._Reviewer2Name = value;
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
					this._Reviewer2HoStatus = value;
				}
			}
		}
		
		/// <summary>
		/// Both path columns are nullable NVarChar(1024) strings stored exactly as read.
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
					this._OriginalPath = value;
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
					this._ExportPath = value;
				}
			}
		}
		
		/// <summary>
		/// Flags is a non-null int that the class stores without splitting it into bits.
		/// </summary>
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
					this._Flags = value;
				}
			}
		}
		
		/// <summary>
		/// DocumentGuid is the only non-nullable Guid in the row, unlike the three nullable ID
		/// columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentGuid", DbType="UniqueIdentifier NOT NULL")]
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
					this._DocumentGuid = value;
				}
			}
		}
	}

} 
#pragma warning restore 1591
