/*
 * Holds the changeable per-document state (name, current segment, version numbers, sync and
 * editing switches, timestamps, and per-role change-tracking settings) and records in Dirty
 * whether any of it changed. Most setters compare the old and new values and OR the result into
 * Dirty; the storage-service LastSaved setter is the exception. Dirty is cleared only by
 * ResetDirty or at the end of a constructor. CompactSave writes a flag word followed by optional
 * values, and the ByteBuffer constructor reads them back in the same order, so the two must always
 * change together.
 */
namespace RentaZo.CoreStructures
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;
	using Bridarix.Utils;
	using Bridarix.Utils.Serialization;

	using sh = Bridarix.Utils.SerializationHelper;

	/// <summary>
	/// Wraps up some metainfo about a document. 
	/// 
	/// Dynamic version: all changes are stored in the "dirty" flag. like SegmentCounts
	/// </summary>
	public class DocumentDynamicInfo : ICompactSerializable, IDocumentDynamicInfoStorageService, IDocumentDynamicInfoServerSync
	{
		/// <summary>
		/// Changes accumulate here: setting a value and then setting it back leaves Dirty true,
		/// because setters only OR into it.
		/// </summary>
		public bool Dirty { get; private set; }

		public void ResetDirty() { Dirty = false; }

		private string documentName;
		public string DocumentName
		{
			get { return documentName; }
			set
			{
				Dirty |= documentName != value;
				documentName = value;
			}
		}

		private bool noSplitJoin;
		public bool NoSplitJoin
		{
			get { return noSplitJoin; }
			set
			{
				Dirty |= (noSplitJoin != value);
				noSplitJoin = value;
			}
		}

		private bool sourceEditingDisabled;
		public bool SourceEditingDisabled
		{
			get { return sourceEditingDisabled; }
			set
			{
				Dirty |= (sourceEditingDisabled != value);
				sourceEditingDisabled = value;
			}
		}

		private bool segmentLockingDisabled;
		/// <summary>
		/// The value is stored inverted as segmentLockingDisabled, so the default false field means
		/// locking is allowed and only the disabled state sets compact flag 12.
		/// </summary>
		public bool SegmentLockingAllowed
		{
			get { return !segmentLockingDisabled; }
			set
			{
				Dirty |= (segmentLockingDisabled != !value);
				segmentLockingDisabled = !value;
			}
		}

		/// <summary>
		/// -1 is the default and is not written by CompactSave; the reading constructor restores -1
		/// when flag 4 is absent.
		/// </summary>
		private int currentSegmentIndex = -1;
		public int CurrentSegmentIndex
		{
			get { return currentSegmentIndex; }
			set
			{
				Dirty |= (currentSegmentIndex != value);
				currentSegmentIndex = value;
			}
		}

		private bool synchronizationInProgress;
		public bool SynchronizationInProgress
		{
			get { return synchronizationInProgress; }
			set
			{
				Dirty |= (synchronizationInProgress != value);
				synchronizationInProgress = value;
			}
		}

		private int majorVersion = -1;
		public int MajorVersion
		{
			get { return majorVersion; }
			set
			{
				Dirty |= (majorVersion != value);
				majorVersion = value;
			}
		}

		/// <summary>
		/// The major and minor versions travel together, keyed on MinorVersion: when it is -1
		/// neither number is written, and reading sets both back to -1 even if MajorVersion held
		/// another value.
		/// </summary>
		private int minorVersion = -1;
		public int MinorVersion
		{
			get { return minorVersion; }
			set
			{
				Dirty |= (minorVersion != value);
				minorVersion = value;
			}
		}

		private TimeStamp lastSaved = TimeStamp.MinValue;
		public TimeStamp LastSaved { get { return lastSaved; } }

		private TimeStamp lastSplitJoin = TimeStamp.MinValue;
		public TimeStamp LastSplitJoin { get { return lastSplitJoin; } }

		private TimeStamp serverLastSplitJoinTimeStamp = TimeStamp.MinValue;
		public TimeStamp ServerLastSplitJoinTimeStamp { get { return serverLastSplitJoinTimeStamp; } }

		private TimeStamp lqaModelLastChangedTimeStamp = TimeStamp.MinValue;
		public TimeStamp LQAModelLastChangedTimeStamp { get { return lqaModelLastChangedTimeStamp; } }

		/// <summary>
		/// This setter is reachable only through IDocumentDynamicInfoStorageService and, unlike the
		/// other setters, it does not raise Dirty.
		/// </summary>
		TimeStamp IDocumentDynamicInfoStorageService.LastSaved
		{
			set { lastSaved = value; }
		}

		/// <summary>
		/// This setter is reachable only through the storage-service interface and rejects null, so
		/// once set, the field keeps a non-null timestamp.
		/// </summary>
		TimeStamp IDocumentDynamicInfoStorageService.LastSplitJoin
		{
			set
			{
				if (value == null) throw new ArgumentNullException();
				Dirty |= (lastSplitJoin != value);
				lastSplitJoin = value;
			}
		}

		private bool localCopyHasPendingChanges;
		public bool LocalCopyHasPendingChanges
		{
			get { return localCopyHasPendingChanges; }
			set
			{
				Dirty |= (localCopyHasPendingChanges != value);
				localCopyHasPendingChanges = value;
			}
		}

		/// <summary>
		/// Unlike the other switches this one defaults to true, and CompactSave does not include
		/// it, so a deserialized instance always starts with true.
		/// </summary>
		private bool isQuickSynchPossible = true;
		public bool IsQuickSynchPossible
		{
			get { return isQuickSynchPossible; }
			set
			{
				Dirty |= (isQuickSynchPossible != value);
				isQuickSynchPossible = value;
			}
		}

		/// <summary>
		/// This setter is reachable only through IDocumentDynamicInfoServerSync; like the LQA
		/// setter below, it rejects null and raises Dirty on change.
		/// </summary>
		TimeStamp IDocumentDynamicInfoServerSync.ServerLastSplitJoinTimeStamp
		{
			set
			{
				if (value == null) throw new ArgumentNullException();
				Dirty |= (serverLastSplitJoinTimeStamp != value);
				serverLastSplitJoinTimeStamp = value;
			}
		}

		TimeStamp IDocumentDynamicInfoServerSync.LQAModelLastChangedTimeStamp
		{
			set
			{
				if (value == null) throw new ArgumentNullException();
				Dirty |= (lqaModelLastChangedTimeStamp != value);
				lqaModelLastChangedTimeStamp = value;
			}
		}

		private string exportPath;
		public string ExportPath
		{
			get { return exportPath; }
			set
			{
				Dirty |= (exportPath != value);
				exportPath = value;
			}
		}

		/// <summary>
		/// The field starts as ChangeTrackingDocumentSettings.Default and only a constructor
		/// replaces it; role states are changed in place by SetChangeTrackingEnabledStateForRole.
		/// </summary>
		private readonly ChangeTrackingDocumentSettings changeTrackingEnabledStates = ChangeTrackingDocumentSettings.Default;

		/// <summary>
		/// Empty names are rejected like null ones, both with ArgumentNullException, and a new
		/// instance starts clean.
		/// </summary>
		public DocumentDynamicInfo(string documentName)
		{
			if (string.IsNullOrEmpty(documentName)) throw new ArgumentNullException("documentName");
			this.documentName = documentName;
			Dirty = false;
		}

		public DocumentDynamicInfo(string documentName, ChangeTrackingDocumentSettings changeTrackingSettings) : this(documentName)
		{
			// A null settings argument falls back to ChangeTrackingDocumentSettings.Default.
			changeTrackingEnabledStates = changeTrackingSettings ?? ChangeTrackingDocumentSettings.Default;
		}

		public string GetChangeTrackingEnabledStatesAsString()
		{
			return changeTrackingEnabledStates.GetXmlSerializedData();
		}

		public ChangeTrackingEnabledStates GetChangeTrackingEnabledStateForRole(ushort role)
		{
			return changeTrackingEnabledStates.GetEnabledStateForRole(role);
		}

		public void SetChangeTrackingEnabledStateForRole(ushort role, ChangeTrackingEnabledStates enabledState)
		{
			// The update is skipped when the role already has the requested state, so repeated
			// calls with the same state do not raise Dirty.
			if (changeTrackingEnabledStates.GetEnabledStateForRole(role) == enabledState) return;

			changeTrackingEnabledStates.SetEnabledStateForRole(role, enabledState);
			Dirty = true;
		}

		/// <summary>
		/// The layout is: flag word, lastSaved, optional minor then major version, optional current
		/// segment index, optional export path, then a skip-bytes region holding the optional
		/// timestamps and change-tracking settings. Each optional value is written only when its
		/// flag is set, so the reader can tell from the flags alone what follows. Example: with
		/// MinorVersion -1 and CurrentSegmentIndex 7, flag 3 stays clear, flag 4 is set, and only
		/// the number 7 follows lastSaved.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);
			if (NoSplitJoin) csh.SetFlag(1);
			if (SynchronizationInProgress) csh.SetFlag(2);
			if (MinorVersion != -1) csh.SetFlag(3);
			if (CurrentSegmentIndex != -1) csh.SetFlag(4);
			// An empty ExportPath is not written, so it reads back as null.
			if (!string.IsNullOrEmpty(ExportPath)) csh.SetFlag(5);
			if (LocalCopyHasPendingChanges) csh.SetFlag(6);
			if (LastSplitJoin != null) csh.SetFlag(7);
			if (ServerLastSplitJoinTimeStamp != null) csh.SetFlag(8);
			if (LQAModelLastChangedTimeStamp != null) csh.SetFlag(9);
            if (changeTrackingEnabledStates != null) csh.SetFlag(10);
            if (sourceEditingDisabled) csh.SetFlag(11);
			if (segmentLockingDisabled) csh.SetFlag(12);

            csh.SaveFlags();

            // lastSaved is written unconditionally, right after the flags, and the reader expects
            // it at this position.
            lastSaved.CompactSave(buf);

			if (MinorVersion > -1)
			{
				// Minor is written before major, and the reader reads them in the same order.
				buf.WriteCompactNumber(MinorVersion);
				buf.WriteCompactNumber(MajorVersion);
			}

			if (CurrentSegmentIndex != -1)
			{
				buf.WriteCompactNumber(CurrentSegmentIndex);
			}

			if (!string.IsNullOrEmpty(ExportPath)) buf.WriteString(ExportPath);

			// write timestamps, use skip bytes for forwards compatibility
			csh.StartSkipBytesRegion();
			// Items inside the skip region are written in flag order 7 to 10 and are read back in
			// that order.
			if (LastSplitJoin != null) LastSplitJoin.CompactSave(buf);
			if (ServerLastSplitJoinTimeStamp != null) ServerLastSplitJoinTimeStamp.CompactSave(buf);
			if (LQAModelLastChangedTimeStamp != null) LQAModelLastChangedTimeStamp.CompactSave(buf);
			if (changeTrackingEnabledStates != null) changeTrackingEnabledStates.CompactSave(buf);
			csh.EndSkipBytesRegion();
		}

		/// <summary>
		/// This constructor mirrors CompactSave, and its read order must match the write order
		/// exactly; unlike the other constructors it does not check the name.
		/// </summary>
		public DocumentDynamicInfo(string documentName, ByteBuffer buf)
		{
			// Assigning through the property may set Dirty; the Dirty = false at the end discards
			// that.
			DocumentName = documentName;
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			noSplitJoin = csh.IsFlagSet(1);
			SynchronizationInProgress = csh.IsFlagSet(2);
			LocalCopyHasPendingChanges = csh.IsFlagSet(6);
			sourceEditingDisabled = csh.IsFlagSet(11);
			segmentLockingDisabled = csh.IsFlagSet(12);

			lastSaved = new TimeStamp(buf);

			if (csh.IsFlagSet(3))
			{
				MinorVersion = buf.ReadCompactNumber();
				MajorVersion = buf.ReadCompactNumber();
			}
			else
			{
				// Without flag 3 both versions become -1.
				MinorVersion = MajorVersion = -1;
			}

			if (csh.IsFlagSet(4)) CurrentSegmentIndex = buf.ReadCompactNumber();
			else CurrentSegmentIndex = -1;

			// Without flag 5, exportPath keeps its default of null.
			if (csh.IsFlagSet(5)) exportPath = buf.ReadString();

			// The timestamps and change-tracking settings are read only when the skip region is
			// present; otherwise they keep their field initializers. SkipToEndOfSkipRegion then
			// moves past whatever else the region holds beyond the known items.
			if (csh.GetSkipBytes())
			{
				if (csh.IsFlagSet(7)) lastSplitJoin = new TimeStamp(buf);
				if (csh.IsFlagSet(8)) serverLastSplitJoinTimeStamp = new TimeStamp(buf);
				if (csh.IsFlagSet(9)) lqaModelLastChangedTimeStamp = new TimeStamp(buf);
				if (csh.IsFlagSet(10)) changeTrackingEnabledStates = new ChangeTrackingDocumentSettings(buf);

				csh.SkipToEndOfSkipRegion();
			}
			Dirty = false;
		}

		/// <summary>
		/// Only the listed fields are compared; Dirty, the timestamps, and the sync and editing
		/// switches are ignored. other must not be null. Change tracking counts as equal when
		/// HasChanges reports no difference.
		/// </summary>
		public bool SerializeEquals(DocumentDynamicInfo other)
		{
			return
				currentSegmentIndex == other.currentSegmentIndex &&
				majorVersion == other.majorVersion &&
				minorVersion == other.minorVersion &&
				noSplitJoin == other.noSplitJoin &&
				exportPath == other.exportPath &&
				!changeTrackingEnabledStates.HasChanges(other.changeTrackingEnabledStates);
		}
	}
}
