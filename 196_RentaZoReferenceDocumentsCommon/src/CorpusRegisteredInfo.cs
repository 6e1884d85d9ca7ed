/*
 * Holds the registration record of a corpus. The record has its descriptive properties, which are
 * passed to the HrInfo base, plus its indexing settings, its language list and its index
 * statistics, and none of these change after construction. Instances are built from
 * CorpusProperties plus a GlobalIndexInfo, optionally keeping the indexing settings of an earlier
 * record, or are read back from a ByteBuffer. CompactSaveMembers and the ByteBuffer constructor
 * must stay in step: both handle flags 1 to 6, then the schedule time, the frequency byte, the
 * optional language array and last a skippable region with the statistics. WithGlobalIndexInfo
 * uses ExtractCorpusProperties to rebuild a record with fresh statistics while keeping everything
 * else.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx.Heavy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Languages;


namespace RentaZo.ReferenceDocuments.Common
{
	public class CorpusRegisteredInfo : HrInfo
	{
		public readonly bool EnableIndexing;

		public readonly bool EnablePriorityIndexing;

		public readonly DateTime IndexingNextScheduleTime;

		public readonly bool IndexOnlyIfProjectOrPublished;

		public readonly UpdateFrequency IndexUpdateFrequency;

		public readonly bool ScheduledIndexUpdate;

		public readonly bool SuspendIndexingUntilNextScheduleEvent;

		/// <summary>
		/// Private copy of the languages, wrapped read-only so that neither callers nor the source
		/// enumerable can change it later.
		/// </summary>
		private readonly ReadOnlyCollection<string> langlist;

		public IEnumerable<string> Languages => langlist;

		/// <summary>
		/// Number of indexed entries; it is -1 when the record is loaded from data without the
		/// statistics region.
		/// </summary>
		public readonly int IndexedEntryCount;

		public readonly DateTime LastUsed;

		public readonly DateTime LastModified;

		/// <summary>
		/// The value that MatchesCurrentVersion checks Version against.
		/// </summary>
		public const int CurrentVersion = 3;

		/// <summary>
		/// Builds a new record with default indexing settings. Indexing, priority indexing and the
		/// project-or-published restriction are on, updates are weekly, and there is no scheduled
		/// update or suspension. Passing null makes the next schedule time the current UTC time. A
		/// statistics date of DateTime.MinValue counts as missing and is replaced by the current
		/// UTC time.
		/// </summary>
		public CorpusRegisteredInfo(CorpusProperties myProperties, GlobalIndexInfo globalIndexInfo, string directory)
			: this(myProperties.Guid, myProperties.DataVersion, directory, myProperties.Name, myProperties.Description, myProperties.Client, myProperties.Project, myProperties.Domain, myProperties.Subject, myProperties.ReadOnly, myProperties.Languages, globalIndexInfo.IndexedEntryCount, (globalIndexInfo.LastUsed != DateTime.MinValue) ? globalIndexInfo.LastUsed : DateTime.UtcNow, (globalIndexInfo.LastModified != DateTime.MinValue) ? globalIndexInfo.LastModified : DateTime.UtcNow, enableIndexing: true, enablePriorityIndexing: true, null, indexOnlyIfProjectOrPublished: true, UpdateFrequency.Weekly, scheduledIndexUpdate: false, suspendIndexingUntilNextScheduleEvent: false)
		{
		}

		/// <summary>
		/// Rebuilds a record from fresh properties and statistics while copying every indexing
		/// setting from info. A DateTime.MinValue date in globalIndexInfo falls back to the date in
		/// info rather than to the current time.
		/// </summary>
		public CorpusRegisteredInfo(CorpusProperties myProperties, GlobalIndexInfo globalIndexInfo, CorpusRegisteredInfo info, string directory)
			: this(myProperties.Guid, myProperties.DataVersion, directory, myProperties.Name, myProperties.Description, myProperties.Client, myProperties.Project, myProperties.Domain, myProperties.Subject, myProperties.ReadOnly, myProperties.Languages, globalIndexInfo.IndexedEntryCount, (globalIndexInfo.LastUsed != DateTime.MinValue) ? globalIndexInfo.LastUsed : info.LastUsed, (globalIndexInfo.LastModified != DateTime.MinValue) ? globalIndexInfo.LastModified : info.LastModified, info.EnableIndexing, info.EnablePriorityIndexing, info.IndexingNextScheduleTime, info.IndexOnlyIfProjectOrPublished, info.IndexUpdateFrequency, info.ScheduledIndexUpdate, info.SuspendIndexingUntilNextScheduleEvent)
		{
		}

		public CorpusRegisteredInfo(Guid guid, int version, string directory, string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, IEnumerable<string> languages, int indexedEntryCount, DateTime lastUsed, DateTime lastModified, bool enableIndexing = true, bool enablePriorityIndexing = true, DateTime? indexingNextScheduleTime = null, bool indexOnlyIfProjectOrPublished = true, UpdateFrequency indexUpdateFrequency = UpdateFrequency.Weekly, bool scheduledIndexUpdate = false, bool suspendIndexingUntilNextScheduleEvent = false)
			: base(guid, version, directory, name, description, "", clientId, projectId, defaultDomain, defaultSubject, isReadOnly, true)
		{
			// Copying into a new list detaches the stored languages from the caller's enumerable.
			langlist = new ReadOnlyCollection<string>(new List<string>(languages));
			EnableIndexing = enableIndexing;
			EnablePriorityIndexing = enablePriorityIndexing;
			// A null schedule time means the current UTC time, taken when the record is built.
			IndexingNextScheduleTime = (indexingNextScheduleTime.HasValue ? indexingNextScheduleTime.Value : DateTime.UtcNow);
			IndexOnlyIfProjectOrPublished = indexOnlyIfProjectOrPublished;
			IndexUpdateFrequency = indexUpdateFrequency;
			ScheduledIndexUpdate = scheduledIndexUpdate;
			SuspendIndexingUntilNextScheduleEvent = suspendIndexingUntilNextScheduleEvent;
			IndexedEntryCount = indexedEntryCount;
			LastUsed = lastUsed;
			LastModified = lastModified;
		}

		public override bool MatchesCurrentVersion()
		{
			// Compares with the literal 3, which has to be kept equal to CurrentVersion.
			return base.Version == 3;
		}

		/// <summary>
		/// Returns true when a stored language matches lang. Both lang and each stored language
		/// first pass through the same LangCodeHelper normalisation, then are compared
		/// case-insensitively under the invariant culture. An empty language list always gives
		/// false.
		/// </summary>
		public bool ContainsLanguage(string lang)
		{
			lang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang);
			foreach (string language in Languages)
			{
				string mainLangCodeOrFullCodeForChinese = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(language);
				if (mainLangCodeOrFullCodeForChinese.Equals(lang, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the base descriptive fields and the languages into a new CorpusProperties. The
		/// directory, indexing settings and statistics are not part of it, which is why
		/// WithGlobalIndexInfo passes Directory and this separately.
		/// </summary>
		public CorpusProperties ExtractCorpusProperties()
		{
			CorpusProperties corpusProperties = new CorpusProperties();
			corpusProperties.Guid = base.Guid;
			corpusProperties.DataVersion = base.Version;
			corpusProperties.Name = base.Name;
			corpusProperties.Description = base.Description;
			corpusProperties.Client = base.ClientID;
			corpusProperties.Domain = base.DefaultDomain;
			corpusProperties.Subject = base.DefaultSubject;
			corpusProperties.Project = base.ProjectID;
			corpusProperties.ReadOnly = base.IsReadOnly;
			corpusProperties.Languages = Languages.ToList();
			return corpusProperties;
		}

		/// <summary>
		/// Returns a new record with the statistics from globalIndexInfo and everything else taken
		/// from this one; the current instance is left unchanged.
		/// </summary>
		public CorpusRegisteredInfo WithGlobalIndexInfo(GlobalIndexInfo globalIndexInfo)
		{
			return new CorpusRegisteredInfo(ExtractCorpusProperties(), globalIndexInfo, this, Directory);
		}

		/// <summary>
		/// Writes the members that follow the base data. The order here must match the ByteBuffer
		/// constructor exactly, or every later field is misread.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
			if (EnableIndexing)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (EnablePriorityIndexing)
			{
				compactSerializationHelper.SetFlag(2);
			}
			if (IndexOnlyIfProjectOrPublished)
			{
				compactSerializationHelper.SetFlag(3);
			}
			if (ScheduledIndexUpdate)
			{
				compactSerializationHelper.SetFlag(4);
			}
			if (SuspendIndexingUntilNextScheduleEvent)
			{
				compactSerializationHelper.SetFlag(5);
			}
			// Flag 6 records whether the language array follows, so an empty list writes no array
			// at all.
			if (langlist.Count > 0)
			{
				compactSerializationHelper.SetFlag(6);
			}
			compactSerializationHelper.SaveFlags();
			buf.WriteDateTime(IndexingNextScheduleTime);
			buf.WriteByte((byte)IndexUpdateFrequency);
			if (langlist.Count > 0)
			{
				buf.CompactSaveArray(langlist);
			}
			// The statistics go into a skip-bytes region, so a reader that finds the region reads
			// them and then moves to its end.
			compactSerializationHelper.StartSkipBytesRegion();
			buf.WriteInt(IndexedEntryCount);
			buf.WriteDateTime(LastUsed);
			buf.WriteDateTime(LastModified);
			compactSerializationHelper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Reads a record written by CompactSaveMembers in the same order: flags, schedule time,
		/// frequency byte, the language array if flag 6 is set, then the optional statistics
		/// region.
		/// </summary>
		public CorpusRegisteredInfo(ByteBuffer buf, string directory)
			: base(buf, directory)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			EnableIndexing = compactSerializationHelper.IsFlagSet(1);
			EnablePriorityIndexing = compactSerializationHelper.IsFlagSet(2);
			IndexOnlyIfProjectOrPublished = compactSerializationHelper.IsFlagSet(3);
			ScheduledIndexUpdate = compactSerializationHelper.IsFlagSet(4);
			SuspendIndexingUntilNextScheduleEvent = compactSerializationHelper.IsFlagSet(5);
			IndexingNextScheduleTime = buf.ReadDateTime();
			IndexUpdateFrequency = (UpdateFrequency)buf.ReadByte();
			if (compactSerializationHelper.IsFlagSet(6))
			{
				langlist = new ReadOnlyCollection<string>(buf.CreateAndCompactLoadArrayString());
			}
			else
			{
				// Without flag 6 the list is empty, never null.
				langlist = new ReadOnlyCollection<string>(new string[0]);
			}
			// When the statistics region is present, its three values are read and any further
			// bytes inside it are skipped.
			if (compactSerializationHelper.GetSkipBytes())
			{
				IndexedEntryCount = buf.ReadInt();
				LastUsed = buf.ReadDateTime();
				LastModified = buf.ReadDateTime();
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
			else
			{
				// Without the region the count is -1 and both dates are DateTime.MinValue.
				IndexedEntryCount = -1;
				LastUsed = DateTime.MinValue;
				LastModified = DateTime.MinValue;
			}
		}
	}
}
