/*
 * Applies one property change to a set of termbase entries as a background job shown with a
 * progress form. EditEntries starts the run, and DoJob walks the positions. A position whose value
 * appears among the deleted-duplicate positions is skipped. Every other position is fetched
 * through the getEntryByPosition callback, changed according to the property key, and handed back
 * through updateEntry. Keys ending in 1 act on every term of lang1, and those ending in 2 act on
 * lang2. Progress advances once per written entry, and cancellation is checked after each write.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	/// <summary>
	/// Class used to edit the selected entries in a batch in a separate thread with a progress bar.
	/// </summary>
	public class TBBatchEditJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		/// <summary>
		/// Positions of the entries that are to be edited
		/// </summary>
		IEnumerable<int> positions;

		/// <summary>
		/// Contains the deleted entry indexes in the result list for entries that were duplicate entries.
		/// These entries are not given to the user to handle, only one copy is left, therefore we must discard the copies.
		/// </summary>
		Dictionary<int, int> deletedEntryPositions;

		/// <summary>
		/// Key: name of the property, Value: the new value
		/// </summary>
		KeyValuePair<string, object> property;

		/// <summary>
		/// Parameter that is needed to be passed to modify the property of the entry.
		/// </summary>
		object param;

		/// <summary>
		/// Language codes whose terms the suffix-1 and suffix-2 properties change; an entry that
		/// lacks the language is left as it is.
		/// </summary>
		string lang1;
		string lang2;

		/// <summary>
		/// Read and write-back callbacks keyed by position; the job mutates the returned entry and
		/// always passes it to updateEntry, so the caller decides how changes are stored.
		/// </summary>
		Func<int, TBEntry> getEntryByPosition;
		Action<int, TBEntry> updateEntry;

		/// <summary>
		/// Only stores its arguments; DoJob enumerates positions twice, once for Count and once for
		/// the loop, so a lazy sequence runs twice.
		/// </summary>
		public TBBatchEditJob(
			IEnumerable<int> positions, 
			Dictionary<int, int> deletedEntryIds, 
			KeyValuePair<string, object> property, 
			object param, 
			string lang1, 
			string lang2,
			Func<int, TBEntry> getEntryByPosition,
			Action<int, TBEntry> updateEntry
		)
		{
			this.positions = positions;
			this.deletedEntryPositions = deletedEntryIds;
			this.property = property;
			this.param = param;
			this.lang1 = lang1;
			this.lang2 = lang2;
			this.getEntryByPosition = getEntryByPosition;
			this.updateEntry = updateEntry;
		}

		/// <summary>
		/// Hands this job to ClientJobExecuter, which shows a progress form owned by ownerForm and
		/// runs DoJob.
		/// </summary>
		public void EditEntries(Form ownerForm)
		{
			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(this, ownerForm, false, false);
		}

		public override void DoJob()
		{
			base.JobInfo.MaxGlobalProgress = (base.JobInfo.MaxProgress = positions.Count());
			base.JobInfo.CurrentGlobalProgress = (base.JobInfo.CurrentProgress = 0);
			foreach (int i in positions)
			{
				// The check looks at the dictionary's values, not its keys: with {7: 3}, position
				// 3 is skipped and position 7 is edited.
				if (this.deletedEntryPositions.ContainsValue(i))
				{
					continue;
				}

				TBEntry entryFromEntryId = getEntryByPosition.Invoke(i);

				// property.Value is cast to the type each case expects, so a mismatched value
				// throws, e.g. a string given for IsForbidden1. A key with no matching case leaves
				// the entry unchanged, but the entry is still written back.
				switch (property.Key)
				{
					case "Project": entryFromEntryId.ProjectID = (string)property.Value; break;
					case "Client": entryFromEntryId.ClientID = (string)property.Value; break;
					case "Domain": entryFromEntryId.Domain = (string)property.Value; break;
					case "Subject": entryFromEntryId.Subject = (string)property.Value; break;
					case "Note": entryFromEntryId.Note = (string)property.Value; break;
					case "PrefixMatching1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								// param is read only for the prefix-matching keys and must then
								// hold a bool; true drops the stored prefix boundaries before the
								// new match mode is set.
								if ((bool)param)
								{
									term.PrefixBoundaries = null;
								}
								term.PartialMatch = (TBPartialMatch)property.Value;
							}
						}
						break;
					case "CaseSense1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								term.CaseSense = (TBCaseSense)property.Value;
							}
						}
						break;
					case "IsForbidden1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								term.IsForbidden = (bool)property.Value;
							}
						}
						break;
					case "PartOfSpeech1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								term.GrammarPartOfSpeech = (string)property.Value;
							}
						}
						break;
					case "Gender1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								term.GrammarGender = (string)property.Value;
							}
						}
						break;
					case "Number1":
						if (entryFromEntryId.Languages.ContainsStrict(lang1))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang1].Terms)
							{
								term.GrammarNumber = (string)property.Value;
							}
						}
						break;
					case "PrefixMatching2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								if ((bool)param)
								{
									term.PrefixBoundaries = null;
								}
								term.PartialMatch = (TBPartialMatch)property.Value;
							}
						}
						break;
					case "CaseSense2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								term.CaseSense = (TBCaseSense)property.Value;
							}
						}
						break;
					case "IsForbidden2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								term.IsForbidden = (bool)property.Value;
							}
						}
						break;
					case "PartOfSpeech2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								term.GrammarPartOfSpeech = (string)property.Value;
							}
						}
						break;
					case "Gender2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								term.GrammarGender = (string)property.Value;
							}
						}
						break;
					case "Number2":
						if (entryFromEntryId.Languages.ContainsStrict(lang2))
						{
							foreach (TBTerm term in entryFromEntryId.Languages[lang2].Terms)
							{
								term.GrammarNumber = (string)property.Value;
							}
						}
						break;
					// Image ignores property.Value and always clears the image.
					case "Image": entryFromEntryId.Image = null; break;
				}

				// The entry is written back before the cancel check, so the entry being processed
				// when cancel is requested is still saved.
				updateEntry.Invoke(i, entryFromEntryId);

				base.JobInfo.CurrentProgress++;
				base.JobInfo.CurrentGlobalProgress++;
				if (base.JobInfo.IsCancelled)
				{
					break;
				}
			}
		}
	}
}
