/*
 * Abstract base for the CSV export settings of one element, holding whether it is exported and its
 * column header; the attributes register the concrete option types for XML and data-contract
 * serialization.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Termbase.Common;
using System.Runtime.Serialization;

namespace RentaZo.Termbase
{
	[Serializable]
	[XmlInclude(typeof(CSVExportMultiFieldOptions))]
	[XmlInclude(typeof(CSVExportFieldOptions))]
	[XmlInclude(typeof(CSVExportCompositeOptionsBase))]
	[KnownType(typeof(CSVExportEntryOptions))]
	[KnownType(typeof(CSVExportFieldOptions))]
	[KnownType(typeof(CSVExportLanguageOptions))]
	[KnownType(typeof(CSVExportMultiFieldOptions))]
	[KnownType(typeof(CSVExportTermOptions))]
	[KnownType(typeof(CSVExportValueSetFieldOptions))]
	public abstract class CSVExportElementOptions
	{
		protected bool export;
		protected string columnHeader;

		/// <summary>
		/// Starts unexported with an empty header rather than a null one.
		/// </summary>
		public CSVExportElementOptions()
		{
			export = false;
			columnHeader = "";
		}

		public CSVExportElementOptions(bool export, string header)
		{
			this.export = export;
			this.columnHeader = header;
		}

		public abstract CSVExportElementOptions Clone(bool withChildren);
		
		/// <summary>
		/// The parameterless form always clones with children.
		/// </summary>
		public CSVExportElementOptions Clone()
		{
			return Clone(true);
		}
		
		public bool Export
		{
			get { return export; }
			set { export = value; }
		}
		
		public string ColumnHeader
		{
			get { return columnHeader; }
			set { columnHeader = value; }
		}
		
		public abstract string Title
		{
			get;
		}
		
		public abstract string ShortTitle
		{
			get;
		}

		/// <summary>
		/// Joins path segments, treating a null or empty path as the root: ("Entry", "Term", '/')
		/// gives "Entry/Term", and ("", "Term", '/') gives "Term".
		/// </summary>
		public static string ExtendPath(string path, string shortTitle, char delim)
		{
			if (path == null || path == "")
				return shortTitle;
			return path + delim + shortTitle;
		}
	}
}
