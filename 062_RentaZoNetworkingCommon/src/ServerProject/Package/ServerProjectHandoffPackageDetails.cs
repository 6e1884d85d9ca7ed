/*
 * Extends the base package details with handoff data: the original and master project identifiers,
 * due date, assignee, descriptive texts, document count, handoff version and role, target language
 * codes, server address, story and user ids, delivery sequence and a map between document GUIDs.
 * Callers set the values as plain properties, and nothing here checks or links them.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Networking.Common.ServerProject.Package
{
	[Serializable]
	public class ServerProjectHandoffPackageDetails : ServerProjectPackageDetails, IProjectHandoffPackageDetails
	{
        public Guid OriginalPackageGuid { get; set; }

        public DateTime DueDate { get; set; }

        public string AssignedTo { get; set; }

        public Guid MasterProjectGuid { get; set; }

        public string MasterProjectName { get; set; }

        public string Description { get;set; }

        public string Subject { get; set; }

		public string Domain { get; set; }

		public string Client { get; set; }

		public string Project { get; set; }

		public int NumberOfDocuments { get; set; }

		public int HandoffVersion { get; set; }

		public ushort HandoffRole { get; set; }

		public string[] TargetLangCodes { get; set; }

		public string ServerUrl { get; set; }

		public Guid HandoffStoryId { get; set; }

		public string HandoffUserId { get; set; }

		/// <summary>
		/// Starts at 1 on a newly constructed instance.
		/// </summary>
		public int DeliverySequence { get; set; } = 1;

		/// <summary>
		/// OptionalField lets streams written without this field still load. The initializer runs
		/// only when a constructor runs, so such a load can leave the field null.
		/// </summary>
		[OptionalField]
		public SerializableDictionary<Guid, Guid> DocGuidMappings = new SerializableDictionary<Guid, Guid>();
    }
}
