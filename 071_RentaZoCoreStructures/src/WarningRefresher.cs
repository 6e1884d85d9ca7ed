using System;
using System.Collections.Generic;
using System.Linq;

using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;
using RentaZo.Languages;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Updates a document's displayed warning list and its ignore marks in place from a fresh set
	/// of check results. newCheckInfos is enumerated many times, so it must yield the same items on
	/// every pass.
	/// </summary>
	public static class WarningRefresher
	{
		/// <summary>
		/// Compares the new warnings with the current ones and changes the list as
		/// necessary. It also compares the new warnings with the ignored warnings
		/// and removes outdated ignoremarks.
		/// </summary>
		/// <param name="newCheckInfos">Current document with latest warnings.</param>
		/// <param name="warnings">Current list of warnings displayed.</param>
		/// <param name="ignoredSegmentChecks">Latest list of ignoremarks for the document.</param>
		/// <returns>True if warnings changed.</returns>
		public static bool RefreshWarnings(IEnumerable<SegmentCheckInfo> newCheckInfos, List<SegmentCheckInfo> warnings, Dictionary<int, IgnoreInfo> ignoredSegmentChecks)
		{
			// See if we can avoid doing any work (also avoid allocating for the empty case, removeWarnings needs a list for example)
			if (warnings.Count == 0 && !newCheckInfos.Any())
				return false;

			// With no new results, every warning except Xliff validation warnings is dropped. This
			// returns true even if nothing was removed, and ignore marks are left untouched.
			if (!newCheckInfos.Any())
			{
				removeWarnings(ErrorWarningProviderID.XliffDocProviderID, warnings);
				return true;
			}

			// Handle addition of Plain (checkinfo) warnings
			List<SegmentCheckInfo> plainAdditions = newCheckInfos.Where(newInfo =>
				newInfo.Length == 0 && !warnings.Any(existing =>
					existing.Fingerprint == newInfo.Fingerprint && existing.Length == 0 &&
					existing.IsDataEquivalent(newInfo) && existing.Ignorable == newInfo.Ignorable)).ToList();
			// Handle deletion of Plain (checkinfo) warnings
			List<SegmentCheckInfo> plainDeletions = warnings.Where(existing =>
				existing.Length == 0 && !newCheckInfos.Any(newInfo =>
					newInfo.Fingerprint == existing.Fingerprint && newInfo.Length == 0 &&
					existing.IsDataEquivalent(newInfo) && existing.Ignorable == newInfo.Ignorable)).ToList();;

            // Handle addition of Marked (Errors) warnings
            List<SegmentCheckInfo> markedWarningAdditions = newCheckInfos.Where(newInfo =>
				newInfo.Length != 0 && !warnings.Any(existing =>
					existing.GeneratorAndCodeInt == newInfo.GeneratorAndCodeInt && existing.Length != 0 &&
					existing.IsDataEquivalent(newInfo) && existing.Ignorable == newInfo.Ignorable)).ToList();
			// Handle deletion of Marked (Errors) warnings
			List<SegmentCheckInfo> markedWarningDeletions = warnings.Where(existing =>
				existing.Length != 0 && !newCheckInfos.Any(newInfo =>
					newInfo.GeneratorAndCodeInt == existing.GeneratorAndCodeInt && newInfo.Length != 0 &&
					newInfo.IsDataEquivalent(existing) && existing.Ignorable == newInfo.Ignorable)).ToList();

            // Ignored segment checks
            List<SegmentCheckInfo> ignores = newCheckInfos.Where(newInfo => !newInfo.Ignorable).ToList();
			// An ignore mark is dropped when its key equals the fingerprint of a new check that is
			// not ignorable. Keys are collected first because removing from a dictionary while
			// enumerating it throws.
			List<int> removals = new List<int>();
			foreach(KeyValuePair<int, IgnoreInfo> oldIgnore in ignoredSegmentChecks)
			{
				foreach (SegmentCheckInfo si in ignores)
				{
					int i = oldIgnore.Key;
					if (i.Equals(si.Fingerprint))
						removals.Add(oldIgnore.Key);
				}
			}
			// Keys can repeat when several checks share a fingerprint; removing a key that is
			// already gone just returns false.
			foreach (int i in removals)
				ignoredSegmentChecks.Remove(i);


			// Handle state changes in marked warnings : not deleted or added, but key the same (GeneratorAndCode, added char index not including)
			List<SegmentCheckInfo> markedWarningsInNew = newCheckInfos.Where(newInfo => 
				newInfo.Length != 0 && warnings.Any(existing => 
					existing.GeneratorAndCodeInt == newInfo.GeneratorAndCodeInt && existing.Length != 0 && existing.IsDataEquivalent(newInfo) && existing.Ignorable == newInfo.Ignorable)).ToList();
			// Maps each new marked warning (key) to its matching existing warning (value), so
			// ignore marks can be moved to the new fingerprint below.
			Dictionary<SegmentCheckInfo, SegmentCheckInfo> modificationGroups = new Dictionary<SegmentCheckInfo, SegmentCheckInfo>();
			foreach (SegmentCheckInfo si in markedWarningsInNew)
			{
				SegmentCheckInfo existingInfo = warnings.Find((existing => 
					existing.GeneratorAndCodeInt == si.GeneratorAndCodeInt && existing.IsDataEquivalent(si) && (existing.Ignorable == si.Ignorable)));
				modificationGroups[si] = existingInfo;
            }

			bool dataModified = false;
			foreach (KeyValuePair<SegmentCheckInfo, SegmentCheckInfo> kvp in modificationGroups)
			{
				// Same warning but a different segment hash means the segment text changed, so the
				// list must still be rebuilt.
				if(kvp.Key.SegmentHash != kvp.Value.SegmentHash)
				{
					//data modified!
					dataModified = true;
					break;
				}
			}

			// See if we can avoid doing any work
			bool haveWarningAdditions = (plainAdditions.Count + markedWarningAdditions.Count + markedWarningDeletions.Count + plainDeletions.Count + removals.Count != 0);
			// Removed ignore marks count as a change here, so true is returned even when the
			// warning list itself would come out identical.
			if (warnings.Count == newCheckInfos.Count() && !haveWarningAdditions && !dataModified)
				return false;

			//swap ignored keys
			foreach(KeyValuePair<SegmentCheckInfo, SegmentCheckInfo> kvp in modificationGroups)
			{
				// Moves the ignore mark from the old fingerprint to the new one, so an ignored
				// warning stays ignored after its fingerprint changes.
				if(ignoredSegmentChecks.TryGetValue(kvp.Value.Fingerprint, out IgnoreInfo ignore))
				{
					ignoredSegmentChecks.Remove(kvp.Value.Fingerprint);
					ignoredSegmentChecks[kvp.Key.Fingerprint] = ignore;
				}
            }

            // Remove everything, except Xliff validation warnings
            List<SegmentCheckInfo> xliffValidationWarnings = warnings.Where(info => info.GeneratorId == ErrorWarningProviderID.XliffDocProviderID).ToList();
			// Xliff validation warnings are kept and placed ahead of all the new results.
			warnings.Clear();

            // Add the Xliff validation errors
            warnings.AddRange(xliffValidationWarnings);

            // Add warnings
            warnings.AddRange(newCheckInfos);

            return true;
		}

		// Removes all the checkinfos with source except from the specified source.
		private static void removeWarnings(ErrorWarningProviderID exceptID, List<SegmentCheckInfo> warnings)
		{
			// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
			for (int i = warnings.Count - 1; i >= 0; i--)
				if (warnings[i].GeneratorId != exceptID)
					warnings.RemoveAt(i);
		}
	}
}
