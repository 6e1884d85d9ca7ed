using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.PackageHub
{
	public class ServerHandoffPackageInfo
	{
		public string ServerAddress;

		public Guid HandoffStoryId;

		public string HUID;

		public string MergedUserName;

		public string ChangeTrackingEnabledStates;

		public bool SupportsServerConnections;

        public RentaZo.Security.OriginType? UserOriginType;

		public List<ServerHandoffDocument> DocumentChanges = new List<ServerHandoffDocument>();
	}

	public class ServerHandoffDocument
	{
		public Guid DocumentId;

		public ushort Role;

		public DateTime Deadline;
	}

	[Serializable]
	public class ServerPackageContent : ISerializable, ICompactSerializable
	{
		public ServerPackageContent(IEnumerable<ServerPackageContentDocument> documents, IEnumerable<ServerPackageContentRemovedDocument> removedDocuments)
		{
			// ToArray snapshots the inputs, so later changes to the caller's sequences are not
			// seen. A null argument throws here.
			Documents = new ReadOnlyCollection<ServerPackageContentDocument>(documents.ToArray());
			RemovedDocuments = new ReadOnlyCollection<ServerPackageContentRemovedDocument>(removedDocuments.ToArray());
		}

		#region ISerializable methods

		/// <summary>
		/// Binary serialization stores only the compact form under "compactbytes". The
		/// deserializing constructor below must use the same key.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));

        public ServerPackageContent(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) { }

		#endregion

		#region ICompactSerializable methods

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);
			// Flag 1 records whether removed documents follow, so the reader can tell an absent
			// list from a stored one. This test must stay identical to the one guarding the write
			// below, or the reader will read bytes that were never written.
			if (RemovedDocuments != null && RemovedDocuments.Count > 0)
				helper.SetFlag(1);
			helper.SaveFlags();

			// Everything written before the skip region is read unconditionally and in this order
			// by the ByteBuffer constructor. Reordering or inserting fields here breaks every
			// existing reader.
			buf.CompactSaveArray(Documents, false);

			// Starting skip region, in case newer data will be there and this client
			// will not be able to load these extra bytes. Need to skip that then.
			helper.StartSkipBytesRegion();

			if (RemovedDocuments != null && RemovedDocuments.Count > 0)
				buf.CompactSaveArray(RemovedDocuments, false);

			// Ending the skip region. Since all variable length stuff has been written,
			// newer versions of the builder (following this one) can add new fields per flags.
			helper.EndSkipBytesRegion();
		}

		public ServerPackageContent(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);
			// Must mirror the write order in CompactSave: flags, which the helper has already
			// read, then documents, then the skip region.
			Documents = new ReadOnlyCollection<ServerPackageContentDocument>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new ServerPackageContentDocument(b)));

			// Preset to empty
			RemovedDocuments = new ReadOnlyCollection<ServerPackageContentRemovedDocument>(new ServerPackageContentRemovedDocument[0]);

			if (helper.GetSkipBytes())
			{
				if (helper.IsFlagSet(1))
					// Needed to check the flag above because it is possible empty or null array is stored as
					// null (doesn't take up byte space to store null, but if it was empty array originally
					// then it takes up byte space to describe that we have an empty array). So skipping here,
					// since null array is out most likely scenario (freshly loaded packages, no extra properties).
					RemovedDocuments = new ReadOnlyCollection<ServerPackageContentRemovedDocument>(buf.CreateAndCompactLoadArray(false,
						(ByteBuffer b) => new ServerPackageContentRemovedDocument(b)));

				// Skipping extra fields at end of stream that this version doesn't know about
				helper.SkipToEndOfSkipRegion();
			}
		}

		#endregion

		public readonly ReadOnlyCollection<ServerPackageContentDocument> Documents;
		public readonly ReadOnlyCollection<ServerPackageContentRemovedDocument> RemovedDocuments;
	}

	[Serializable]
	public class ServerPackageContentDocument : ISerializable, ICompactSerializable
	{
		#region ISerializable methods

		public void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));

        public ServerPackageContentDocument(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) { }

		#endregion

		#region ICompactSerializable methods

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);
			// An empty path is treated like null and is not written, so "" saved here loads back
			// as null.
			if (!(string.IsNullOrEmpty(SourceFilePath)))
				helper.SetFlag(1);
			helper.SaveFlags();

			buf.WriteGUID(DocumentGuid);
			buf.WriteString(DocumentName);
			buf.WriteString(TargetLanguage);
			// Written as exactly 2 bytes, which covers the full ushort range of 0 to 65535. The
			// read side must use the same width.
			buf.WriteNByteUint(2, Role);
			Deadline.CompactSave(buf);

			// Starting skip region, in case newer data will be there and this client
			// will not be able to load these extra bytes. Need to skip that then.
			helper.StartSkipBytesRegion();

			if (!(string.IsNullOrEmpty(SourceFilePath)))
				buf.WriteString(SourceFilePath);

            // Ending the skip region. Since all variable length stuff has been written,
            // newer versions of the builder (following this one) can add new fields per flags.
            helper.EndSkipBytesRegion();
		}

		public ServerPackageContentDocument(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			// Not reading flags that were read by the helper already.
			DocumentGuid = buf.ReadGUID();
			DocumentName = buf.ReadString();
			TargetLanguage = buf.ReadString();
			Role = (ushort)buf.ReadNByteUint(2);
			Deadline = new TimeStamp(buf);

			// Reading skippable stuff
			SourceFilePath = null;
			if (helper.GetSkipBytes())
			{
				if (helper.IsFlagSet(1))
					SourceFilePath = buf.ReadString();

				// Skipping extra fields at end of stream that this version doesn't know about
				helper.SkipToEndOfSkipRegion();
			}
		}

		#endregion

		public ServerPackageContentDocument(Guid documentGuid, string documentName, string sourceFilePath, string targetLanguage, ushort role, TimeStamp deadline)
		{
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			SourceFilePath = sourceFilePath;
			TargetLanguage = targetLanguage;
			Role = role;
			Deadline = deadline;
		}

		public readonly Guid DocumentGuid;
		public readonly string DocumentName;
		public readonly string SourceFilePath;
		public readonly string TargetLanguage;
		public readonly ushort Role;
		public readonly TimeStamp Deadline;
	}

	public class ServerPackageContentRemovedDocument : ISerializable, ICompactSerializable
	{
		#region ISerializable methods

		public void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));

        public ServerPackageContentRemovedDocument(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) { }

		#endregion

		#region ICompactSerializable methods

		public void CompactSave(ByteBuffer buf)
		{
			// Only the GUID follows the flags. Unlike the other CompactSave methods, no skip
			// region is started here.
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);
			helper.SaveFlags();
			buf.WriteGUID(DocumentGuid);
		}

		public ServerPackageContentRemovedDocument(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			DocumentGuid = buf.ReadGUID();

			// Any trailing region is skipped unread, because this type knows no optional fields.
			if (helper.GetSkipBytes())
			{
				helper.SkipToEndOfSkipRegion();
			}
		}

		#endregion

		public ServerPackageContentRemovedDocument(Guid documentGuid)
		{
			DocumentGuid = documentGuid;
		}

		public readonly Guid DocumentGuid;
	}

	[Serializable]
	public class ServerPackageInfo
	{
		public ServerPackageInfo(Guid packageId, Guid userGuid, string userName, int version, ServerPackageStatus status, ServerPackageContent content, TimeStamp created, TimeStamp downloaded, bool supportsServerConnections)
		{
			// Created and Downloaded are required. Content and UserName are not checked and may be
			// null.
			if (created == null)
				throw new ArgumentNullException("created");
			if (downloaded == null)
				throw new ArgumentNullException("downloaded");

			PackageId = packageId;
			UserGuid = userGuid;
			UserName = userName;
			Version = version;
			Status = status;
			Content = content;
			Created = created;
			Downloaded = downloaded;
			SupportsServerConnections = supportsServerConnections;
		}

		public readonly Guid PackageId;
		public readonly Guid UserGuid;
		public readonly string UserName;
		public readonly int Version;
		public readonly ServerPackageStatus Status;
		public readonly ServerPackageContent Content;
		public readonly TimeStamp Created;
		public readonly TimeStamp Downloaded;

		/// <summary>
		/// Data serialized without this field loads with false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly bool SupportsServerConnections;
	}

	[Serializable]
	public class ServerPackageInfoCollection : List<ServerPackageInfo>
	{
		public ServerPackageInfoCollection()
		{
		}

		public ServerPackageInfoCollection(IEnumerable<ServerPackageInfo> packageInfo) : 
			base(packageInfo)
		{
		}
	}

	[Serializable]
	public class ServerPackageOptions
	{
		public ServerPackageOptions(ServerPackageContentOptions contentOptions, ServerPackageUpdateDeliveryOptions updateDeliveryOptions)
		{
			if (contentOptions == null)
				throw new ArgumentNullException("contentOptions");
			if (updateDeliveryOptions == null)
				throw new ArgumentNullException("updateDeliveryOptions");

			ContentOptions = contentOptions;
			UpdateDeliveryOptions = updateDeliveryOptions;
		}

		public readonly ServerPackageContentOptions ContentOptions;
		public readonly ServerPackageUpdateDeliveryOptions UpdateDeliveryOptions;
	}

	[Serializable]
	public class ServerPackageContentOptions
	{
		public bool IncludeProjectTM;

		public bool IncludeProjectTB;

        public bool IncludeCopyOfTM;

        public bool IncludeCopyOfTB;

		public bool IncludeCopyOfLiveDocs;

		public bool LinkRemoteTM;

		public bool LinkRemoteTB;

        public bool LinkRemoteLiveDocs;

		/// <summary>
		/// The QTerm options may be missing from older serialized data. In that case they load as
		/// false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public bool IncludeProjectQTerm;

		[System.Runtime.Serialization.OptionalField]
		public bool IncludeCopyOfQTerm;

		[System.Runtime.Serialization.OptionalField]
		public bool LinkRemoteQTerm;
	}

	[Serializable]
	public class ServerPackageUpdateDeliveryOptions
	{
		/// <summary>
		/// Returns a new instance on every call, so callers can change it without affecting others.
		/// </summary>
		public static ServerPackageUpdateDeliveryOptions GetDefault()
		{
			return new ServerPackageUpdateDeliveryOptions { AllowPartialDelivery = true, AutoConfirmAndUpdateOnDelivery = true };
		}

		public bool AllowPartialDelivery;

		public bool AutoConfirmAndUpdateOnDelivery;
	}
}
