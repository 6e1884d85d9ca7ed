/*
 * Scans each exported segment for mmq-moveFrom and mmq-moveTo tags and groups them by mmq-commonId
 * into one export container per move track change. For each tag it records the segment part,
 * whether the tag falls inside an insertion or deletion, and whether the source row holds the same
 * tag. PopulateActionList then turns each move track change into one ExportAction by combining a
 * suggestion from the moveFrom side with one from the moveTo side. Later calls read those actions,
 * list the trans units that must be preloaded and route moveTo content to its moveFrom.
 * GetPreloadRequieringTransUnitIds builds the pairings that the routing calls read, so it comes
 * first.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.DOCX
{
	public class DOCXMoveTrackChangeExportVerifier
	{
		/// <summary>
		/// Holds one container per mmq-commonId, filled by the constructor's scan.
		/// </summary>
		private readonly Dictionary<string, DOCXMoveTrackChangeExportContainer> moveTrackChangeExportStore = new Dictionary<string, DOCXMoveTrackChangeExportContainer>();

		/// <summary>
		/// Holds the final action per move track change id, set by PopulateActionList or
		/// AddMoveTrackChangeExportaction.
		/// </summary>
		private readonly Dictionary<string, ExportAction> moveTrackChangeExportActionList = new Dictionary<string, ExportAction>();

		/// <summary>
		/// Gives false while no action is recorded.
		/// </summary>
		public bool AnyNonExportedMoveTrackChanges => moveTrackChangeExportActionList.Any((KeyValuePair<string, ExportAction> action) => action.Value != ExportAction.Export);

		public DOCXMoveTrackChangeExportVerifier()
		{
		}

		/// <summary>
		/// rows is indexed in step with segmentedText. When rows is null, every source is null, so
		/// no tag counts as found in source.
		/// </summary>
		public DOCXMoveTrackChangeExportVerifier(ExSegmentCollection segmentedText, List<TranslationRowImpl> rows)
		{
			for (int i = 0; i < segmentedText.Count; i++)
			{
				ExSegment exSegment = segmentedText[i];
				Segment source = rows?[i].Source;
				LookForMoveFromTags(exSegment, source);
				LookForMoveToTags(exSegment, source);
			}
		}

		public void AddMoveTrackChangeExportaction(string moveTrackChangeId, ExportAction action)
		{
			// Uses Add, so an id already set here or by PopulateActionList throws.
			moveTrackChangeExportActionList.Add(moveTrackChangeId, action);
		}

		private void LookForMoveFromTags(ExSegment segment, Segment source)
		{
			if (segment.ITags.Any((ExITag iTag) => iTag.Name == "mmq-moveFrom"))
			{
				// num counts the segment parts passed so far and selects the part whose number
				// label index is stored. num2 counts all tags passed and offsets the tag's pos
				// before the change-track lookup.
				int num = 0;
				int num2 = 0;
				foreach (ExTag tag in segment.Tags)
				{
					if (tag is ExITag)
					{
						if ((tag as ExITag).Name == "mmq-moveFrom")
						{
							ExITag iTag = tag as ExITag;
							if (!iTag.Attributes.Any((ExAttr attr) => attr.Name == "mmq-commonId"))
							{
								throw new Exception("mmq-moveFrom missing mmq-commonId!");
							}
							string value = (from attr in iTag.Attributes
							where attr.Name == "mmq-commonId"
							select attr).First().Value;
							// Keyed by commonId, so both tag kinds of one move share a container;
							// it is created before the id check.
							if (!moveTrackChangeExportStore.ContainsKey(value))
							{
								moveTrackChangeExportStore.Add(value, new DOCXMoveTrackChangeExportContainer());
							}
							if (!iTag.Attributes.Any((ExAttr attr) => attr.Name == "id"))
							{
								throw new Exception("mmq-moveFrom missing id!");
							}
							string value2 = (from attr in iTag.Attributes
							where attr.Name == "id"
							select attr).First().Value;
							ExportCircumstances circumstance = CheckCircumstancesOfTag(segment, iTag.pos + num2);
							int numLabelIndex = segment.SegmentParts[num].GetNumLabelIndex();
							bool foundInSource = IsMoveTrackChangeTagPresentInSegment(source, "mmq-moveFrom", value, value2);
							moveTrackChangeExportStore[value].AddMoveFromInformation(value2, foundInSource, numLabelIndex, circumstance);
						}
					}
					else if (tag is ExSegmentPart)
					{
						num++;
					}
					num2++;
				}
			}
		}

		private void LookForMoveToTags(ExSegment segment, Segment source)
		{
			if (segment.ITags.Any((ExITag iTag) => iTag.Name == "mmq-moveTo"))
			{
				// Each open tag waits on the stack until a close tag pops the most recent one,
				// sets its close-tag circumstance and stores it. A close tag that meets an empty
				// stack is ignored.
				Stack<KeyValuePair<string, DOCXMoveTrackChangeExportMoveToDescriptor>> stack = new Stack<KeyValuePair<string, DOCXMoveTrackChangeExportMoveToDescriptor>>();
				int num = 0;
				int num2 = 0;
				foreach (ExTag tag in segment.Tags)
				{
					if (tag is ExITag)
					{
						if ((tag as ExITag).Name == "mmq-moveTo")
						{
							ExITag iTag = tag as ExITag;
							if (iTag.Type == ExITagType.Open)
							{
								if (!iTag.Attributes.Any((ExAttr attr) => attr.Name == "mmq-commonId"))
								{
									throw new Exception("mmq-moveTo missing mmq-commonId!");
								}
								string value = (from attr in iTag.Attributes
								where attr.Name == "mmq-commonId"
								select attr).First().Value;
								if (!moveTrackChangeExportStore.ContainsKey(value))
								{
									moveTrackChangeExportStore.Add(value, new DOCXMoveTrackChangeExportContainer());
								}
								if (!iTag.Attributes.Any((ExAttr attr) => attr.Name == "id"))
								{
									throw new Exception("mmq-moveTo missing id!");
								}
								string value2 = (from attr in iTag.Attributes
								where attr.Name == "id"
								select attr).First().Value;
								ExportCircumstances circumstance = CheckCircumstancesOfTag(segment, iTag.pos + num2);
								int numLabelIndex = segment.SegmentParts[num].GetNumLabelIndex();
								bool foundCloseTagInSource = IsMoveTrackChangeTagPresentInSegment(source, "mmq-moveTo", value, value2);
								stack.Push(new KeyValuePair<string, DOCXMoveTrackChangeExportMoveToDescriptor>(value, new DOCXMoveTrackChangeExportMoveToDescriptor(value2, foundCloseTagInSource, numLabelIndex, circumstance)));
							}
							else if (iTag.Type == ExITagType.Close && stack.Count() > 0)
							{
								ExportCircumstances circumstance2 = CheckCircumstancesOfTag(segment, iTag.pos + num2);
								// Pairing is by nesting only; the popped entry's ids are not
								// compared with the close tag's.
								KeyValuePair<string, DOCXMoveTrackChangeExportMoveToDescriptor> keyValuePair = stack.Pop();
								keyValuePair.Value.UpdateCloseTagAction(circumstance2);
								moveTrackChangeExportStore[keyValuePair.Key].AddMoveToInformation(keyValuePair.Value.Id, keyValuePair.Value);
							}
						}
					}
					else if (tag is ExSegmentPart)
					{
						num++;
					}
					num2++;
				}
				// Open tags never closed in this segment are stored without a close-tag update.
				if (stack.Count() > 0)
				{
					foreach (KeyValuePair<string, DOCXMoveTrackChangeExportMoveToDescriptor> item in stack)
					{
						moveTrackChangeExportStore[item.Key].AddMoveToInformation(item.Value.Id, item.Value);
					}
				}
			}
		}

		private bool IsMoveTrackChangeTagPresentInSegment(Segment segment, string tagName, string commonId, string id)
		{
			if (segment == null)
			{
				return false;
			}
			// A tag matches only if its name, mmq-commonId and id all match. A missing attribute
			// gives null and fails the comparison.
			return segment.ITags.Any((InlineTag iTag) => iTag.Name == tagName && iTag.GetAttr("mmq-commonId")?.ValueString == commonId && iTag.GetAttr("id")?.ValueString == id);
		}

		private ExportCircumstances CheckCircumstancesOfTag(ExSegment segment, int tagPos)
		{
			// Ranges include Start and exclude End, and the deletion check runs last, so it wins
			// where ranges overlap. Example: an insertion 10–20 and a deletion 15–25 give
			// InsideInsertion at 12 and InsideDeletion at 16 and at 20. Without change track info
			// the result stays NoTrackChange.
			ExportCircumstances result = ExportCircumstances.NoTrackChange;
			if (segment.HasChangeTrackInfo)
			{
				if (segment.Insertions.Any((ChangeTrackRange ins) => ins.Range.Start.Value <= tagPos && ins.Range.End.Value > tagPos))
				{
					result = ExportCircumstances.InsideInsertion;
				}
				if (segment.Deletions.Any((ChangeTrackRange del) => del.Range.Start.Value <= tagPos && del.Range.End.Value > tagPos))
				{
					result = ExportCircumstances.InsideDeletion;
				}
			}
			return result;
		}

		public void PopulateActionList(Dictionary<string, DOCXMoveTrackChangeContainer> moveTrackChangeList)
		{
			foreach (KeyValuePair<string, DOCXMoveTrackChangeContainer> moveTrackChange in moveTrackChangeList)
			{
				// A move track change with no tags found in the text gets Remove.
				if (moveTrackChangeExportStore.ContainsKey(moveTrackChange.Key))
				{
					List<ExportAction> suggestedActionFromMoveFromTags = ObtainSuggestedActionFromMoveFromTags(moveTrackChange);
					List<ExportAction> suggestedActionFroMoveToTags = ObtainSuggestedActionFromMoveToTags(moveTrackChange);
					// Uses Add, so the list is populated once.
					moveTrackChangeExportActionList.Add(moveTrackChange.Key, GetLogicalCommonAction(suggestedActionFromMoveFromTags, suggestedActionFroMoveToTags));
				}
				else
				{
					moveTrackChangeExportActionList.Add(moveTrackChange.Key, ExportAction.Remove);
				}
			}
		}

		public ExportAction GetExportActionForMoveTrackChange(string moveTrackChangeId)
		{
			// Unknown ids are treated as Remove.
			if (!moveTrackChangeExportActionList.ContainsKey(moveTrackChangeId))
			{
				return ExportAction.Remove;
			}
			return moveTrackChangeExportActionList[moveTrackChangeId];
		}

		public ExportAction GetExportActionForMoveTrackChangeDuringObjectListProcessing(string moveTrackChangeId, string moveTagId, string transUnitId, bool isMoveTo)
		{
			if (!moveTrackChangeExportActionList.ContainsKey(moveTrackChangeId) || !moveTrackChangeExportStore.ContainsKey(moveTrackChangeId))
			{
				return ExportAction.Remove;
			}
			// Only the tag occurrence whose segment part matches transUnitId keeps the action.
			// IsBestMatch reads the tag id through the indexer, so a tag id not recorded for this
			// move throws.
			if (!moveTrackChangeExportStore[moveTrackChangeId].IsBestMatch(isMoveTo, moveTagId, transUnitId))
			{
				return ExportAction.Remove;
			}
			return moveTrackChangeExportActionList[moveTrackChangeId];
		}

		/// <summary>
		/// This and the next two calls index the store directly, so an unknown move track change id
		/// throws.
		/// </summary>
		public void AddMoveToExportList(string moveTrackChangeId, string moveToId, List<ITransUnitObject> tue)
		{
			moveTrackChangeExportStore[moveTrackChangeId].AddMoveToExportList(moveToId, tue);
		}

		public bool MoveFromHasMoveToPair(string moveTrackChangeId, string moveFromId)
		{
			return moveTrackChangeExportStore[moveTrackChangeId].MoveFromHasMoveToPair(moveFromId);
		}

		public List<ITransUnitObject> GetMoveFromExportList(string moveTrackChangeId, string moveFromId)
		{
			return moveTrackChangeExportStore[moveTrackChangeId].GetMoveFromExportList(moveFromId);
		}

		private List<ExportAction> ObtainSuggestedActionFromMoveFromTags(KeyValuePair<string, DOCXMoveTrackChangeContainer> moveTrackChange)
		{
			bool flag = true;
			bool flag2 = false;
			// Checks only entries flagged false. If any of them is missing from the export store,
			// or any lies inside a deletion, the result is Accept or Remove. Otherwise, including
			// when no entry is flagged false, Export, Accept and Reject all remain possible.
			foreach (KeyValuePair<string, bool> item in moveTrackChange.Value.MoveFromIdList.Where((KeyValuePair<string, bool> id) => !id.Value))
			{
				if (!moveTrackChangeExportStore[moveTrackChange.Key].MoveFromIdList.ContainsKey(item.Key))
				{
					flag = false;
					continue;
				}
				ExportCircumstances exportCircumstances = moveTrackChangeExportStore[moveTrackChange.Key].MoveFromIdList[item.Key].GetExportCircumstances();
				if (exportCircumstances == ExportCircumstances.InsideDeletion)
				{
					flag2 = true;
				}
			}
			if (flag)
			{
				if (flag2)
				{
					return new List<ExportAction>
					{
						ExportAction.Accept,
						ExportAction.Remove
					};
				}
				return new List<ExportAction>
				{
					ExportAction.Export,
					ExportAction.Accept,
					ExportAction.Reject
				};
			}
			return new List<ExportAction>
			{
				ExportAction.Accept,
				ExportAction.Remove
			};
		}

		private List<ExportAction> ObtainSuggestedActionFromMoveToTags(KeyValuePair<string, DOCXMoveTrackChangeContainer> moveTrackChange)
		{
			bool flag = true;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			foreach (KeyValuePair<string, bool> item in moveTrackChange.Value.MoveToIdList.Where((KeyValuePair<string, bool> id) => !id.Value))
			{
				// A flagged moveTo that is missing, or that has no close pair, forces Reject or
				// Remove.
				if ((!moveTrackChangeExportStore[moveTrackChange.Key].MoveToIdList.ContainsKey(item.Key)) || (moveTrackChangeExportStore[moveTrackChange.Key].MoveToIdList.ContainsKey(item.Key) && !moveTrackChangeExportStore[moveTrackChange.Key].MoveToIdList[item.Key].IsClosePairPresent()))
				{
					flag = false;
					continue;
				}
				switch (moveTrackChangeExportStore[moveTrackChange.Key].MoveToIdList[item.Key].GetExportCircumstances())
				{
				case ExportCircumstances.NoTrackChange:
					flag2 = true;
					break;
				case ExportCircumstances.InsideInsertion:
					flag3 = true;
					break;
				case ExportCircumstances.InsideDeletion:
					flag4 = true;
					break;
				}
			}
			// Only all-untracked moveTos allow Accept, only all-inserted ones allow Export, and
			// only all-deleted ones give Reject. A mix gives Reject or Remove. With no flagged
			// entry every flag stays false, which also gives Reject or Remove.
			if (flag)
			{
				if (flag2 && !flag3 && !flag4)
				{
					return new List<ExportAction>
					{
						ExportAction.Accept
					};
				}
				if (!flag2 && flag3 && !flag4)
				{
					return new List<ExportAction>
					{
						ExportAction.Export,
						ExportAction.Remove
					};
				}
				if (!flag2 && !flag3 && flag4)
				{
					return new List<ExportAction>
					{
						ExportAction.Reject,
						ExportAction.Remove
					};
				}
				return new List<ExportAction>
				{
					ExportAction.Reject,
					ExportAction.Remove
				};
			}
			return new List<ExportAction>
			{
				ExportAction.Reject,
				ExportAction.Remove
			};
		}

		/// <summary>
		/// Picks the first of Export, Accept and Reject that both lists contain, else Remove.
		/// Example: moveFrom {Export, Accept, Reject} gives Export with moveTo {Export, Remove} and
		/// Accept with {Accept}. MoveFrom {Accept, Remove} with moveTo {Reject, Remove} gives
		/// Remove.
		/// </summary>
		private ExportAction GetLogicalCommonAction(List<ExportAction> suggestedActionFromMoveFromTags, List<ExportAction> suggestedActionFroMoveToTags)
		{
			if (suggestedActionFromMoveFromTags.Contains(ExportAction.Export) && suggestedActionFroMoveToTags.Contains(ExportAction.Export))
			{
				return ExportAction.Export;
			}
			if (suggestedActionFromMoveFromTags.Contains(ExportAction.Accept) && suggestedActionFroMoveToTags.Contains(ExportAction.Accept))
			{
				return ExportAction.Accept;
			}
			if (suggestedActionFromMoveFromTags.Contains(ExportAction.Reject) && suggestedActionFroMoveToTags.Contains(ExportAction.Reject))
			{
				return ExportAction.Reject;
			}
			return ExportAction.Remove;
		}

		public List<string> GetPreloadRequieringTransUnitIds(LabelTransformationDictionary labelTransformationDictionary)
		{
			List<string> list = new List<string>();
			// Only move track changes marked Export need preloading.
			IEnumerable<KeyValuePair<string, ExportAction>> enumerable = from kvp in moveTrackChangeExportActionList
			where kvp.Value == ExportAction.Export
			select kvp;
			foreach (KeyValuePair<string, ExportAction> item in enumerable)
			{
				DOCXMoveTrackChangeExportContainer dOCXMoveTrackChangeExportContainer = moveTrackChangeExportStore[item.Key];
				// GatherSectionIdsNeedPreload also builds the container's moveFrom–moveTo pairing
				// with Dictionary.Add. So run this once, and before AddMoveToExportList,
				// MoveFromHasMoveToPair and GetMoveFromExportList.
				foreach (int item2 in dOCXMoveTrackChangeExportContainer.GatherSectionIdsNeedPreload())
				{
					// Maps each segment part id to its new label and lowers it by one to give a
					// trans unit id, the same one-lower offset IsBestMatch applies. Duplicates
					// across containers are skipped. Example: part 6 relabelled 9 yields "8".
					int value = labelTransformationDictionary.GetNewLabel(item2) - 1;
					if (!list.Contains(value.ToString()))
					{
						list.Add(value.ToString());
					}
				}
			}
			return list;
		}
	}
}
