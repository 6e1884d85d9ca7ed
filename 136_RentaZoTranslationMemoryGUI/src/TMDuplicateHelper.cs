using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Controls.Application.UserSettings;

using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Helper class to filter duplicates for a quickview or manual edit section.
	/// Since the algorithm doesn't operate on visible things, no GUI methods are performed here.
	/// </summary>
	internal class TMDuplicateHelper
	{
		#region Public actions

		/// <summary>
		/// This function gets the entries for a duplicate masking operation and 
		/// by handling the flags, returns the resulting delete overwrite flags for them.
		/// 
		// It goes like this: if there is a master, it is left untouched, all other
		// entries are masked overwritten.
		// If there is no master, the best one is picked (using auto-select criteria), it is left
		// masked, the others are masked for overwriting.
		// If there is no manual selection, 
		//  - if only "merge candidates" are there, the master is selected as in the auto-select roles, the rest is merge-marked
		//  - if there are duplicates as well, the auto-selection is done with duplicates with the least resulting merge operations
		// It is guaranteed that the master is the "most likely" entry of the bunch after a merge.
		/// </summary>
		/// <returns>index of the master entry</returns>
		public static int MarkDuplicateGroupEntries(ref List<EditedTMEntry> entryGroup, bool singleMerge)
		{
			// With a null or empty group, nothing is marked and -1 is returned.
			if ((entryGroup == null) || (entryGroup.Count == 0))
				return -1;

			// pre-mark as Master one with manual master sign
			int masterIx = entryGroup.FindIndex(e => e.MergeStatus == EditedTMEntry.MergeStatuses.Master);
			EditedTMEntry masterEntry = null;
			if (masterIx != -1)
				masterEntry = entryGroup[masterIx];

			// Entry 0 is the starting candidate whatever its status. Only MergeCandidate and
			// ExactDuplicate entries after it can take its place.
			if (masterEntry == null)
			{
				// We no too much time on selecting the masterentry, so this one will be it (the first will be selected if we cannot find a better match)
				masterEntry = entryGroup[0];
				masterIx = 0;

				bool isFirst;
				for (int j = 1; j < entryGroup.Count; ++j)
				{
					EditedTMEntry e = entryGroup[j];

					if ((e.MergeStatus == EditedTMEntry.MergeStatuses.MergeCandidate) || (e.MergeStatus == EditedTMEntry.MergeStatuses.ExactDuplicate))
					{
						// We calculate the sort according to the criteria to find the most relevant entry of the group
						masterEntry = chooseBestEntry(entryGroup[j], masterEntry, out isFirst);
						if (isFirst)
							masterIx = j;
					}
				}
			}

			// we set the entries to merge or not to merge according to the user settings

			masterEntry.MergeStatus = EditedTMEntry.MergeStatuses.Master;

			foreach (EditedTMEntry e in entryGroup)
			{
				if (e.MergeStatus == EditedTMEntry.MergeStatuses.ExactDuplicate)
				{
					// A setting of 1 deletes exact duplicates. Any other value merges them.
					if (LookupSettings.Instance.TMDuplDeleteOrMerge == 1)
						e.MergeStatus = EditedTMEntry.MergeStatuses.DuplicateToDelete;
					else
						e.MergeStatus = EditedTMEntry.MergeStatuses.MergeCandidate;
				}
			}
			
			return masterIx;
		}

		/// <summary>
		/// This function gets the entries for a duplicate masking operation and 
		/// returns the masking for a viewer (without modifications if the entries are different).
		/// 
		// It goes like this: if there is a master, it is left untouched, all other
		// entries are masked overwritten.
		// If there is no master, the best one is picked (using auto-select criteria), it is left
		// masked, the others are masked for overwriting.
		// If there is no manual selection, 
		//  - if only "merge candidates" are there, the master is selected as in the auto-select roles, the rest is merge-marked
		//  - if there are duplicates as well, the auto-selection is done with duplicates with the least resulting merge operations
		// It is guaranteed that the master is the "most likely" entry of the bunch after a merge.
		/// </summary>
		/// <returns>masking list which can be visualized</returns>
		public static EditedTMEntry.MergeStatuses[] GetMergeStatusForEntryGroup(List<EditedTMEntry> entryGroup, out int masterIx, bool singleMerge = false)
		{
			masterIx = -1;
			if ((entryGroup == null) || (entryGroup.Count == 0))
				return null;

            // pre-mark as Master one with manual master sign
            EditedTMEntry.MergeStatuses[] newStatuses = new EditedTMEntry.MergeStatuses[entryGroup.Count];
			masterIx = entryGroup.FindIndex(e => e.MergeStatus == EditedTMEntry.MergeStatuses.Master);
			EditedTMEntry masterEntry = null;
			if (masterIx != -1)
				masterEntry = entryGroup[masterIx];

			if (masterEntry == null)
			{
				masterEntry = entryGroup[0];
				masterIx = 0;

				bool isFirst;
				for (int j = 1; j < entryGroup.Count; ++j)
				{
					EditedTMEntry e = entryGroup[j];

					if ((e.MergeStatus == EditedTMEntry.MergeStatuses.MergeCandidate) || (e.MergeStatus == EditedTMEntry.MergeStatuses.ExactDuplicate))
					{
						// We calculate the sort according to the criteria to find the most relevant entry of the group
						masterEntry = chooseBestEntry(entryGroup[j], masterEntry, out isFirst);
						if (isFirst)
							masterIx = j;
					}
				}
			}

			for (int i=0; i<entryGroup.Count; ++i)
			{
				if (entryGroup[i].MergeStatus != EditedTMEntry.MergeStatuses.ExactDuplicate)
					newStatuses[i] = entryGroup[i].MergeStatus;
				else
				{
					if (LookupSettings.Instance.TMDuplDeleteOrMerge == 1)
						newStatuses[i] = EditedTMEntry.MergeStatuses.DuplicateToDelete;
					else
						newStatuses[i] = EditedTMEntry.MergeStatuses.MergeCandidate;
				}
			}
			// This is written after the mapping loop, so the master slot always shows Master even
			// if that entry was an ExactDuplicate.
			if (masterIx != -1)
				newStatuses[masterIx] = EditedTMEntry.MergeStatuses.Master;

			return newStatuses;
		}

		/// <summary>
		/// This function gets the entries for a duplicate masking operation and 
		/// returns the masking for a viewer (without modifications if the entries are different).
		/// 
		// It goes like this: if there is a master, it is left untouched, all other
		// entries are masked overwritten.
		// If there is no master, the best one is picked (using auto-select criteria), it is left
		// masked, the others are masked for overwriting.
		// If there is no manual selection, 
		//  - if only "merge candidates" are there, the master is selected as in the auto-select roles, the rest is merge-marked
		//  - if there are duplicates as well, the auto-selection is done with duplicates with the least resulting merge operations
		// It is guaranteed that the master is the "most likely" entry of the bunch after a merge.
		/// </summary>
		/// <returns>masking list which can be visualized</returns>
		public static EditedTMEntry.MergeStatuses[] GetMergeStatusForEntryGroup(List<EditedTMEntry> entryGroup, bool singleMerge = false)
		{
			int masterIx;

			return GetMergeStatusForEntryGroup(entryGroup, out masterIx, false);
		}

		/// <summary>
		/// This function gets the entries for a merge/delete operation and 
		/// gyenerates the new merged entry based on pre-determined priority settings
		/// </summary>
		/// <param name="entryGroup">entries to merge/delete</param>
		/// <returns></returns>
		public static EditedTMEntry CreateNewMasterEntry(List<EditedTMEntry> entryGroup, bool singleMerge, string currentUser, out int masterEntryIx)
		{
			masterEntryIx = -1;
			if ((entryGroup == null) || (entryGroup.Count == 0))
				return null;

			EditedTMEntry editedEntry = null;
			int masterIx = entryGroup.FindIndex(e => e.MergeStatus == EditedTMEntry.MergeStatuses.Master);

			EditedTMEntry master = null;
			if (masterIx != -1)
				master = entryGroup[masterIx];
			else
			{
				// in this case, duplicates only are there.
				foreach (EditedTMEntry e in entryGroup)
				{
					if (e.MergeStatus == EditedTMEntry.MergeStatuses.MergeCandidate)
						e.MergeStatus = EditedTMEntry.MergeStatuses.ExactDuplicate;
				}
				MarkDuplicateGroupEntries(ref entryGroup, false);

				// try again
				masterIx = entryGroup.FindIndex(e => e.MergeStatus == EditedTMEntry.MergeStatuses.Master);

				if (masterIx != -1)
					master = entryGroup[masterIx];
				else
				{
					// we won't delete anything, and not merge, so cancel or delete the transaction
					TMEntry e = new TMEntry(SegmentBuilder.CreateFromString(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.NoSelectedMaster")), SegmentBuilder.CreateFromString(RentaZoResourceManager.Instance.GetString("TranslationMemory.FilterDuplicates.NoSelectedMaster.Delete")), false, false, Roles.Unknown, DateTime.MinValue, "", "", "", "", "");
					// The placeholder carries localized message text as source and target.
					// masterEntryIx stays -1.
					editedEntry = new EditedTMEntry(e, false, -1, EditedTMEntry.MergeStatuses.ExactDuplicate);
					return editedEntry;
				}
			}

			// singleMerge only chooses which pair of settings applies.
			int useMasterDates = (singleMerge) ? LookupSettings.Instance.TMDuplSingleMergeDateMasterOrCurrent : LookupSettings.Instance.TMDUplDateMasterOrCurrent;
			int useMasterMeta = (singleMerge) ? LookupSettings.Instance.TMDuplSingleMetaMasterOrConcatenate : LookupSettings.Instance.TMDuplMetaMasterOrConcatenate;

			DateTime creationDate, lastModificationDate;
			string creatingUser, userName;

			// A setting of 1 keeps the master's dates and users. Otherwise the creation data
			// stays, and the modification is stamped as now (UTC) by currentUser.
			if (useMasterDates == 1)
			{
				lastModificationDate = master.Entry.Modified;
				creationDate = master.Entry.CreationDate;
				creatingUser = master.Entry.CreatingUser;
				userName = master.Entry.UserName;
			}
			else
			{
				creationDate = master.Entry.CreationDate;
				lastModificationDate = DateTime.UtcNow;
				creatingUser = master.Entry.CreatingUser;
				userName = currentUser;
			}

			// create its new metadata

			TMEntry newEntry;
			TMEntry masterTransient = master.Entry;

			TMEntryMetadata masterMeta;
			// A setting of 1 keeps the master's metadata as is. Otherwise it is combined from the
			// master and the merge candidates.
			if (useMasterMeta == 1)
				masterMeta = masterTransient.Metadata;
			else
				masterMeta = createNewMeta(entryGroup, masterIx);

			newEntry = new TMEntry(masterTransient.SourceSegment, masterTransient.TargetSegment, 
																		masterTransient.FromAlignment, masterTransient.IsCorrected, 
																		masterTransient.Role, 
																		lastModificationDate, userName, 
																		creationDate, creatingUser, 
																		masterTransient.Subject, masterTransient.Domain, 
																		masterTransient.ClientID, masterTransient.ProjectID, 
																		masterTransient.Document, 
																		masterTransient.PrecedingSegment, masterTransient.FollowingSegment, 
																		masterTransient.ContextID, 
																		masterMeta);
			// The new entry keeps the master's key, and all content and context fields are taken
			// from the master.
			newEntry.Key = masterTransient.Key;

			// The result always has MergeStatus Master and index 0. The master's position in the
			// group is reported through masterEntryIx.
			editedEntry = new EditedTMEntry(newEntry, master.IsFlagged, 0, EditedTMEntry.MergeStatuses.Master);
			masterEntryIx = masterIx;

			return editedEntry;
		}

		/// <summary>
		/// This function gets the entries for a merge/delete operation and 
		/// gyenerates the new merged entry based on pre-determined priority settings
		/// </summary>
		/// <param name="entryGroup">entries to merge/delete</param>
		/// <returns></returns>
		public static EditedTMEntry CreateNewMasterEntry(List<EditedTMEntry> entryGroup, bool singleMerge, string currentUser)
		{
			int i;
			return CreateNewMasterEntry(entryGroup, singleMerge, currentUser, out i);
		}

		public static int GetMasterEntryIx(List<EditedTMEntry> entryGroup)
		{
			return entryGroup.FindIndex(e => e.MergeStatus == EditedTMEntry.MergeStatuses.Master);
		}

		public static void ChangeEntryStatus(ref List<EditedTMEntry> entryGroup, EditedTMEntry.MergeStatuses fromStatus, EditedTMEntry.MergeStatuses toStatus)
		{
			if (entryGroup == null)
				return;

			foreach (EditedTMEntry e in entryGroup)
			{
				if (e.MergeStatus == fromStatus)
					e.MergeStatus = toStatus;
			}
		}

		public static void ChangeEntryStatus(EditedTMEntry entry, EditedTMEntry.MergeStatuses fromStatus, EditedTMEntry.MergeStatuses toStatus)
		{
			if (entry.MergeStatus == fromStatus)
				entry.MergeStatus = toStatus;
		}
		#endregion

		#region Creates unified metadata, helper method

		/// <summary>
		/// This struct is used to create the intersection of the metadatas for entries with duplicate content
		/// </summary>
		private struct MetaProperty
		{
			/// <summary>
			/// uniquely identifies the entry in the merged metadata
			/// </summary>
			public string Name;

			/// <summary>
			/// list of values to identify them (in case of string setValue)
			/// </summary>
			public List<string> Val;

			/// <summary>
			/// stored value type
			/// </summary>
			public TMPropertyTypes Type;

			public MetaProperty(string name, object val, TMPropertyTypes type)
			{
				Name = name;
				if (val is List<string>)
					Val = val as List<string>;
				else
					Val = new List<string> { val.ToString() };
				Type = type;
			}
		}

		/// <summary>
		/// This private function makes a union of the custom properties of the master entry
		/// and the merge candidates of the group.
		/// </summary>
		/// <param name="entryGroup"></param>
		/// <param name="masterIx"></param>
		/// <returns></returns>
		private static TMEntryMetadata createNewMeta(List<EditedTMEntry> entryGroup, int masterIx)
		{
			TMEntryMetadata newMeta = new TMEntryMetadata();

			Dictionary<string, MetaProperty> consMeta = new Dictionary<string, MetaProperty>();

			TMEntryMetadata masterEntryMeta = entryGroup[masterIx].Entry.Metadata;

			// storing values of master (overwritten by calculation later)
			for (int j = 0; j < masterEntryMeta.PropertyCount; ++j)
			{
				TMCustomProperty p = masterEntryMeta.GetProperty(j);

				// The first occurrence of a property name wins, so a repeated name on the master
				// is ignored.
				if (!consMeta.ContainsKey(p.Name))
					consMeta.Add(p.Name, new MetaProperty(p.Name, p.Value, p.PropertyType));
			}

			// storing values of non-masters to overwrite master-only occurrances
			for (int i = 0; i < entryGroup.Count; ++i)
			{
				// only merge candidates are taken, the master and the entries to delete are skipped
				if (entryGroup[i].MergeStatus == EditedTMEntry.MergeStatuses.MergeCandidate)
				{
					TMEntryMetadata meta = entryGroup[i].Entry.Metadata;

					for (int j = 0; j < meta.PropertyCount; ++j)
					{
						TMCustomProperty p = meta.GetProperty(j);

						if (p.PropertyType == TMPropertyTypes.SetValue)
						{
							if (!consMeta.ContainsKey(p.Name))
								consMeta.Add(p.Name, new MetaProperty(p.Name, p.Value, p.PropertyType));

							foreach (string s in (p.Value as List<string>))
							{
								if (!consMeta[p.Name].Val.Contains(s))
									consMeta[p.Name].Val.Add(s);
							}
						}
						else if (p.PropertyType == TMPropertyTypes.String)
						{
							if (!consMeta.ContainsKey(p.Name))
								consMeta.Add(p.Name, new MetaProperty(p.Name, p.Value, p.PropertyType));

							// Values are compared exactly, so entries that differ only in case are
							// both kept.
							if (!consMeta[p.Name].Val.Contains(p.Value as string))
								consMeta[p.Name].Val.Add(p.Value as string);
						}
					}
				}
			}
			
			// creating new metadata
			object inValue = null;

			foreach (KeyValuePair<string, MetaProperty> pair in consMeta)
			{
				if (pair.Value.Type == TMPropertyTypes.String)
				{
					// String values are joined with ", " in first-seen order, master first. For
					// example, "a" then "b" gives "a, b". An empty list gives "".
					StringBuilder strb = new StringBuilder();
					foreach (string v in pair.Value.Val)
					{
						strb.Append(v + ", ");
					}
					if (strb.Length > 2)
						strb.Remove(strb.Length - 2, 2);
					inValue = strb.ToString();
				}
				else if (pair.Value.Type == TMPropertyTypes.SetValue)
					inValue = pair.Value.Val;
				else if (pair.Value.Type == TMPropertyTypes.Date)
				{
					DateTime r;
					// Val[0] is the master's value turned into a string and parsed back here.
					DateTime.TryParse(pair.Value.Val[0], out r);
					inValue = r;
				}
				else if (pair.Value.Type == TMPropertyTypes.Number)
				{
					int r;
					int.TryParse(pair.Value.Val[0], out r);
					inValue = r;
				}
				else if (pair.Value.Type == TMPropertyTypes.UnconstrainedString)
					inValue = pair.Value.Val[0];

				newMeta.Add(new TMCustomProperty(pair.Value.Type, pair.Value.Name, inValue), true);
			}

			return newMeta;
		}
		#endregion
		#region Duplicates handling

        /// <summary>
		/// This private function is used to make the automatic master chosing for duplicate entries.
		/// </summary>
		/// <param name="e1">current</param>
		/// <param name="e2">preferred</param>
		/// <param name="firstWasBetter">automatic master</param>
		private static EditedTMEntry chooseBestEntry(EditedTMEntry e1, EditedTMEntry e2, out bool firstWasBetter)
		{
			int logBase = 1000;
			firstWasBetter = true;

			comparerDelegate[] comparerDelegates = new comparerDelegate[4] {
				compareUser,
				compareRoles,
				compareDates,
				compareTags };

			int prio = LookupSettings.Instance.TMDuplMasterPriorities;

			int compareIndex;
			int compareRes;

			for (int i=0; i<4; ++i)
			{
				// Each decimal digit, from the thousands down, is a 1-based index into the
				// comparers. For example, 2143 checks roles, user, tags and then dates. Every
				// digit must be 1 to 4, or the array index fails.
				compareIndex = (prio/logBase)-1;
				
				prio -= logBase*(compareIndex+1);
				logBase /= 10;

				compareRes = comparerDelegates[compareIndex](e1, e2);
				// -1 means e1 wins and 1 means e2 wins. firstWasBetter is false only when e2 wins.
				if (compareRes == -1)
					return e1;				// first is selected

				else if (compareRes == 1)
				{
					firstWasBetter = false;
					return e2;				// second is selected
				}
			}

			return e1;
		}

		/// <summary>
		/// This private function tries to find users which are in the preference list comparing entries
		/// </summary>
		/// <param name="e1">current</param>
		/// <param name="e2">preferred</param>
		private static int compareUser(EditedTMEntry e1, EditedTMEntry e2)
		{
			int q1 = 0;
			int q2 = 0;

			// The last modifier is used, falling back to the creator when it is empty. The
			// comparison is case-insensitive.
			string user1 = String.IsNullOrEmpty(e1.Entry.UserName) ? (e1.Entry.CreatingUser ?? String.Empty).ToLower() : e1.Entry.UserName.ToLower();
			string user2 = String.IsNullOrEmpty(e2.Entry.UserName) ? (e2.Entry.CreatingUser ?? String.Empty).ToLower() : e2.Entry.UserName.ToLower();
			string userEntry;

			// loop to add count to preferred entry candidates
			foreach (string s in LookupSettings.Instance.TMDuplPreferredUsers)
			{
				userEntry = s.ToLower();

				// generic name (BEGIN [*])
				if (userEntry.EndsWith("*"))
				{
					// on the assumption, that the list contains a few users, this style of comparison is used
					// otherwise a faster hashing should be used
					if (user1.StartsWith(userEntry.Substring(0, userEntry.Length - 1)))
						q1 = -1;
					if (user2.StartsWith(userEntry.Substring(0, userEntry.Length - 1)))
						q2 = -1;
				}
				// full name
				else
				{
					// on the assumption, that the list contains a few users, this style of comparison is used
					// otherwise a faster hashing should be used
					if (userEntry == user1)
						q1 = -1;
					if (userEntry == user2)
						q2 = -1;
				}
			}

			// This loop runs after the preferred list, so a user on both lists counts as
			// unpreferred.
			foreach (string s in LookupSettings.Instance.TMDuplUnPreferredUsers)
			{
				userEntry = s.ToLower();

				if (userEntry.EndsWith("*"))
				{
					if (user1.StartsWith(userEntry.Substring(0, userEntry.Length - 1)))
						q1 = 1;
					if (user2.StartsWith(userEntry.Substring(0, userEntry.Length - 1)))
						q2 = 1;
				}
				else
				{
					if (userEntry == user1)
						q1 = 1;
					if (userEntry == user2)
						q2 = 1;
				}
			}
			// Preferred is -1, neutral 0 and unpreferred 1, so the lower score wins. For example,
			// preferred against neutral gives -1, and e1 wins.
			return q1.CompareTo(q2);
		}

		/// <summary>
		/// This private function tries to compare roles: if there are no roles and there value is set, or there is a bigger role
		/// </summary>
		/// <param name="e1">current</param>
		/// <param name="e2">preferred</param>
		private static int compareRoles(EditedTMEntry e1, EditedTMEntry e2)
		{
			// we give preference for "no roles" entries if the according user setting is TRUE.
			if (LookupSettings.Instance.TMDuplPreferNoRole)
			{
				if ((e1.Entry.Role == Roles.Unknown) && (e2.Entry.Role != Roles.Unknown))
					return -1;
				if ((e1.Entry.Role != Roles.Unknown) && (e2.Entry.Role == Roles.Unknown))
					return 1;
			}

			// The role with the higher enum value wins.
			if ((int)e1.Entry.Role > (int)e2.Entry.Role)
				return -1;
			else if ((int)e1.Entry.Role < (int)e2.Entry.Role)
				return +1;

			return 0;
		}

		/// <summary>
		/// This private function tries to compare dates: if the one is newer, that is preferred
		/// </summary>
		/// <param name="e1"></param>
		/// <param name="e2"></param>
		/// <returns></returns>
		private static int compareDates(EditedTMEntry e1, EditedTMEntry e2)
		{
            // A Modified equal to DateTime.MinValue counts as unset, so the creation date is used
            // instead.
            DateTime date1 = (e1.Entry.Modified > DateTime.MinValue) ? e1.Entry.Modified : e1.Entry.CreationDate;
			DateTime date2 = (e2.Entry.Modified > DateTime.MinValue) ? e2.Entry.Modified : e2.Entry.CreationDate;

			// actually it is a an inverse comaparison
			return date2.CompareTo(date1);
		}

		/// <summary>
		/// This private function tries to compare tag counts: the smaller count of tags preferred.
		/// </summary>
		/// <param name="e1"></param>
		/// <param name="e2"></param>
		/// <returns></returns>
		private static int compareTags(EditedTMEntry e1, EditedTMEntry e2)
		{
			// The entry with fewer tags in the final view of its source segment wins.
			return e1.Entry.SourceSegment.FinalView.NumberOfTags.CompareTo(e2.Entry.SourceSegment.FinalView.NumberOfTags);
		}

		/// <summary>
		/// delegate declaration to be used in automatic master entry selection method
		/// </summary>
		private delegate int comparerDelegate(EditedTMEntry e1, EditedTMEntry e2);
		#endregion
	}
}
