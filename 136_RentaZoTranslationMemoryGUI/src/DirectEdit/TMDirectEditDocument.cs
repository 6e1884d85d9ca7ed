using System;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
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
			return TMDirectEditHelper.InitTMDirectEditHandler(tmInfo, roleFilterMask, role, out tmDirectEditHandler);
		}

		public void UnInit()
		{
			TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);
			tmDirectEditHandler = null;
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
