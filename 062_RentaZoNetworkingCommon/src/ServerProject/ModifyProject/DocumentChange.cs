using System;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	/// <summary>
	/// One change to a document of a server project in a modification request. Null members
	/// leave that aspect unchanged.
	/// </summary>
	[Serializable]
	public class DocumentChange
	{
		public enum ChangeOperations
		{
			Add,
			Create,
			Remove,
			Change,
			UpdateFromTransport,
			WorkflowStatusUpd,
			WorkflowStep
		}

		/// <summary>
		/// How an added or updated document is imported on the server.
		/// </summary>
		[Serializable]
		public class DocumentImportOptions
		{
			public bool RecordVersionHistory;
			/// <summary>The server document this import replaces; null imports it as a new document.</summary>
			public Guid? ReimportDocument;
			public bool PublishProject;
			public bool BilingualFile;
			public DocUpdateOptionsBase UpdateOptions;
			public byte[] LocalizedImageData;
		}

		public ChangeOperations Task;

		public Guid DocumentGuid;

		public DocumentImportOptions ImportOptions;

		public ushort? WorkflowStatus;

		public string ExportPath;

		public DocAssignment[] AssignmentChanges;
	}
}
