using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
	/// <summary>
	/// Holds the result of the import (parsing) for a single document. Usually the content of RentaZoImported.mqb, but contains
	/// extra info.
	/// </summary>
	public class ImportResult
	{
		private readonly List<ImportResultRow> rows = new List<ImportResultRow>();
		/// <summary>
		/// Starts at NotSpecified so the first increase has a baseline. The constructor's
		/// assignments then leave these values unchanged.
		/// </summary>
		MinRequiredVersion _filterLevelVersionRequirements = MinRequiredVersion.NotSpecified;
		MinRequiredVersion _importFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;

		public ImportResult()
		{
			FilterLevelVersionRequirements = MinRequiredVersion.NotSpecified;
			ImportFrameworkLevelVersionRequirements = MinRequiredVersion.NotSpecified;
		}

		/// <summary>
		/// Assigning never lowers the value: the setter keeps the higher of the current and the
		/// given requirement, so a lower or NotSpecified value is a no-op.
		/// </summary>
		public MinRequiredVersion FilterLevelVersionRequirements
		{
			get
			{
				return _filterLevelVersionRequirements;
			}
			set
			{
				_filterLevelVersionRequirements = _filterLevelVersionRequirements.IncreaseToAtLeast(value);
			}
		}
		public MinRequiredVersion ImportFrameworkLevelVersionRequirements
		{
			get
			{
				return _importFrameworkLevelVersionRequirements;
			}
			set
			{
				_importFrameworkLevelVersionRequirements = _importFrameworkLevelVersionRequirements.IncreaseToAtLeast(value);
			}
		}

		string suggestedExportPath;
		public string SuggestedExportPath
		{
			get { return suggestedExportPath; }
			set { suggestedExportPath = value; }
		}

		/// <summary>
		/// Builds a new list on every read. Only the decoration is cloned; source, target and meta
		/// are passed to the new row as they are. Each decoration must be a RowDecorationImpl, or
		/// the cast yields null and the clone call throws.
		/// </summary>
		public List<TranslationRowImpl> ClonedRowsWithClonedDecoration
		{
			get
			{
				List<TranslationRowImpl> result = new List<TranslationRowImpl>();

				foreach (ImportResultRow row in rows)
				{
					RowDecorationImpl decoration = (row.TranslationRow.Decoration as RowDecorationImpl).CloneThroughByteBuffer();
					result.Add(new TranslationRowImpl(row.TranslationRow.Source, row.TranslationRow.Target, row.TranslationRow.Meta, decoration));
				}

				return result;
			}
		}

		public ReadOnlyRowCollection RowsAsReadOnly()
		{
			return new ReadOnlyRowCollection(rows.Select(r => r.TranslationRow).ToList());
		}

		/// <summary>
		/// The live list; changes made by callers affect this result.
		/// </summary>
		public List<ImportResultRow> Rows
		{
			get { return rows; }
		}

		/// <summary>
		/// Adds the list to the end of the list of rows.
		/// </summary>
		/// <param name="rows">Rows to add.</param>
		public void Add(List<ImportResultRow> rows)
		{
			this.rows.AddRange(rows);
		}

		/// <summary>
		/// Adds a single row to the end of the list of rows.
		/// </summary>
		/// <param name="row">Row to add.</param>
		public void Add(ImportResultRow row)
		{
			rows.Add(row);
		}

		/// <summary>
		/// Adds a single row to the end of the list of rows. The row will not have
		/// associated embedded data.
		/// </summary>
		/// <param name="row">Row to add.</param>
		public void Add(TranslationRowImpl row)
		{
			// The wrapped row starts with FurtherSegmentationAllowed true and no embedded matches.
			rows.Add(new ImportResultRow(row));
		}

		/// <summary>
		/// Adds a list of rows to the end of the list of rows. The rows will not have
		/// associated embedded data.
		/// </summary>
		/// <param name="rows">Rows to add.</param>
		public void Add(IEnumerable<TranslationRowImpl> rows)
		{
			this.rows.AddRange(rows.Select(r => new ImportResultRow(r)));
		}

		public void Clear()
		{
			rows.Clear();
		}

		/// <summary>
		/// Row objects are shared with the source, not cloned. Copying from itself would clear the
		/// list before reading it, so that case is rejected.
		/// </summary>
		internal void CopyDataWithVersionMigration(ImportResult content)
		{
			if (this == content)
				throw new Exception("This should not happen, dont copy from yourself");
			Clear();
			rows.AddRange(content.rows);
			suggestedExportPath = content.suggestedExportPath;
			// Merges rather than replaces, so requirements already raised on this instance survive
			// the copy.
			IncreaseVersionsRestrictions(content);
		}

		internal void IncreaseVersionsRestrictions(ImportResult content)
		{
			this.FilterLevelVersionRequirements = content.FilterLevelVersionRequirements;
			this.ImportFrameworkLevelVersionRequirements = content.ImportFrameworkLevelVersionRequirements;
		}
	}

	/// <summary>
	/// Auxiliary data for each row during import
	/// </summary>
	public class ImportResultRow
	{
		public TranslationRowImpl TranslationRow;
		public DateTime CreatedTime;
		public string CreatedBy;
		public bool FurtherSegmentationAllowed = true;

		public List<EmbeddedSegmentMatch> EmbeddedSegmentMatches = new List<EmbeddedSegmentMatch>();

		public ImportResultRow(TranslationRowImpl row)
		{
			this.TranslationRow = row;
		}

	}
}
