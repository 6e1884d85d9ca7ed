/*
 * Collects, for one move track change, the moveFrom and moveTo tag descriptors seen during export
 * and pairs them by position. It also stores the trans unit objects exported under each moveTo, so
 * they can be handed back per moveFrom. GatherSectionIdsNeedPreload builds the pairing, so it has
 * to run before AddMoveToExportList, MoveFromHasMoveToPair and GetMoveFromExportList, which all
 * read it. A repeated tag id is merged into its existing descriptor through that descriptor's
 * better-match update.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
	public class DOCXMoveTrackChangeExportContainer
	{
		public Dictionary<string, DOCXMoveTrackChangeExportMoveFromDescriptor> MoveFromIdList = new Dictionary<string, DOCXMoveTrackChangeExportMoveFromDescriptor>();

		public Dictionary<string, DOCXMoveTrackChangeExportMoveToDescriptor> MoveToIdList = new Dictionary<string, DOCXMoveTrackChangeExportMoveToDescriptor>();

		/// <summary>
		/// Maps a moveFrom id to the moveTo ids paired with it; only GatherSectionIdsNeedPreload
		/// fills it.
		/// </summary>
		private readonly Dictionary<string, List<string>> moveFromMoveToPairing = new Dictionary<string, List<string>>();

		/// <summary>
		/// Maps a moveFrom id to its paired moveTo ids, each with the trans unit objects recorded
		/// for it.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, List<ITransUnitObject>>> moveFromExportReplacementList = new Dictionary<string, Dictionary<string, List<ITransUnitObject>>>();

		public void AddMoveFromInformation(string id, bool foundInSource, int segmentPartId, ExportCircumstances circumstance)
		{
			if (!MoveFromIdList.ContainsKey(id))
			{
				MoveFromIdList.Add(id, new DOCXMoveTrackChangeExportMoveFromDescriptor(id, foundInSource, segmentPartId, circumstance));
			}
			else
			{
				MoveFromIdList[id].UpdateMoveFromDescriptorIfBetterMatch(foundInSource, segmentPartId, circumstance);
			}
		}

		public void AddMoveToInformation(string id, DOCXMoveTrackChangeExportMoveToDescriptor moveToDescriptor)
		{
			if (!MoveToIdList.ContainsKey(id))
			{
				MoveToIdList.Add(id, moveToDescriptor);
			}
			else
			{
				MoveToIdList[id].UpdateMoveToDescriptorIfBetterMatch(moveToDescriptor);
			}
		}

		/// <summary>
		/// Pairs the i-th moveFrom with the i-th moveTo in the order Values yields them. It
		/// returns, without duplicates, the segment part ids of moveTos that lie after their
		/// moveFrom. Example: moveFroms A(3) and B(5) with moveTos X(4), Y(2) and Z(7) give A→X,
		/// which adds 4, and B→Y, which adds nothing. Z then joins B and adds 7, so the result is
		/// [4, 7]. Extra moveFroms stay unpaired.
		/// </summary>
		public List<int> GatherSectionIdsNeedPreload()
		{
			List<int> list = new List<int>();
			List<DOCXMoveTrackChangeExportMoveFromDescriptor> list2 = MoveFromIdList.Values.ToList();
			List<DOCXMoveTrackChangeExportMoveToDescriptor> list3 = MoveToIdList.Values.ToList();
			for (int i = 0; i < Math.Min(list2.Count, list3.Count); i++)
			{
				moveFromMoveToPairing.Add(list2[i].Id, new List<string>
				{
					list3[i].Id
				});
				if (list2[i].SegmentPartId < list3[i].SegmentPartId && !list.Contains(list3[i].SegmentPartId))
				{
					list.Add(list3[i].SegmentPartId);
				}
			}
			// Surplus moveTos all join the last moveFrom; with no moveFroms nothing is paired and
			// the result is empty.
			if (list3.Count > list2.Count && list2.Count > 0)
			{
				DOCXMoveTrackChangeExportMoveFromDescriptor dOCXMoveTrackChangeExportMoveFromDescriptor = list2[list2.Count - 1];
				for (int j = list2.Count; j < list3.Count; j++)
				{
					moveFromMoveToPairing[dOCXMoveTrackChangeExportMoveFromDescriptor.Id].Add(list3[j].Id);
					if (dOCXMoveTrackChangeExportMoveFromDescriptor.SegmentPartId < list3[j].SegmentPartId && !list.Contains(list3[j].SegmentPartId))
					{
						list.Add(list3[j].SegmentPartId);
					}
				}
			}
			return list;
		}

		public void AddMoveToExportList(string moveToId, List<ITransUnitObject> tueList)
		{
			// A moveTo is accepted only if the pairing holds it, and the first moveFrom listing it
			// owns its objects.
			if (!moveFromMoveToPairing.Any((KeyValuePair<string, List<string>> pairing) => pairing.Value.Contains(moveToId)))
			{
				throw new Exception("mmq-moveTo with id " + moveToId + " was not matched with any mmq-moveFrom");
			}
			string key = (from pairing in moveFromMoveToPairing
			where pairing.Value.Contains(moveToId)
			select pairing).First().Key;
			if (!moveFromExportReplacementList.ContainsKey(key))
			{
				moveFromExportReplacementList.Add(key, new Dictionary<string, List<ITransUnitObject>>());
			}
			// A repeated moveTo id keeps the list that was added first.
			if (!moveFromExportReplacementList[key].ContainsKey(moveToId))
			{
				moveFromExportReplacementList[key].Add(moveToId, tueList);
			}
		}

		public bool MoveFromHasMoveToPair(string moveFromId)
		{
			return moveFromMoveToPairing.ContainsKey(moveFromId);
		}

		public List<ITransUnitObject> GetMoveFromExportList(string moveFromId)
		{
			List<ITransUnitObject> list = new List<ITransUnitObject>();
			// The indexer throws if no moveTo list was ever added for this moveFrom.
			foreach (List<ITransUnitObject> value in moveFromExportReplacementList[moveFromId].Values)
			{
				list.AddRange(value);
			}
			return list;
		}

		public bool IsBestMatch(bool isMoveTo, string moveTagId, string transUnitId)
		{
			if (isMoveTo)
			{
				// Segment part ids sit one above the trans unit id, so part 5 matches "4"; a
				// non-numeric transUnitId makes int.Parse throw.
				return MoveToIdList[moveTagId].SegmentPartId - 1 == int.Parse(transUnitId);
			}
			return MoveFromIdList[moveTagId].SegmentPartId - 1 == int.Parse(transUnitId);
		}
	}
}
