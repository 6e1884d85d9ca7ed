/*
 * Defines the LINQ to SQL context for the RentaZoServer database, exposing one Table per mapped
 * entity and typed wrappers for three stored procedures. DataContextBase accepts only a ready
 * IDbConnection; its connection-string constructors throw NotSupportedException. CreateForSelect
 * and CreateTracked both take an opened connection from DBConnectionManager. Dispose calls back
 * into DBConnectionManager before the context is torn down, so each context should be disposed
 * after use.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Reflection;
using System.Linq.Expressions;
using System.Transactions;

namespace RentaZo.Networking.DAL
{
	/// <summary>
	/// Narrows DataContext construction to connection objects. The string-based overloads pass
	/// through to the base and then throw.
	/// </summary>
	public class DataContextBase : DataContext
	{
		public DataContextBase(IDbConnection connection)
            : base(connection)
		{
			// A contract precondition that the supplied connection is non-null.
			System.Diagnostics.Contracts.Contract.Requires(connection != null);
		}

		public DataContextBase(string connectionString, MappingSource mappingSource)
            : base(connectionString, mappingSource)
		{
			throw new NotSupportedException();
		}

		public DataContextBase(string connection)
            : base(connection)
		{
			throw new NotSupportedException();
		}

		public DataContextBase(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
		{
			System.Diagnostics.Contracts.Contract.Requires(connection != null);
		}
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[Database(Name = "RentaZoServer")]
	public partial class RentaZoServerDtx : DataContextBase
	{
		/// <summary>
		/// A single attribute-based mapping source shared by every instance, so the mapping read
		/// from the entity attributes is built once rather than per context.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

		#region Extensibility Method Definitions
		partial void OnCreated();
		#endregion

        public RentaZoServerDtx()
            : base(Properties.Settings.Default.RentaZoServerConnectionString, mappingSource)
        {
            OnCreated();
        }

        public RentaZoServerDtx(string connection)
            : base(connection, mappingSource)
        {
            OnCreated();
        }

		public RentaZoServerDtx(IDbConnection connection)
            : base(connection, mappingSource)
		{
			System.Diagnostics.Contracts.Contract.Requires(connection != null);
		}
		
		public RentaZoServerDtx(string connection, MappingSource mappingSource)
            : base(connection, mappingSource)
		{
			OnCreated();
		}

		public RentaZoServerDtx(IDbConnection connection, MappingSource mappingSource)
            : base(connection, mappingSource)
		{
			System.Diagnostics.Contracts.Contract.Requires(connection != null);
		}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        protected override void Dispose(bool disposing)
        {
            // Runs only on explicit disposal, not the finalizer path. It calls DBConnectionManager
            // before the base DataContext releases its own resources.
            if (disposing) DBConnectionManager.CloseConnectionIfNotInTran();
            base.Dispose(disposing);
        }

        public static RentaZoServerDtx CreateForSelect()
        {
			// With object tracking off the context is read-only: SubmitChanges throws and deferred
			// loading of associations is disabled. The initializer sets this before any query, as
			// LINQ to SQL requires.
			return new RentaZoServerDtx(DBConnectionManager.GetOpenedConnection()) {ObjectTrackingEnabled = false};
        }

        public static RentaZoServerDtx CreateTracked()
        {
			// Tracking stays on for inserts and updates. Log sends every generated SQL command to
			// the console.
			return new RentaZoServerDtx(DBConnectionManager.GetOpenedConnection()) {Log = Console.Out};
        }

		/// <summary>
		/// Each table property returns the context's Table for that entity type. Queries on it are
		/// translated to SQL when enumerated.
		/// </summary>
		public System.Data.Linq.Table<ServerProjectUser> ServerProjectUsers
		{
			get
			{
				return this.GetTable<ServerProjectUser>();
			}
		}
		
		public System.Data.Linq.Table<User> Users
		{
			get
			{
				return this.GetTable<User>();
			}
		}

		public System.Data.Linq.Table<DocSegment> DocSegments
		{
			get
			{
				return this.GetTable<DocSegment>();
			}
		}

		public System.Data.Linq.Table<Group> Groups
		{
			get
			{
				return this.GetTable<Group>();
			}
		}
		
		public System.Data.Linq.Table<Termbase> Termbases
		{
			get
			{
				return this.GetTable<Termbase>();
			}
		}
		
		public System.Data.Linq.Table<TranslationMemory> TranslationMemories
		{
			get
			{
				return this.GetTable<TranslationMemory>();
			}
		}
		
		public System.Data.Linq.Table<Permission> Permissions
		{
			get
			{
				return this.GetTable<Permission>();
			}
		}
		
		public System.Data.Linq.Table<Handoff> Handoffs
		{
			get
			{
				return this.GetTable<Handoff>();
			}
		}
		
		public System.Data.Linq.Table<Handback> Handbacks
		{
			get
			{
				return this.GetTable<Handback>();
			}
		}
		
		public System.Data.Linq.Table<ServerProjectTM> ServerProjectTMs
		{
			get
			{
				return this.GetTable<ServerProjectTM>();
			}
		}
		
		public System.Data.Linq.Table<ServerProjectTB> ServerProjectTBs
		{
			get
			{
				return this.GetTable<ServerProjectTB>();
			}
		}
		
		public System.Data.Linq.Table<ServerProjectResource> ServerProjectResources
		{
			get
			{
				return this.GetTable<ServerProjectResource>();
			}
		}
		
		public System.Data.Linq.Table<Document> Documents
		{
			get
			{
				return this.GetTable<Document>();
			}
		}
		
		public System.Data.Linq.Table<ServerProject> ServerProjects
		{
			get
			{
				return this.GetTable<ServerProject>();
			}
		}

		public System.Data.Linq.Table<EMailAttachment> EMailAttachments
		{
			get
			{
				return this.GetTable<EMailAttachment>();
			}
		}

		public System.Data.Linq.Table<EMailQueue> EMailQueues
		{
			get
			{
				return this.GetTable<EMailQueue>();
			}
		}

		public System.Data.Linq.Table<EMailRecipient> EMailRecipients
		{
			get
			{
				return this.GetTable<EMailRecipient>();
			}
		}

		public System.Data.Linq.Table<EMailMessage> EMailMessages
		{
			get
			{
				return this.GetTable<EMailMessage>();
			}
		}

		[Function(Name="dbo.ListServerProjectResources")]
		public ISingleResult<ListServerProjectResourcesResult> ListServerProjectResources([Parameter(DbType="UniqueIdentifier")] System.Nullable<System.Guid> serverProjectGuid, [Parameter(DbType="NVarChar(50)")] string resourceTypeName)
		{
			// ExecuteMethodCall reads the Function and Parameter attributes from this method's own
			// MethodInfo and passes the arguments in signature order. A null Guid is sent as SQL
			// NULL.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serverProjectGuid, resourceTypeName);
			// The result set can be enumerated only once.
			return ((ISingleResult<ListServerProjectResourcesResult>)(result.ReturnValue));
		}
		
		[Function(Name="dbo.UpdateServerProjectTranslationDoc")]
		public int UpdateServerProjectTranslationDoc(
				[Parameter(Name="ServerProjectGuid", DbType="UniqueIdentifier")]
				System.Nullable<System.Guid> serverProjectGuid, [Parameter(Name="DocumentGuid", DbType="UniqueIdentifier")]
				System.Nullable<System.Guid> documentGuid, [Parameter(Name="TranslatorID", DbType="UniqueIdentifier")]
				System.Nullable<System.Guid> translatorID, [Parameter(Name="TranslatorDeadline", DbType="DateTime")]
				System.Nullable<System.DateTime> translatorDeadline, [Parameter(Name="TranslatorHoStatus", DbType="TinyInt")]
				System.Nullable<byte> translatorHoStatus, [Parameter(Name="Reviewer1ID", DbType="UniqueIdentifier")]
				System.Nullable<System.Guid> reviewer1ID, [Parameter(Name="Reviewer1Deadline", DbType="DateTime")]
				System.Nullable<System.DateTime> reviewer1Deadline, [Parameter(Name="Reviewer1HoStatus", DbType="TinyInt")]
				System.Nullable<byte> reviewer1HoStatus, [Parameter(Name="Reviewer2ID", DbType="UniqueIdentifier")]
				System.Nullable<System.Guid> reviewer2ID, [Parameter(Name="Reviewer2Deadline", DbType="DateTime")]
				System.Nullable<System.DateTime> reviewer2Deadline, [Parameter(Name="Reviewer2HoStatus", DbType="TinyInt")]
				System.Nullable<byte> reviewer2HoStatus, [Parameter(Name="OriginalPath", DbType="NVarChar(1024)")]
				string originalPath, [Parameter(Name="ExportPath", DbType="NVarChar(1024)")]
				string exportPath, [Parameter(Name="Flags", DbType="Int")]
				System.Nullable<int> flags)
		{
			// The fourteen arguments must follow the declared parameter order, because they are
			// bound by position against the attribute metadata.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serverProjectGuid, documentGuid, translatorID, translatorDeadline, translatorHoStatus, reviewer1ID, reviewer1Deadline, reviewer1HoStatus, reviewer2ID, reviewer2Deadline, reviewer2HoStatus, originalPath, exportPath, flags);
			// The procedure's integer return value is returned, not a row count.
			return ((int)(result.ReturnValue));
		}
		
		[Function(Name="dbo.ListServerProjectTranslationDocs")]
		public ISingleResult<ListServerProjectTranslationDocsResult> ListServerProjectTranslationDocs([Parameter(DbType="UniqueIdentifier")] System.Nullable<System.Guid> serverProjectGuid)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), serverProjectGuid);
			return ((ISingleResult<ListServerProjectTranslationDocsResult>)(result.ReturnValue));
		}
	}
}
