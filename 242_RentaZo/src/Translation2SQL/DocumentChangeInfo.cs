/*
 * Carries a batch of changed document rows between a local TranslationDocData and the server
 * database, together with document metadata such as name, target language, status, assignees and
 * deadline. Rows are held as four parallel lists (row index, source segment, target segment,
 * status), filled by AddRowsModifiedBeetween from a timestamp window. They are written back either
 * unconditionally by CommitToTranslationData or through merge rules by
 * CommitToTranslationDataConditionally, which returns the rows it did not apply. CompactSave and
 * CompactLoad use a binary form in which a leading bitmask marks the optional fields present, so
 * both must read and write fields in the same order.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System.Text;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Translation;

namespace RentaZo.Translation2SQL
{
	/// <summary>
	/// Used when uploading a document to the SQL DB, this class describes how the document changed since it was last modified in the DB and downloaded.
	/// sourceAndTarget can be size 0, if all rows have been modified.
	/// The row lists are removed if serialized in OneWayDocChangeInfo.
	/// </summary>
	[Serializable()]
	public class DocumentChangeInfo : RentaZo.Common.ICompactSerializer
	{
		public Guid DocumentGuid;
		public string DocName;
		public string TargetLangCode;
		/// <summary>
		/// Nullable so a change can omit the status; it is serialized only when HasValue, under bit
		/// 4.
		/// </summary>
		public DocumentStatus? DocumentStatus;
		public TimeStamp LastModifiedInServerDB;
		public TimeStamp LastImportedTime;
		/// <summary>
		/// Each name is optional; a null name gets no bit in the mask and no bytes in the stream.
		/// </summary>
		public string AssignedTranslatorName, AssignedReviewer1Name, AssignedReviewer2Name;
		public DateTime Deadline;

		/// <summary>
		/// Set by CommitToTranslationDataConditionally on the list it returns, equal to the number
		/// of rows it could not apply.
		/// </summary>
		public int unsuccessfulCommits;
		/// <summary>
		/// Pure flag stored as bit 64 of the serialized mask; it has no payload bytes.
		/// </summary>
		public bool documentRemovedFromProject;


		/// <summary>
		/// These list are removed if serialized in OneWayDocChangeInfo.
		/// </summary>
		public List<int> Idx;

		/// <summary>
		/// Source, Target and Status run parallel to Idx: entry i of each describes document row
		/// Idx[i]. The commit and ToString loops index them by Idx's position, so they must have
		/// the same length as Idx.
		/// </summary>
		public List<Segment> Source;
		public List<Segment> Target;
		public List<TranslationSegmentStatus> Status;

		public string DebugInfo;


		/// <summary>
		/// Defaults to Update, the enum's first member with value 0, unless a factory sets it; it
		/// is serialized as a single byte.
		/// </summary>
		public ServerDocUpdateTask ToDo;

		/// <summary>
		/// Use this ctor if you downloaded the document and previously created a DocumenNameGroupStatusInfo 
		/// </summary>
		public DocumentChangeInfo(TimeStamp lastModifiedInServerDb, TimeStamp lastImported, string docName, string targetLangCode, Guid docGuid)
		{
			this.LastImportedTime = lastImported;
			this.LastModifiedInServerDB = lastModifiedInServerDb;
			this.DocName = docName;
			this.TargetLangCode = targetLangCode;
			this.DocumentGuid = docGuid;
			// Lists start empty, so rows can be added at once with AddRowsModifiedBeetween.
			this.InitCollections();
		}

		public static DocumentChangeInfo CreateForFullDownload(Guid documentGuid, string docName, string targetLangCode, DocumentStatus documentStatus, string assignedTranslatorName, string assignedReviewer1Name, string assignedReviewer2Name, DateTime deadline)
		{
			if (documentGuid == Guid.Empty) throw new ArgumentException("Valid GUID is expected.");
			DocumentChangeInfo ci = new DocumentChangeInfo();
			ci.ToDo = ServerDocUpdateTask.FullDownload;
			ci.DocumentGuid = documentGuid;
			ci.DocName = docName;
			ci.TargetLangCode = targetLangCode;
			ci.DocumentStatus = documentStatus;
			ci.AssignedTranslatorName = assignedTranslatorName;
			ci.AssignedReviewer1Name = assignedReviewer1Name;
			ci.AssignedReviewer2Name = assignedReviewer2Name;
			ci.Deadline = deadline;
			ci.InitCollections();
			return ci;
		}


		public static DocumentChangeInfo CreateForRemove(Guid documentGuid, string docName, string targetLangCode)
		{
			// InitCollections is not called, so the row lists stay null and CompactSave leaves out
			// bits 128 to 1024 and their data.
			DocumentChangeInfo ci = new DocumentChangeInfo();
			ci.ToDo = ServerDocUpdateTask.Remove;
			ci.DocumentGuid = documentGuid;
			ci.DocName = docName;
			ci.TargetLangCode = targetLangCode;
			return ci;
		}

		public static DocumentChangeInfo CreateForMetaOnly(Guid documentGuid, string docName, string targetLangCode, DocumentStatus documentStatus, string assignedTranslatorName, string assignedReviewer1Name, string assignedReviewer2Name, DateTime deadline)
		{
			if (documentGuid == Guid.Empty) throw new ArgumentException("Valid GUID is expected.");
			DocumentChangeInfo ci = new DocumentChangeInfo();
			ci.ToDo = ServerDocUpdateTask.MetaOnly;
			ci.DocumentGuid = documentGuid;
			ci.DocName = docName;
			ci.TargetLangCode = targetLangCode;
			ci.DocumentStatus = documentStatus;
			ci.AssignedTranslatorName = assignedTranslatorName;
			ci.AssignedReviewer1Name = assignedReviewer1Name;
			ci.AssignedReviewer2Name = assignedReviewer2Name;
			ci.Deadline = deadline;
			ci.InitCollections();
			return ci;
		}




		/// <summary>
		/// Use this ctor if you downloaded the document and previously created a DocumenNameGroupStatusInfo 
		/// </summary>
		public DocumentChangeInfo(TranslationDocData data)
		{
			if (data.DocumentGuid == Guid.Empty) throw new ArgumentException("Valid GUID is expected.");
			this.DocumentGuid = data.DocumentGuid;
			this.LastImportedTime = data.LastImportedTime;
			this.LastModifiedInServerDB = data.LastModifiedInServerDB;
			this.DocName = data.DocumentNameOnServer;
			this.TargetLangCode = data.TargetLangCode;
			this.InitCollections();
		}


		/// <summary>
		/// The row lists stay null here, so AddRowsModifiedBeetween or either commit method would
		/// throw a NullReferenceException until InitCollections is called.
		/// </summary>
		public DocumentChangeInfo(Guid documentGuid)
		{
			if (documentGuid == Guid.Empty) throw new ArgumentException("Valid GUID is expected.");
			this.DocumentGuid = documentGuid;
		}

		public DocumentChangeInfo()
		{
		}


		public static DocumentChangeInfo CreateForRemovedFromServer()
		{
			DocumentChangeInfo ci = new DocumentChangeInfo();
			ci.documentRemovedFromProject = true;
			return ci;
		}


		/// <summary>
		/// Clears collections and creates them again. Do not use this on CI-s received from LogInterface, the list are shared.
		/// </summary>
		public void InitCollections()
		{
			// New list objects replace the references, so any other holder of the old lists keeps
			// the old contents.
			this.Idx = new List<int>();
			this.Source = new List<Segment>();
			this.Target = new List<Segment>();
			this.Status = new List<TranslationSegmentStatus>();
		}

		public override string ToString()
		{
			StringBuilder buff = new StringBuilder();
			buff.Append("DocumentGuid: "); buff.Append(this.DocumentGuid); buff.Append("\n");
			buff.Append("TargetLang: "); buff.Append(this.TargetLangCode); buff.Append("\n");
			buff.Append("Name: "); buff.Append(this.DocName); buff.Append("\n");
			// Rows are listed only when Idx is non-null; then Source and Target must be non-null and of equal length.
			for (int i = 0; this.Idx != null && i < this.Idx.Count; i++)
			{
				// Row indices are zero-based and printed one-based: Idx value 0 prints as 1.
				buff.Append(this.Idx[i] + 1); buff.Append(' '); buff.Append(this.Source[i].Text); buff.Append(' '); buff.Append(this.Target[i].Text); buff.Append('\n');
			}
			return buff.ToString();
		}

		public void CommitToTranslationData(TranslationDocData data, bool setDity)
		{
			// The DocumentStatusInfo of row 0 is copied onto every committed row. It is read
			// before the loop, so data must have at least one status entry even when Idx is empty.
			DocumentStatusInfo docStatus = data.translationStatusCollection[0].DocumentStatusInfo;
			for (int i = 0; i < this.Idx.Count; i++)
			{
				int row = this.Idx[i];
				// The check sits inside the loop, so an empty Idx never throws on a view;
				// otherwise it throws before the first row is written.
				if (data.IsView) throw new Exception("Segment log merging does not work on views.");
				data.source[row] = this.Source[i];
				data.target[row] = this.Target[i];
				data.translationStatusCollection[row] = this.Status[i];
				data.translationStatusCollection[row].dirty = setDity;
				data.translationStatusCollection[row].DocumentStatusInfo = docStatus;
			}
		}

		public DocumentChangeInfo CommitToTranslationDataConditionally(TranslationDocData data, bool userIsProofreader)
		{
			// The result copies data's GUID, name, language and timestamps and starts with empty
			// lists; the constructor throws if data's GUID is Guid.Empty.
			DocumentChangeInfo failedList = new DocumentChangeInfo(data);
			for (int i = 0; i < this.Idx.Count; i++)
			{
				int row = this.Idx[i];
				if (data.IsView) throw new Exception("Segment log merging does not work on views.");
				// An incoming row is rejected when the user is not a proofreader and either the
				// local or the incoming row is ProofRead. For a proofreader those checks are
				// skipped and only the Locked branch can reject.
				bool mySegmentIsNewer = true;
				bool appliedLog = false;


				//checked out proofreader status but checked in translator proof status
				if (!userIsProofreader && data.translationStatusCollection[row].ProofRead)
				{
					mySegmentIsNewer = false;
				}
				else if (!userIsProofreader && this.Status[i].ProofRead)
				{
					mySegmentIsNewer = false;
				}
				//forceWriteIfSourceOrTargetIsDifferent, because source is locked, but target is different
				//this can happen in the case of a merge/re-analyze: the source is locked because of 100%, but the target can contain corrections to the formatting
				else if (data.translationStatusCollection[row].Locked)
				{
					//fixSourceInTargetWhenLocked
					if (this.Status[i].Locked || data.source[row].Text != this.Source[i].Text || data.target[row].Text != this.Target[i].Text || data.target[row].Tags.Count != this.Target[i].Tags.Count)
					{
						mySegmentIsNewer = false;
					}
					else
					{
						//unlock the row and accept the formatting fix on target
						mySegmentIsNewer = false;
						// When all of them match, the incoming segments are not copied; the local
						// row is only unlocked and marked dirty, and this still counts as applied.
						data.translationStatusCollection[row].Locked = false;
						data.translationStatusCollection[row].dirty = true;
						appliedLog = true;
					}
				}
				if (mySegmentIsNewer)
				{
					data.source[row] = this.Source[i];
					data.target[row] = this.Target[i];
					// The local row's DocumentStatusInfo is kept and put onto the incoming status
					// object, so document-level status is never taken from the incoming row.
					DocumentStatusInfo docStatus = data.translationStatusCollection[row].DocumentStatusInfo;
					data.translationStatusCollection[row] = this.Status[i];
					data.translationStatusCollection[row].DocumentStatusInfo = docStatus;
					data.translationStatusCollection[row].dirty = true;
					appliedLog = true;
					
				}
				if (!appliedLog)
				{
					// Failed entries record the local row as it stays in data, not the rejected
					// incoming version.
					failedList.Idx.Add(row);
					failedList.Source.Add(data.source[row]);
					failedList.Target.Add(data.target[row]);
					failedList.Status.Add(data.translationStatusCollection[row]);
				}
			}
			failedList.unsuccessfulCommits = failedList.Idx.Count;
			return failedList;
		}


		/// <summary>
		/// Determines changes modified after log source's last referesh, and group name.
		/// </summary>
		public void AddRowsModifiedBeetween(TranslationDocData data, TimeStamp lowerLimit, TimeStamp UpperLimit)
		{
			// The loop runs over data.source's count, so target and translationStatusCollection
			// must be at least as long.
			for (int i = 0; i < data.source.Count; i++)
			{
				TimeStamp lastModified = data.translationStatusCollection[i].LastModifiedTime;
				// Lower bound is exclusive and upper bound inclusive: with limits 10 and 20, time
				// 10 is skipped and 20 is taken, so back-to-back windows never take a row twice.
				if (lastModified.Time > lowerLimit.Time && lastModified.Time <= UpperLimit.Time)
				{
					this.Idx.Add(i);
					this.Source.Add(data.source[i]);
					this.Target.Add(data.target[i]);
					this.Status.Add(data.translationStatusCollection[i]);
				}
			}
		}


		public void CompactSave(ByteBuffer buf)
		{
			// Each optional field owns one bit, from 1 for DocName up to 2048 for DebugInfo.
			// Example: only DocName and Idx present gives 1 + 128 = 129.
			uint hasWhat = 0;
			
			if (DocName != null) hasWhat += 1;
			if (this.TargetLangCode != null) hasWhat += 2;
			if (DocumentStatus.HasValue) hasWhat += 4;
			if (AssignedTranslatorName != null) hasWhat += 8;
			if (AssignedReviewer1Name != null) hasWhat += 16;
			if (AssignedReviewer2Name != null) hasWhat += 32;
			if (documentRemovedFromProject) hasWhat += 64;
			if (Idx != null) hasWhat += 128;
			if (Source != null) hasWhat += 256;
			if (Target != null) hasWhat += 512;
			if (Status != null) hasWhat += 1024;
			if (DebugInfo != null) hasWhat += 2048;
			buf.WriteUint(hasWhat);

			buf.WriteGUID(this.DocumentGuid);
			buf.WriteDateTime(this.Deadline);	
			
			this.LastModifiedInServerDB.CompactSave(buf);
			this.LastImportedTime.CompactSave(buf);
			buf.WriteInt(this.unsuccessfulCommits);
			buf.WriteByte((byte)ToDo);
			if (DocName != null) buf.WriteString(DocName);
			if (this.TargetLangCode != null) buf.WriteString(TargetLangCode);
			// DocumentStatus is likewise stored as a single byte.
			if (DocumentStatus.HasValue) buf.WriteByte((byte)DocumentStatus.Value);
			if (AssignedTranslatorName != null) buf.WriteString(AssignedTranslatorName);
			if (AssignedReviewer1Name != null) buf.WriteString(AssignedReviewer1Name);
			if (AssignedReviewer2Name != null) buf.WriteString(AssignedReviewer2Name);
			if (this.Idx != null)
			{
				// Idx is written with its count first so CompactLoad knows how many ints to read.
				buf.WriteInt(Idx.Count);
				foreach (int i in Idx) buf.WriteInt(i);

			}
			// The three row lists are written in the order Source, Target, Status, and CompactLoad
			// reads them in that order.
			if (this.Source != null) buf.CompactSaveArray(this.Source);
			if (this.Target != null) buf.CompactSaveArray(this.Target);
			if (this.Status != null) buf.CompactSaveArray(this.Status);
			if (this.DebugInfo != null) buf.WriteString(DebugInfo);

			
		}

		public void CompactLoad(ByteBuffer buff)
		{	
			// Reads the fixed fields in the exact order CompactSave writes them; changing either
			// method requires the same change in the other.
			uint hasWhat = (uint)buff.ReadUint();
			this.DocumentGuid = buff.ReadGUID();
			this.Deadline = buff.ReadDateTime();
			this.LastModifiedInServerDB = new TimeStamp(buff);
			this.LastImportedTime = new TimeStamp(buff);
			this.unsuccessfulCommits = buff.ReadInt();
			this.ToDo = (ServerDocUpdateTask)(int)buff.ReadByte();
			
			// An absent bit sets the field to null, so loading into a reused instance does not
			// keep old values.
			if ((hasWhat & 1) > 0) DocName = buff.ReadString(); else DocName = null;
			if ((hasWhat & 2) > 0) TargetLangCode = buff.ReadString(); else TargetLangCode = null;
			if ((hasWhat & 4) > 0) DocumentStatus = (DocumentStatus)buff.ReadByte(); else DocumentStatus = null;
			if ((hasWhat & 8) > 0) AssignedTranslatorName = buff.ReadString(); else AssignedTranslatorName = null;
			if ((hasWhat & 16) > 0) AssignedReviewer1Name = buff.ReadString(); else AssignedReviewer1Name = null;
			if ((hasWhat & 32) > 0) AssignedReviewer2Name = buff.ReadString(); else AssignedReviewer2Name = null;
			this.documentRemovedFromProject = (hasWhat & 64) != 0;
			if ((hasWhat & 128) > 0)
			{
				
				int n = buff.ReadInt();
				this.Idx = new List<int>();
				for (int i = 0; i < n; i++) this.Idx.Add(buff.ReadInt());
			}
			else this.Idx = null;
			// Source, Target and Status are rebuilt as new List objects from the loaded arrays.
			if ((hasWhat & 256) > 0) this.Source = new List<Segment>(buff.CreateAndCompactLoadArray(false, b => { Segment seg = new Segment(); seg.CompactLoad(b); return seg; })); else this.Source = null;
			if ((hasWhat & 512) > 0) this.Target = new List<Segment>(buff.CreateAndCompactLoadArray(false, b => { Segment seg = new Segment(); seg.CompactLoad(b); return seg; })); else this.Target = null;
			if ((hasWhat & 1024) > 0) this.Status = new List<TranslationSegmentStatus>(buff.CreateAndCompactLoadArray(false, b => { TranslationSegmentStatus st = new TranslationSegmentStatus(); st.CompactLoad(b); return st; })); else this.Status = null;
			if ((hasWhat & 2048) > 0) DebugInfo = buff.ReadString(); else DebugInfo = null;

			// CompactSave never sets bit 4096; a stream that does carries a 3-byte length and then
			// that many bytes, which are skipped unread.
			if ((hasWhat & 4096) > 0)
			{
				//future backward compatibility
				int skip = buff.Read3ByteUint();
				buff.SkipBytes(skip);
			}
		}
	}

	public enum ServerDocUpdateTask
	{
		Update, FullDownload, Remove, MetaOnly
	}
}
