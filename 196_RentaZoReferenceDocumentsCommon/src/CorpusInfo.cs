/*
 * Holds the descriptive, indexing and scheduling metadata of one corpus, identified by a Guid and
 * counted as local when ServerURL is empty, remote otherwise. UpdateMutableProperties refreshes
 * the user-editable fields from a CorpusProperties, and UpdateIndexRelatedProperties refreshes
 * index statistics and schedule from another CorpusInfo. CompactSave and the ByteBuffer
 * constructor form a pair. Both handle a flag word, then fixed fields, then optional fields gated
 * by flags, then the language list, then a trailing region of index statistics, so the two must
 * keep the same order.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Security;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using System.Xml.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusInfo : IPermissionSource, ICompactSerializable, INameGuidProvider
	{
		public int DataVersion = 1;

		public bool ReadOnly;

		/// <summary>
		/// Each new instance gets a fresh Guid; the ByteBuffer constructor overwrites it with the
		/// stored one.
		/// </summary>
		private Guid id = Guid.NewGuid();

		public string Name = string.Empty;

		public string Description = string.Empty;

		public string Project = string.Empty;

		public string Client = string.Empty;

		public string Subject = string.Empty;

		public string Domain = string.Empty;

		private List<string> langlist = new List<string>();

		/// <summary>
		/// Guid.Empty means no project restriction; IsRestrictedToProject tests exactly this.
		/// </summary>
		public Guid RestrictedProjectId = Guid.Empty;

		public Guid MasterResourceGuid = Guid.Empty;

		public string FullPath = string.Empty;

        /// <summary>
        /// A null or empty value makes the corpus local; any other value makes GetResourceType
        /// report Remote.
        /// </summary>
        public string ServerURL = string.Empty;

		public DateTime LastModified = DateTime.MinValue;

		public DateTime LastUsed = DateTime.MinValue;

		private bool isValid = true;

		/// <summary>
		/// Set to -1 by the ByteBuffer constructor when the stored data has no statistics region.
		/// </summary>
		public int IndexedEntryCount;

		[XmlIgnore]
		public bool HasIncorrectVerison;

		public bool IsPublished;

		public bool EnableIndexing = true;

		public bool EnablePriorityIndexing = true;

		public bool IndexOnlyIfProjectOrPublished;

		public bool ScheduledIndexUpdate;

		public DateTime IndexingNextScheduleTime = DateTime.UtcNow;

		public bool SuspendIndexingUntilNextScheduleEvent = true;

		public UpdateFrequency IndexUpdateFrequency;


		string INameGuidProvider.Name => Name;

		public List<string> Languages
		{
			get
			{
				return langlist;
			}
			set
			{
				langlist = value;
			}
		}

        public Guid Guid
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		[XmlIgnore]
		public bool IsValid
		{
			get
			{
				// Validity is taken from the isValid field alone, whatever the data version.
				return isValid;
			}
			set
			{
				isValid = value;
			}
		}

		[XmlIgnore]
		protected int permission = -1;

		/// <summary>
		/// The argument and each stored code go through the same LangCodeHelper normalization
		/// before an invariant, case-insensitive comparison, so codes match on their normalized
		/// form.
		/// </summary>
		public bool ContainsLanguage(string lang)
		{
			lang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang);
			foreach (string language in Languages)
			{
				if (LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(language).Equals(lang, StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		public CorpusInfo()
		{
		}

		[XmlIgnore]
		public string ProjectName => Name;

		[XmlIgnore]
		public int Permission
		{
			get
			{
				return permission;
			}
			set
			{
				permission = value;
			}
		}

		/// <summary>
		/// Copies the editable fields from cp but not its Guid or DataVersion, so identity and
		/// format version stay as they are.
		/// </summary>
		public void UpdateMutableProperties(CorpusProperties cp)
		{
			ReadOnly = cp.ReadOnly;
			Name = cp.Name;
			Description = cp.Description;
			Project = cp.Project;
			Client = cp.Client;
			Domain = cp.Domain;
			Subject = cp.Subject;
			//This code deep copies the CP's lists because that's the only reference we keep of it.
			Languages = new List<string>(cp.Languages);
		}

		/// <summary>
		/// Copies statistics, indexing switches, schedule and FullPath from cp; IsPublished,
		/// SuspendIndexingUntilNextScheduleEvent and the descriptive fields are left alone.
		/// </summary>
		public void UpdateIndexRelatedProperties(CorpusInfo cp)
		{
			IndexedEntryCount = cp.IndexedEntryCount;
			LastModified = cp.LastModified;
			LastUsed = cp.LastUsed;
			EnableIndexing = cp.EnableIndexing;
			EnablePriorityIndexing = cp.EnablePriorityIndexing;
			IndexOnlyIfProjectOrPublished = cp.IndexOnlyIfProjectOrPublished;
			ScheduledIndexUpdate = cp.ScheduledIndexUpdate;
			IndexingNextScheduleTime = cp.IndexingNextScheduleTime;
			IndexUpdateFrequency = cp.IndexUpdateFrequency;
			FullPath = cp.FullPath;
			// Runs after the copies above, so the LastModified and LastUsed taken from cp are
			// replaced by the current UTC time.
			LastModified = (LastUsed = DateTime.UtcNow);
		}

		/// <summary>
		/// Equal means the same Guid with both local or both remote; names and all other fields are
		/// ignored.
		/// </summary>
		public bool Equals(CorpusInfo other)
		{
			if (Guid != other.Guid)
			{
				return false;
			}
			if (GetResourceType() != other.GetResourceType())
			{
				return false;
			}
			return true;
		}

		public ResourceType GetResourceType()
		{
			if (string.IsNullOrEmpty(ServerURL))
			{
				return ResourceType.Local;
			}
			return ResourceType.Remote;
		}

		public bool IsLocal()
		{
			return string.IsNullOrEmpty(ServerURL);
		}

		/// <summary>
		/// The indexing schedule event should ocure based on the schedule frequency aligned with the original start date time
		/// If the original start time somehow falls behind in the previous sheduled event, then the new start time should be adjusted 
		/// </summary>
		public void SetNextScheduledIndexingTime()
		{
			// Monthly leaves the time unchanged. Otherwise the do-while adds at least one step
			// even when the time is already in the future, then keeps stepping until it is no
			// earlier than now. Example: Daily, next time 08:00 three days ago, now 10:00: the
			// steps give 08:00 two days ago, yesterday and today, then 08:00 tomorrow, where the
			// loop stops.
			if (IndexUpdateFrequency == UpdateFrequency.Monthly)
			{
				return;
			}
			do
			{
				switch (IndexUpdateFrequency)
				{
				case UpdateFrequency.Daily:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddDays(1.0);
					break;
				case UpdateFrequency.Weekly:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddDays(7.0);
					break;
				case UpdateFrequency.EachHour:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddHours(1.0);
					break;
				case UpdateFrequency.Each4Hour:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddHours(4.0);
					break;
				case UpdateFrequency.Each8Hour:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddHours(8.0);
					break;
				case UpdateFrequency.Each12Hour:
					IndexingNextScheduleTime = IndexingNextScheduleTime.AddHours(12.0);
					break;
				}
			}
			while (IndexingNextScheduleTime < DateTime.UtcNow);
		}

		public bool IsRestrictedToProject()
		{
			return RestrictedProjectId != Guid.Empty;
		}

		/// <summary>
		/// Shallow copy: the clone shares the same Languages list instance, so changing the list's
		/// contents shows in both until one side is given a new list.
		/// </summary>
		public CorpusInfo Clone()
		{
			return (CorpusInfo)MemberwiseClone();
		}

		/// <summary>
		/// Each optional value is written only when its flag is set, and the constructor reads them
		/// in this same order. RestrictedProjectId, MasterResourceGuid and HasIncorrectVerison are
		/// not stored.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);
			if (ReadOnly)
			{
				csh.SetFlag(1);
			}
			if (EnableIndexing)
			{
				csh.SetFlag(2);
			}
			if (EnablePriorityIndexing)
			{
				csh.SetFlag(3);
			}
			if (IndexOnlyIfProjectOrPublished)
			{
				csh.SetFlag(4);
			}
			if (ScheduledIndexUpdate)
			{
				csh.SetFlag(5);
			}
			if (SuspendIndexingUntilNextScheduleEvent)
			{
				csh.SetFlag(6);
			}
			if (IsPublished)
			{
				csh.SetFlag(7);
			}
			if (isValid)
			{
				csh.SetFlag(8);
			}
			if (Permission != -1)
			{
				csh.SetFlag(9);
			}
			if (!string.IsNullOrEmpty(FullPath))
			{
				csh.SetFlag(10);
			}
			if (!string.IsNullOrEmpty(ServerURL))
			{
				csh.SetFlag(11);
			}
			csh.SaveFlags();
			buf.WriteCompactNumber(DataVersion);
			buf.WriteGUID(Guid);
			buf.WriteString(Name);
			buf.WriteString(Description);
			buf.WriteString(Project);
			buf.WriteString(Client);
			buf.WriteString(Subject);
			buf.WriteString(Domain);
			if (!string.IsNullOrEmpty(FullPath))
			{
				buf.WriteString(FullPath);
			}
			if (!string.IsNullOrEmpty(ServerURL))
			{
				buf.WriteString(ServerURL);
			}
			buf.WriteByte((byte)IndexUpdateFrequency);
			buf.WriteDateTime(IndexingNextScheduleTime);
			if (Permission != -1)
			{
				buf.WriteCompactNumber(Permission);
			}
			// The statistics are written last, inside a skip region, so a reader can tell whether
			// the region is present and use defaults when it is not.
			buf.CompactSaveArray(Languages, false);
			csh.StartSkipBytesRegion();
			buf.WriteInt(IndexedEntryCount);
			buf.WriteDateTime(LastUsed);
			buf.WriteDateTime(LastModified);
			csh.EndSkipBytesRegion();
		}

		public CorpusInfo(ByteBuffer buf)
		{
			// Reads in exactly the order CompactSave writes; any change to one side must be
			// mirrored on the other.
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			ReadOnly = csh.IsFlagSet(1);
			EnableIndexing = csh.IsFlagSet(2);
			EnablePriorityIndexing = csh.IsFlagSet(3);
			IndexOnlyIfProjectOrPublished = csh.IsFlagSet(4);
			ScheduledIndexUpdate = csh.IsFlagSet(5);
			SuspendIndexingUntilNextScheduleEvent = csh.IsFlagSet(6);
			IsPublished = csh.IsFlagSet(7);
			// Flag 8 restores the private isValid field.
			isValid = csh.IsFlagSet(8);
			DataVersion = buf.ReadCompactNumber();
			Guid = buf.ReadGUID();
			Name = buf.ReadString();
			Description = buf.ReadString();
			Project = buf.ReadString();
			Client = buf.ReadString();
			Subject = buf.ReadString();
			Domain = buf.ReadString();
			if (csh.IsFlagSet(10))
			{
				FullPath = buf.ReadString();
			}
			if (csh.IsFlagSet(11))
			{
				ServerURL = buf.ReadString();
			}
			IndexUpdateFrequency = (UpdateFrequency)buf.ReadByte();
			IndexingNextScheduleTime = buf.ReadDateTime();
			// Flag 9 is tested after the schedule fields because the permission number follows
			// them in the stream.
			if (csh.IsFlagSet(9))
			{
				Permission = buf.ReadCompactNumber();
			}
			else
			{
				Permission = -1;
			}
			Languages = new List<string>(buf.CreateAndCompactLoadArrayString(false));
			// Without the statistics region, the count becomes -1 and both dates become
			// DateTime.MinValue.
			if (csh.GetSkipBytes())
			{
				IndexedEntryCount = buf.ReadInt();
				LastUsed = buf.ReadDateTime();
				LastModified = buf.ReadDateTime();
				csh.SkipToEndOfSkipRegion();
			}
			else
			{
				IndexedEntryCount = -1;
				LastUsed = DateTime.MinValue;
				LastModified = DateTime.MinValue;
			}
		}

	}
}
