/*
 * Carries the editable fields of a corpus. The descriptive fields go to HrUpdateInfo, and the
 * indexing settings are held here as public fields. The fields can be set directly or copied from
 * a CorpusInfo or a CorpusRegisteredInfo, whose property names differ but map onto the same
 * fields. SetNextScheduledIndexingTime moves the schedule forward by the update frequency, and the
 * object cannot be compact-saved.
 */
using System;
using RentaZo.Common.ResFx.Heavy;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class CorpusUpdateInfo : HrUpdateInfo
	{
		/// <summary>
		/// These initial values are always replaced, because every constructor ends in the full
		/// constructor, which assigns all the indexing fields.
		/// </summary>
		public bool EnableIndexing = true;

		public bool EnablePriorityIndexing = true;

		public DateTime IndexingNextScheduleTime = DateTime.UtcNow;

		public bool IndexOnlyIfProjectOrPublished;

		public UpdateFrequency IndexUpdateFrequency;

		public bool ScheduledIndexUpdate;

		public bool SuspendIndexingUntilNextScheduleEvent = true;

		public CorpusUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, bool enableIndexing, bool enablePriorityIndexing, DateTime indexingNextScheduleTime, bool indexOnlyIfProjectOrPublished, UpdateFrequency indexUpdateFrequency, bool scheduledIndexUpdate, bool suspendIndexingUntilNextScheduleEvent)
			: base(name, description, clientId, projectId, defaultDomain, defaultSubject, isReadOnly)
		{
			EnableIndexing = enableIndexing;
			EnablePriorityIndexing = enablePriorityIndexing;
			IndexingNextScheduleTime = indexingNextScheduleTime;
			IndexOnlyIfProjectOrPublished = indexOnlyIfProjectOrPublished;
			IndexUpdateFrequency = indexUpdateFrequency;
			ScheduledIndexUpdate = scheduledIndexUpdate;
			SuspendIndexingUntilNextScheduleEvent = suspendIndexingUntilNextScheduleEvent;
		}

		public CorpusUpdateInfo(CorpusInfo ci)
			: this(ci.Name, ci.Description, ci.Client, ci.Project, ci.Domain, ci.Subject, ci.ReadOnly, ci.EnableIndexing, ci.EnablePriorityIndexing, ci.IndexingNextScheduleTime, ci.IndexOnlyIfProjectOrPublished, ci.IndexUpdateFrequency, ci.ScheduledIndexUpdate, ci.SuspendIndexingUntilNextScheduleEvent)
		{
		}

		public CorpusUpdateInfo(CorpusRegisteredInfo ci)
			: this(ci.Name, ci.Description, ci.ClientID, ci.ProjectID, ci.DefaultDomain, ci.DefaultSubject, ci.IsReadOnly, ci.EnableIndexing, ci.EnablePriorityIndexing, ci.IndexingNextScheduleTime, ci.IndexOnlyIfProjectOrPublished, ci.IndexUpdateFrequency, ci.ScheduledIndexUpdate, ci.SuspendIndexingUntilNextScheduleEvent)
		{
		}

		/// <summary>
		/// Advances IndexingNextScheduleTime by one frequency step at least once, repeating until
		/// it is no earlier than the current UTC time. For example, with Daily, a schedule of
		/// yesterday 10:00 and a current time of today 09:00, one step gives today 10:00 and the
		/// loop stops. A schedule already in the future still moves one step, and Never leaves the
		/// time unchanged.
		/// </summary>
		public void SetNextScheduledIndexingTime()
		{
			if (IndexUpdateFrequency == UpdateFrequency.Never)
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
			while (!(IndexingNextScheduleTime >= DateTime.UtcNow));
		}

		/// <summary>
		/// Always throws NotSupportedException.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			throw new NotSupportedException();
		}
	}
}
