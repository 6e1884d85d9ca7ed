using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// The document of a translation memory open for direct editing (document type ".tm", opened by RentaZoApp's
	/// OpenTMDirectEditDocument; RentaZoDocTypeManager maps it in RentaZo.TranslationMemory.GUI), in no part: written
	/// from its callers (RentaZoApp, FindReplaceController, TMDirectEditControlEx), like 209's TBDirectEditDocument.
	/// It keeps the memory's global info and the query the editor shows (filter, sort, roles shown, the role the
	/// user edits in, the project's default metadata and alias values), and the direct-edit handler opened for it.
	/// </summary>
	public class TMDirectEditDocument : Document
	{
		private ITMDirectEditHandler tmDirectEditHandler;
		private TMGlobalInfo tmInfo;
		private bool statusStripItemsSet;
		private CommitBuffer commitBuffer;
		/// <summary>The duplicate view's merge status and cluster-head flag of each entry, by entry key.</summary>
		private readonly Dictionary<int, KeyValuePair<EditedTMEntry.MergeStatuses, bool>> rowMergeData = new Dictionary<int, KeyValuePair<EditedTMEntry.MergeStatuses, bool>>();

		public ITMDirectEditHandler TMDirectEditHandler => tmDirectEditHandler;

		public TMGlobalInfo TMGLobalInfo => tmInfo;

		public Guid Guid => tmInfo.Guid;

		public QueryFilter QueryFilter { get; set; }

		public QueryWindowSortDimension SortDimension { get; set; }

		public QueryWindowSortOrder SortOrder { get; set; }

		/// <summary>The DuplicateRemovalOptions flags of the duplicates filter (0: none).</summary>
		public uint DuplicateRemovalOptions { get; set; }

		/// <summary>The roles whose entries are shown (RoleMask bits).</summary>
		public ulong RoleFilterMask { get; private set; }

		/// <summary>The role the user edits entries in.</summary>
		public Roles Role { get; private set; }

		/// <summary>The current project's default TM metadata (null without a project).</summary>
		public TMEntryMetadata ProjectCustomMetaValues { get; private set; }

		/// <summary>The current project's alias values (null without a project).</summary>
		public GeneralMetaValues ProjectGeneralMeta { get; private set; }

		/// <summary>The number of changes not yet committed (the grid's binder and the control count them).</summary>
		public int CommitNumber { get; set; }

		/// <summary>
		/// Whether edited, new or deleted entries wait for a commit: changes counted since the last commit (their operations are
		/// with the handler; reading rows again drops the buffer's copies, not them) or copies the buffer still holds.
		/// </summary>
		public bool CommitNeeded => CommitNumber > 0 || commitBuffer != null && commitBuffer.CommitNeeded;

		private CommitBuffer buffer => commitBuffer ?? (commitBuffer = new CommitBuffer(tmDirectEditHandler));

		/// <summary>The entry at a row of the query (an edited or new copy first, else read through the handler); null when deleted.</summary>
		public EditedTMEntry GetCachedEntry(int index) => buffer.GetCachedEntry(index);

		/// <summary>Drops the entries read so far (after the query window changed), so rows are read again.</summary>
		public void ResetCache() => buffer.Reset();

		/// <summary>Keeps a new entry at its row (past the stored ones) until it is committed.</summary>
		public void AddNewEntryToCache(int row, EditedTMEntry entry)
		{
			buffer.NewEntries[row] = entry;
		}

		/// <summary>
		/// Keeps the edited copy of a stored entry and hands the modification to the handler's query. When the edit may move
		/// the entry in the sort order (sortIsChanged), the entries read so far are dropped so rows are read again.
		/// </summary>
		public void ModifyEntry(EditedTMEntry entry, int row, bool sortIsChanged)
		{
			tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Modify, entry.Entry, row));
			if (sortIsChanged)
				buffer.Reset();
			else
				buffer.DirtyCache[row] = entry;
		}

		/// <summary>The duplicate view's merge status of the entry with this key (None when not set); returns its cluster-head flag.</summary>
		public bool GetRowMergeData(int key, out EditedTMEntry.MergeStatuses status)
		{
			KeyValuePair<EditedTMEntry.MergeStatuses, bool> data;
			if (rowMergeData.TryGetValue(key, out data))
			{
				status = data.Key;
				return data.Value;
			}
			status = EditedTMEntry.MergeStatuses.None;
			return false;
		}

		public void ChangeRowMergeData(int key, EditedTMEntry.MergeStatuses status, bool dupClusterHead)
		{
			rowMergeData[key] = new KeyValuePair<EditedTMEntry.MergeStatuses, bool>(status, dupClusterHead);
		}

		/// <summary>Whether a search that reaches the last row goes on from the first (false unless set).</summary>
		public bool WrapAround { get; set; }

		/// <summary>The number of the last entry added with New in this session (the next one takes the number after it).</summary>
		public int NewEntryNumber { get; private set; }

		/// <summary>Adds a new entry to the memory's pending operations.</summary>
		public void AddNewEntry(TMEntry entry)
		{
			tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.New, entry));
			NewEntryNumber++;
		}

		/// <summary>
		/// Hands the entries (merged in the duplicate view) to the handler as modifications at their rows. With updateDateOfMaster
		/// (the user's setting: the date of the current change) each entry takes the current time as its modification date;
		/// otherwise it keeps its own.
		/// </summary>
		public void ModifyEntries(int[] rows, EditedTMEntry[] entries, bool updateDateOfMaster)
		{
			for (int i = 0; i < rows.Length && i < entries.Length; i++)
			{
				if (updateDateOfMaster)
					entries[i].Entry.Modified = DateTime.UtcNow;
				tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Modify, entries[i].Entry, rows[i]));
				CommitNumber++;
			}
			buffer.Reset();
		}

		/// <summary>Deletes the entries at these rows (of count rows): one pending change each.</summary>
		public void DeleteEntries(int[] rows, int count)
		{
			if (rows == null || rows.Length == 0)
				return;
			tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Delete, rows, count));
			CommitNumber += rows.Length;
			buffer.Reset();
		}

		/// <summary>Sets the metadata on the entries at these rows (of count rows): one pending change each.</summary>
		public void ChangeMeta(int[] rows, TMEntryMetadata metadata, int count)
		{
			if (rows == null || rows.Length == 0)
				return;
			tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.MetaChange, rows, count, metadata));
			CommitNumber += rows.Length;
			buffer.Reset();
		}

		/// <summary>Removes the tags of a kind (or the one named tagName) from the entries at these rows: one pending change each.</summary>
		public void RemoveTags(int[] rows, TMOperation.TagTypesToRemove tagType, string tagName, int count)
		{
			if (rows == null || rows.Length == 0)
				return;
			tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.TagRemove, rows, count, tagType, tagName));
			CommitNumber += rows.Length;
			buffer.Reset();
		}

		/// <summary>Sets or clears the user's flag on the entries at these rows (flags are kept at once, not committed).</summary>
		public void SetFlags(int[] rows, int count, bool set)
		{
			if (rows == null || rows.Length == 0)
				return;
			tmDirectEditHandler.SetFlags(new TMOperation(TMOperation.OpTypes.SetFlags, rows, count, set));
			buffer.Reset();
		}

		/// <summary>
		/// Replaces whatToReplace by replacement: at the positions found, or with replaceAll in every row from the start position on
		/// (all rows when the search wraps around), on the side the search ran on (both sides when it ran on both).
		/// </summary>
		public void ReplaceInTM(List<DocumentEditPosition> positions, string whatToReplace, string replacement, SearchSettings searchSettings,
			DocumentEditPosition startPos, bool replaceAll, bool wrapAround, int count)
		{
			int[] rows;
			if (replaceAll)
			{
				int first = wrapAround || startPos == null ? 0 : Math.Max(startPos.Row, 0);
				rows = Enumerable.Range(first, Math.Max(count - first, 0)).ToArray();
			}
			else
			{
				rows = positions.Select(p => p.Row).Distinct().ToArray();
			}
			if (rows.Length == 0)
				return;
			int side = startPos != null ? startPos.Side : (positions.Count > 0 ? positions[0].Side : 0);
			if (side != DocumentEditPosition.TargetSide)
				tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Replace, rows, count, whatToReplace, replacement, SearchSideTM.source, searchSettings));
			if (side != DocumentEditPosition.SourceSide)
				tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Replace, rows, count, whatToReplace, replacement, SearchSideTM.target, searchSettings));
			CommitNumber += rows.Length;
			buffer.Reset();
		}

		/// <summary>
		/// Writes the pending operations to the memory: in the duplicate view entries are put even where they are duplicates
		/// (the user has decided each group), otherwise in the handler's default mode. The cached entries and the duplicate
		/// view's statuses are dropped.
		/// </summary>
		public void CommitOperations(bool duplicateMode)
		{
			tmDirectEditHandler.CommitOperations(duplicateMode ? TMOperation.CommitDupeMode.keep : TMOperation.CommitDupeMode.Default);
			buffer.Reset();
			rowMergeData.Clear();
		}

		/// <summary>Forgets the duplicate view's merge statuses and cluster heads.</summary>
		public void ClearRowStatuses()
		{
			rowMergeData.Clear();
		}

		/// <summary>Set by the find and replace controller while a Replace all runs on this memory.</summary>
		public bool ReplaceAll { get; set; }

		public override bool OnNewDocument(string name)
		{
			Name = name;
			return true;
		}

		/// <summary>
		/// The parameter is the path of a file in the memory's folder; the document is named after the folder
		/// (the opener renames it after the memory).
		/// </summary>
		public override void OnOpenDocument(object openParam)
		{
			WorkingDirectory = Path.GetDirectoryName((string)openParam);
			OnNewDocument(Path.GetFileName(WorkingDirectory));
		}

		/// <summary>The memory's target language (the merge form builds its project info with it).</summary>
		public override string GetTargetLanguageCode() => tmInfo?.LanguagePair?.Target?.LangCode ?? "";

		public override bool OnSaveDocument(string filePath) => true;

		public override void OnCleanup(string workingDirectory)
		{
		}

		/// <summary>
		/// Keeps the memory and the query to show, and opens the direct-edit handler (TMDirectEditHelper) with the
		/// roles to show and the role to edit in. False when the handler could not be made.
		/// </summary>
		public bool Init(TMGlobalInfo tminfo, QueryFilter queryFilter, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder,
			ulong roleFilterMask, Roles role, TMEntryMetadata projectCustomMetaValues, GeneralMetaValues projectGeneralMeta)
		{
			tmInfo = tminfo;
			QueryFilter = queryFilter;
			SortDimension = sortDimension;
			SortOrder = sortOrder;
			ProjectCustomMetaValues = projectCustomMetaValues;
			ProjectGeneralMeta = projectGeneralMeta;
			return Init(roleFilterMask, role);
		}

		/// <summary>
		/// Opens the direct-edit handler again on the same memory (after UnInit) with the roles to show and the role
		/// to edit in.
		/// </summary>
		public bool Init(ulong roleFilterMask, Roles role)
		{
			RoleFilterMask = roleFilterMask;
			Role = role;
			commitBuffer = null;
			return TMDirectEditHelper.InitTMDirectEditHandler(tmInfo, roleFilterMask, role, out tmDirectEditHandler);
		}

		public void UnInit()
		{
			TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);
			tmDirectEditHandler = null;
			commitBuffer = null;
		}

		internal void DoSetStatusStripItems(ToolStripItem[] items)
		{
			if (statusStripItemsSet)
				return;
			SetStatusStripItems(items);
			statusStripItemsSet = true;
		}
	}
}
