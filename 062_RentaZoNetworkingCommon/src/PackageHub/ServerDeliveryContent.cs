/*
 * Defines the serializable messages for package handoff: requests to create a delivery or import a
 * package, the import target settings, the results, a user filter for package lists, and a working
 * set of project documents. ServerDeliveryContent and ServerDeliveryContentDocument support both
 * .NET serialization and the compact ByteBuffer format. GetObjectData packs the whole object into
 * one byte array through ByteBuffer.CompactSaveAndGetBytes. The deserialization constructor passes
 * that array to the ByteBuffer constructor, which must read fields in exactly the order
 * CompactSave writes them. The other types are data holders whose fields are set once, in their
 * constructors or initializers.
 */
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.ServiceModel;
using Bridarix.Utils;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;


namespace RentaZo.Networking.Common.PackageHub {
	[Serializable]
	public class CreateHandoffDeliveryRequest {
		public readonly Guid ProjectGuid;
		public readonly Guid[] DocumentGuids;
		public readonly bool ReturnToPreviousActor;

        /// <summary>
        /// TrySendOnline and PackageIdToDeliver are marked optional, so serialized data that lacks
        /// them still loads and leaves them at false and null.
        /// </summary>
        [OptionalField]
		public bool TrySendOnline;

        [OptionalField]
        public Guid? PackageIdToDeliver;

		public CreateHandoffDeliveryRequest(Guid projectGuid, Guid[] documentGuids, bool returnToPreviousActor, bool trySendOnline, Guid? packageIdToDeliver) {
			this.ProjectGuid = projectGuid;
			this.DocumentGuids = documentGuids;
			this.ReturnToPreviousActor = returnToPreviousActor;
			this.TrySendOnline = trySendOnline;
            this.PackageIdToDeliver = packageIdToDeliver;
		}
    }

	[Serializable]
	public class CreateHandoffDeliveryResult {
		public readonly bool DeliveredToServer;
		public readonly Guid DeliveryFileId;
		public readonly ServerDeliveryContent ServerDeliveryContent;

		public CreateHandoffDeliveryResult(bool deliveredToServer, Guid deliveryFileId, ServerDeliveryContent serverDeliveryContent) {
			this.DeliveredToServer = deliveredToServer;
			this.DeliveryFileId = deliveryFileId;
			this.ServerDeliveryContent = serverDeliveryContent;
		}
	}

	/// <summary>
	/// Three views of one document set, kept in separate collections: the documents by GUID, the
	/// GUIDs assigned, and the GUIDs already delivered.
	/// </summary>
	public class CurrentDocuments {
		public readonly Dictionary<Guid, ServerPackageContentDocument> Documents;
		public readonly HashSet<Guid> AssignedDocuments;
		public readonly HashSet<Guid> AlreadyDeliveredDocuments;

		public CurrentDocuments() {
			this.Documents = new Dictionary<Guid, ServerPackageContentDocument>();
			this.AssignedDocuments = new HashSet<Guid>();
			this.AlreadyDeliveredDocuments = new HashSet<Guid>();
		}

		private CurrentDocuments(Dictionary<Guid, ServerPackageContentDocument> documents, HashSet<Guid> assignedDocuments, HashSet<Guid> alreadyDeliveredDocuments) {
			this.Documents = documents;
			this.AssignedDocuments = assignedDocuments;
			this.AlreadyDeliveredDocuments = alreadyDeliveredDocuments;
		}

		/// <summary>
		/// Copies the dictionary and both sets, so adding or removing entries on the clone leaves
		/// this instance unchanged; the ServerPackageContentDocument objects themselves are shared
		/// by both instances.
		/// </summary>
		public CurrentDocuments Clone() {
			return new CurrentDocuments(new Dictionary<Guid, ServerPackageContentDocument>(Documents), new HashSet<Guid>(AssignedDocuments), new HashSet<Guid>(AlreadyDeliveredDocuments));
		}
	}

	[Serializable]
	public class ImportHandoffPackageRequest {
		public readonly Guid ProjectGuid;
		public readonly Guid UploadFileId;
		public readonly bool ImportProjectTM;
		public readonly bool ImportProjectTB;
		public readonly Guid[] ResourceGuidsToImport;

        [OptionalField]
        public readonly ImportIntoExistingProjectSettings ImportIntoExistingProjectSettings;

		public ImportHandoffPackageRequest(Guid projectGuid, Guid uploadFileId, bool importProjectTM, bool importProjectTB, List<Guid> resourceGuidsToImport, ImportIntoExistingProjectSettings importIntoExistingProjectSettings) {
			this.ProjectGuid = projectGuid;
			this.UploadFileId = uploadFileId;
			this.ImportProjectTM = importProjectTM;
			this.ImportProjectTB = importProjectTB;
			// A null list becomes an empty array, so readers of ResourceGuidsToImport can iterate
			// it without a null check; a non-null list is copied, and later changes to it do not
			// reach the request.
			this.ResourceGuidsToImport = resourceGuidsToImport == null ? new Guid[0] : resourceGuidsToImport.ToArray();
            this.ImportIntoExistingProjectSettings = importIntoExistingProjectSettings;
		}
	}

	[Serializable]
	public class ImportIntoExistingProjectSettings {
		public readonly Guid PackageDetailsId;
		public readonly System.Collections.Generic.Dictionary<string, ImportIntoTMTarget> TranslationMemories;
		public readonly System.Collections.Generic.Dictionary<string, ImportIntoTBTarget> Termbases;
		public readonly System.Collections.Generic.Dictionary<string, ImportIntoLDTarget> LiveDocs;
		public readonly System.Collections.Generic.HashSet<string> LightResources;

		public ImportIntoExistingProjectSettings(Guid packageDetailsId, System.Collections.Generic.Dictionary<string, ImportIntoTMTarget> translationMemories, System.Collections.Generic.Dictionary<string, ImportIntoTBTarget> termbases, System.Collections.Generic.Dictionary<string, ImportIntoLDTarget> liveDocs, System.Collections.Generic.HashSet<string> lightResources) {
            this.PackageDetailsId = packageDetailsId;
            TranslationMemories = translationMemories;
            Termbases = termbases;
            this.LiveDocs = liveDocs;
            this.LightResources = lightResources;
		}
	}

	[Serializable]
	public class ImportIntoLDTarget {
		public readonly Guid Guid;

		public ImportIntoLDTarget(Guid guid) {
			this.Guid = guid;
		}
	}

	[Serializable]
	public class ImportIntoTBTarget {
		public readonly Guid Guid;
		public readonly bool AddMissingLanguages;

		public ImportIntoTBTarget(Guid guid, bool addMissingLanguages) {
			this.Guid = guid;
			this.AddMissingLanguages = addMissingLanguages;
		}
	}

	[Serializable]
	public class ImportIntoTMTarget {
		public readonly Guid Guid;

		public ImportIntoTMTarget(Guid guid) {
			this.Guid = guid;
		}
	}

	[Serializable]
	public class MasterProjectInfo {
		public Guid MasterProjectGuid;
		public string MasterProjectName;
		public Guid HandoffStoryId;
		public int HandoffVersion;
        public int DeliverySequence = 1;	// default, if not present in request
        public string HandoffUserId;
        public string HandoffUserName;

        /// <summary>
        /// Optional, so MasterProjectInfo data that lacks it deserializes with a null mapping and
        /// SupportsServerConnections set to false.
        /// </summary>
        [OptionalField]
        public SerializableDictionary<Guid, Guid> DocGuidMappings;

        [OptionalField]
        public bool SupportsServerConnections;
	}

	[Serializable]
	public class PackageFilterInfo {
		public readonly Guid? UserGuid;
		public readonly bool ListOnlyForCallingUser;

		public PackageFilterInfo(Guid? userGuid = null, bool listOnlyForCallingUser = false) {
			this.UserGuid = userGuid;
			this.ListOnlyForCallingUser = listOnlyForCallingUser;
		}

		/// <summary>
		/// Returns true when either rule matches: ListOnlyForCallingUser with a known caller whose
		/// GUID equals the package's UserGuid, or a set UserGuid equal to the package's. A filter
		/// built with no arguments matches no package. For example, with ListOnlyForCallingUser
		/// true, UserGuid A and caller B, a package owned by A still matches through the second
		/// rule.
		/// </summary>
		public bool IsMatch(ServerPackageInfo p, Guid? currentUserSid) {
			if (this.ListOnlyForCallingUser) {
				if (currentUserSid != null) {
					if (p.UserGuid == currentUserSid.Value) {
						return true;
					}
				}
			}

			// Checked even when the caller rule failed or was off, so the two rules combine as an
			// OR.
			if (this.UserGuid != null) {
				if (this.UserGuid.Value == p.UserGuid) {
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Either a failed delivery with no documents or a result with a per-document breakdown, stored
	/// as a read-only snapshot.
	/// </summary>
	[Serializable]
	[JobResultType]
	public class ServerDeliveryContent : ISerializable, ICompactSerializable {
		public readonly DeliveryResult Result;
		public readonly ReadOnlyCollection<ServerDeliveryContentDocument> Documents;

		public ServerDeliveryContent(DeliveryResult result) {
			// Success must come with documents, so this constructor accepts only non-success
			// results and throws ArgumentException for Success.
			if (result == DeliveryResult.Success) {
				throw new ArgumentException();
			}
			this.Result = result;
			this.Documents = new ReadOnlyCollection<ServerDeliveryContentDocument>(new ServerDeliveryContentDocument[0]);
		}

		public ServerDeliveryContent(DeliveryResult result, IEnumerable<ServerDeliveryContentDocument> documents) {
			this.Result = result;
			// ToArray takes a snapshot, so later changes to the source sequence do not appear in
			// Documents.
			this.Documents = new ReadOnlyCollection<ServerDeliveryContentDocument>(documents.ToArray());
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			// The key "compactbytes" must match the one read by the deserialization constructor.
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerDeliveryContent(SerializationInfo info, StreamingContext context) : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) {
		}

		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);

			// Flag 1 records whether the document array follows, and it must be set before
			// SaveFlags writes the flags. An empty list writes no array, and on loading it becomes
			// an empty collection again.
			if (this.Documents != null && this.Documents.Count > 0) {
				csh.SetFlag(1);
			}

			csh.SaveFlags();

			// The result is written as one byte, so DeliveryResult values must fit in 0 to 255.
			buf.WriteByte((byte)this.Result);
			if (this.Documents != null && this.Documents.Count > 0) {
				buf.CompactSaveArray(this.Documents, false);
			}
		}

		public ServerDeliveryContent(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			// The helper constructor has already consumed the flags. The result byte comes next,
			// then the array only when flag 1 is set, which is the order CompactSave writes.
			this.Result = (DeliveryResult)buf.ReadByte();
			if (csh.IsFlagSet(1)) {
				this.Documents = new ReadOnlyCollection<ServerDeliveryContentDocument>(buf.CreateAndCompactLoadArray(false, c => new ServerDeliveryContentDocument(c)));
			} else {
				this.Documents = new ReadOnlyCollection<ServerDeliveryContentDocument>(new ServerDeliveryContentDocument[0]);
			}

            // When the helper reports skip bytes, the buffer moves to the end of the helper's skip
            // region before the constructor returns.
            if (csh.GetSkipBytes()) {
                csh.SkipToEndOfSkipRegion();
            }
        }
	}

    [Serializable]
	public class ServerDeliveryContentDocument : ISerializable, ICompactSerializable {
		public readonly Guid DocumentGuid;
		public readonly string DocumentName;
		public readonly string TargetLanguage;
		public readonly ServerDeliveryDocumentResult Result;

		public ServerDeliveryContentDocument(Guid documentGuid, string documentName, string targetLanguage, ServerDeliveryDocumentResult result) {
			this.DocumentGuid = documentGuid;
			this.DocumentName = documentName;
			this.TargetLanguage = targetLanguage;
			this.Result = result;
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerDeliveryContentDocument(SerializationInfo info, StreamingContext context) : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) {
		}

		/// <summary>
		/// Writes the flags, then GUID, name, target language and a one-byte result; the ByteBuffer
		/// constructor below reads them back in the same order.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
			csh.SaveFlags();

			buf.WriteGUID(this.DocumentGuid);
			buf.WriteString(this.DocumentName);
			buf.WriteString(this.TargetLanguage);
			buf.WriteByte((byte)this.Result);
		}

		public ServerDeliveryContentDocument(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);

			this.DocumentGuid = buf.ReadGUID();
			this.DocumentName = buf.ReadString();
			this.TargetLanguage = buf.ReadString();
			this.Result = (ServerDeliveryDocumentResult)buf.ReadByte();

            // As in ServerDeliveryContent, this moves to the end of the skip region when the
            // helper reports one.
            if(csh.GetSkipBytes()) {
                csh.SkipToEndOfSkipRegion();
            }
		}
	}
}
