/*
 * Serializable job result holding import reports. Its two optional fields read back as null and
 * Guid.Empty when a stream lacks them.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.ServerProject.ModifyProject
{
	[Serializable]
	[JobResultType]
	public class DocumentImportResult
	{
		public ImportReport[] Reports;

		[OptionalField]
		public Guid[] DocumentsAttachedNewLQAModel;

		[OptionalField]
		public Guid ServerProjectGuid;
	}
}
