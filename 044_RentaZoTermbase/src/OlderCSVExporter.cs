/*
 * Writes termbase entries as delimited text: to a file or stream as a resumable progress job, as
 * an in-memory preview, or as byte chunks pulled on demand. Each path first turns the configured
 * options tree into a flat array of field exporters. The language template is cloned once per
 * language the handler reports, and its term template once per term slot, so header and row arrays
 * line up by index. Each line then passes through ConstructLine, which flattens line breaks and
 * quotes fields that hold the delimiter. termCounts must be filled from the handler before
 * BuildFieldExporters runs, because the options expansion reads it.
 */
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;
using RentaZo.Common.Utils;
using RentaZo.Common.Application;

using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	public class CSVExporter: ResumableJobWithProgressFormBase
	{
		/// <summary>
		/// Supplies entries by index. When it is null at the start of DoJob or Preview, a handler
		/// is opened for that call and released in its finally block.
		/// </summary>
		protected ITBExportHandler handler = null;
		/// <summary>
		/// Maps each language to its largest term count. ExtendSimpleOptionsTree makes one language
		/// node per key and that many term slots.
		/// </summary>
		protected Dictionary<string, int> termCounts = null;
		protected TBGlobalInfo tbGlobalInfo = null;
		protected CSVExportConfiguration config = null;
		protected System.IO.StreamWriter sw = null;
		protected bool writeHeader = false;
		protected int startItemPos = 0;
		/// <summary>
		/// -1 means every entry from startItemPos onward; DoJob replaces it with the handler's item
		/// count.
		/// </summary>
		protected int itemCount = -1;

		public CSVExporter( Form owner, TBGlobalInfo globalInfo, ITBExportHandler handler ) : 
			base( owner )
		{
			this.tbGlobalInfo = globalInfo;
			this.handler = handler;

			this.JobInfo.Description = string.Format( RentaZoResourceManager.Instance.GetString( "TB.ExportCSV.Caption" ), this.tbGlobalInfo.Name );
			this.JobInfo.UnattendedJob = true;
		}

		/// <summary>
		/// Lets CSVChunkExporter be built without an owner form; it fills the handler, writer and
		/// config itself.
		/// </summary>
		protected CSVExporter(): base(null){}

		public CSVExportConfiguration GetDefaultConfiguration()
		{
			CSVExportConfiguration ret = new CSVExportConfiguration();

			ret.EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions();
			ret.Encoding = System.Text.Encoding.UTF8;
			// Example: an export folder "D:\Out\" and a termbase named "Glossary" give
			// "D:\Out\Glossary.csv"; trimming first keeps a single separator.
			ret.File = UserApplicationData.Instance.TBExportFilePath.TrimEnd( '\\' ) + "\\" + 
				tbGlobalInfo.Name + ".csv";

			return ret;
		}

		public override void UpdateResourceLastUsedTime()
		{
		}

		public void SetExportConfig( CSVExportConfiguration config )
		{
			this.SetExportConfig( config, null );
		}

		/// <summary>
		/// Resets the range to the whole termbase. A null writer makes DoJob open config.File
		/// itself.
		/// </summary>
		public void SetExportConfig( CSVExportConfiguration config, StreamWriter sw )
		{
			this.config = config;

			this.writeHeader = true;
			this.startItemPos = 0;
			this.sw = sw;
			this.itemCount = -1;
		}

		public void ExportToStream( CSVExportConfiguration config, StreamWriter sw,
			bool writeHeader, int startItemPos, int itemCount )
		{
			this.config = config;
			// The header flag is stored on the config, because that is the value DoJob reads.
			this.config.WriteHeader = writeHeader;
			this.startItemPos = startItemPos;
			this.itemCount = itemCount;
			this.sw = sw;

			DoJob();
		}

		public override void DoJob()
		{
			JobInfo.LogInfoLocalized( ExceptionMessageSources.Plugin, "TB.ExportCSV.Message" );

			bool deleteHandler = false;
			if( handler == null )
			{
				TBDirectAccessHelper.InitTBExportHandler( this.tbGlobalInfo, out handler, false );
				deleteHandler = true;
			}

			handler.ReturnImages = true;
			termCounts = handler.MaximumTermCounts;

			// With the -1 sentinel the range becomes all entries.
			if( itemCount == -1 )
				itemCount = handler.ItemCount;

			// The progress maximum is the full item count, not the size of the requested range.
			JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = handler.ItemCount;

			try
			{
				if( sw == null )
				{
					sw = new StreamWriter( config.File, false, config.Encoding );
				}

				try
				{
					CSVFieldExporter[] fieldExporters = BuildFieldExporters( this.config.EntryOptions );

					if( config.WriteHeader )
					{
						string[] headers = ExportHeaders( fieldExporters );
						sw.WriteLine( ConstructLine( headers, config.Delimiter ) );
					}

					// Example: startItemPos 10, itemCount 5 and 12 items in the handler write
					// entries 10 and 11 only. Cancelling stops the loop at the next check. A null
					// entry writes no row but still advances progress.
					for( int j = this.startItemPos; j < this.startItemPos + this.itemCount && j < this.handler.ItemCount && !JobInfo.IsCancelled; j++ )
					{
						TBEntryEx entry = handler.GetItemEntry( j );

						if( entry != null )
						{
							string[] row = ExportRow( entry, fieldExporters );
							sw.WriteLine( ConstructLine( row, config.Delimiter ) );
						}

						JobInfo.CurrentProgress++;
						JobInfo.CurrentGlobalProgress++;
					}

					sw.Flush();
				}
				finally
				{
					// With DontCloseWriter set, a writer passed in by the caller stays open, so it
					// can be written to again.
					if( !config.DontCloseWriter )
						sw.Close();
				}
			}
			finally
			{
				if( deleteHandler && this.handler != null )
				{
					TBDirectAccessHelper.UnInitTBExportHandler( this.tbGlobalInfo, ref this.handler );
				}

				// The handler is cleared even when the caller supplied it, so a later DoJob opens
				// its own.
				handler = null;
			}
		}

		/// <summary>
		/// Builds the same columns as an export for the first itemCount entries and returns the raw
		/// field strings, without line escaping. Entries that come back null are skipped, so the
		/// result can have fewer rows than itemCount.
		/// </summary>
		public void Preview( CSVExportConfiguration config, int itemCount, out string[] header, out List<string[]> rows )
		{
			header = new string[0];
			rows = new List<string[]>();

			bool deleteHandler = false;
			if( handler == null )
			{
				TBDirectAccessHelper.InitTBExportHandler( this.tbGlobalInfo, out handler, false );
				deleteHandler = true;
			}

			try
			{
				this.termCounts = this.handler.MaximumTermCounts;
				CSVFieldExporter[] fieldExporters = this.BuildFieldExporters( config.EntryOptions );

				header = this.ExportHeaders( fieldExporters );
				rows = new List<string[]>();

				for( int j = 0; j < itemCount && j < this.handler.ItemCount; j++ )
				{
					TBEntryEx entry = this.handler.GetItemEntry( j );
					if( entry != null )
						rows.Add( this.ExportRow( entry, fieldExporters ) );
				}
			}
			finally
			{
				if( deleteHandler && this.handler != null )
				{
					TBDirectAccessHelper.UnInitTBExportHandler( this.tbGlobalInfo, ref handler );
					handler = null;
				}
			}
		}

		public void RenameOptionsSubTree( CSVExportElementOptions root, string oldString, string newString )
		{
			// An empty oldString can't be searched for, so newString is prefixed to the header
			// instead.
			if( oldString.Length > 0 )
			{
				root.ColumnHeader = root.ColumnHeader.Replace( oldString, newString );
			}
			else
			{
				root.ColumnHeader = newString + root.ColumnHeader;
			}

			// Composite options carry their own headers, so the rename reaches every descendant.
			if( root is CSVExportCompositeOptionsBase )
			{
				foreach( CSVExportElementOptions opt in ((CSVExportCompositeOptionsBase)root).Children )
					RenameOptionsSubTree( opt, oldString, newString );
			}
		}

		private CSVExportLanguageOptions ExtendSimpleLanguageOptions( CSVExportLanguageOptions lang, string language, int termCount )
		{
			// The clone leaves the template unchanged, since the same template is reused for each
			// language.
			CSVExportLanguageOptions ret = (CSVExportLanguageOptions)lang.Clone();

			ret.Language = language;
			this.RenameOptionsSubTree( ret, "[Language]", ret.ShortTitle );

			CSVExportTermOptions term;
			int pos;

			// Replaces the first term template with termCount copies at the same position, indexed
			// from 0. For example, termCount 2 yields TermIndex 0 and 1, with "[Term]" renamed in
			// each copy. The loop breaks right after editing Children, so enumeration does not
			// continue over the changed list. With termCount 0 the term columns disappear.
			foreach( CSVExportElementOptions opt in ret.Children )
				if( opt is CSVExportTermOptions )
				{
					term = (CSVExportTermOptions)opt;
					pos = ret.Children.IndexOf( opt );

					ret.Children.RemoveAt( pos );
					for( int i = 0; i < termCount; i++ )
					{
						CSVExportTermOptions newTerm = (CSVExportTermOptions)term.Clone();
						newTerm.TermIndex = i;
						this.RenameOptionsSubTree( newTerm, "[Term]", newTerm.ShortTitle );

						ret.Children.Insert( pos++, newTerm );
					}

					break;
				}

			return ret;
		}

		public CSVExportEntryOptions ExtendSimpleOptionsTree( CSVExportEntryOptions root )
		{
			string savedLang = RentaZoResourceManager.Instance.ResLanguage;
			try
			{
				// The generated column headers must be in English!
				// (the resource language is read-only now: the column headers come in the resource language)
				// if( RentaZoResourceManager.ResLanguage != "eng" )
					// RentaZoResourceManager.ResLanguage = "eng";

				CSVExportEntryOptions ret = (CSVExportEntryOptions)root.Clone();

				// Example: termCounts {eng: 2, deu: 1} replace the first language template with an
				// eng node holding two term slots and a deu node holding one, in dictionary
				// enumeration order. A tree with no language node comes back as a plain clone.
				foreach( CSVExportElementOptions opt in ret.Children )
					if( opt is CSVExportLanguageOptions )
					{
						int pos = ret.Children.IndexOf( opt );
						ret.Children.RemoveAt( pos );

						foreach( KeyValuePair<string, int> pair in this.termCounts )
							ret.Children.Insert( pos++, this.ExtendSimpleLanguageOptions(
								(CSVExportLanguageOptions)opt, pair.Key, pair.Value ) );

						break;
					}

				return ret;
			}
			finally
			{
				// The saved resource language is put back even when cloning throws.
				// if( savedLang != RentaZoResourceManager.ResLanguage )
					// RentaZoResourceManager.ResLanguage = savedLang;
			}
		}

		protected string ConstructLine( string[] fields, char delim )
		{
			StringBuilder sb = new StringBuilder();
			bool isFirstField = true;

			foreach( string s in fields )
			{
				StringBuilder escapedStr = new StringBuilder( s );

				// Newlines are replaced with BR-s and TABs are replaced with spaces because
				// Excel (et. al.) can't handle embedded newlines in the CSV files
				escapedStr.Replace( "\n\r", "<br/>" );
				escapedStr.Replace( "\r\n", "<br/>" );
				escapedStr.Replace( "\n", "<br/>" );
				escapedStr.Replace( "\r", "<br/>" );
				escapedStr.Replace( '\t', ' ' );

				// Example with ',' as the delimiter: "a,b" becomes "\"a,b\"", and any quote inside
				// is doubled. A field without the delimiter is written unquoted. The test looks at
				// the original string, before the replacements.
				if( s.IndexOf( delim ) != -1 )
				{
					escapedStr.Replace( "\"", "\"\"" );

					escapedStr.Insert( 0, "\"" );
					escapedStr.Append( "\"" );
				}

				// The delimiter goes only between fields, so an empty array yields an empty line.
				if( !isFirstField )
					sb.Append( delim );

				sb.Append( escapedStr.ToString() );
				isFirstField = false;
			}

			return sb.ToString();
		}

		private CSVMultiFieldExporter CreateTermMultiFields( string language, int termIndex, CSVExportMultiFieldOptions multiFieldOptions )
		{
			// Each inner field of a multi-field group gets its own term-level exporter, bound to
			// the same language and term slot.
			CSVMultiFieldExporter mf = CSVMultiFieldExporter.Create( multiFieldOptions );
			foreach( CSVExportElementOptions elemOpt in multiFieldOptions.InnerFields )
				mf.InnerExporters.Add( CSVTermLevelFieldExporter.Create( (CSVExportFieldOptions)elemOpt, language, termIndex, OlderCSVImageExport.ExportImage ) );
			return mf;
		}

		private void AddTermFields( List<CSVFieldExporter> fieldExporters, string language,
			CSVExportTermOptions termOptions )
		{
			// Only children marked for export add columns, in child order.
			foreach( CSVExportElementOptions elemOpt in termOptions.Children )
				if( elemOpt.Export )
				{
					if( elemOpt is CSVExportMultiFieldOptions )
						fieldExporters.Add( CreateTermMultiFields( language, termOptions.TermIndex, (CSVExportMultiFieldOptions)elemOpt ) );
					else if( elemOpt is CSVExportFieldOptions )
						fieldExporters.Add( CSVTermLevelFieldExporter.Create( (CSVExportFieldOptions)elemOpt, language, termOptions.TermIndex, OlderCSVImageExport.ExportImage ) );
					else
						throw new TBException( "Unexpected type among children of CSVExportTermOptions object." );
				}
		}

		private void AddLanguageFields( List<CSVFieldExporter> fieldExporters, CSVExportLanguageOptions languageOptions )
		{
			foreach( CSVExportElementOptions elemOpt in languageOptions.Children )
				if( elemOpt.Export )
				{
					if( elemOpt is CSVExportTermOptions )
						AddTermFields( fieldExporters, languageOptions.Language, (CSVExportTermOptions)elemOpt );
					else if( elemOpt is CSVExportFieldOptions )
						fieldExporters.Add( CSVLanguageLevelFieldExporter.Create( (CSVExportFieldOptions)elemOpt, languageOptions.Language, OlderCSVImageExport.ExportImage ) );
					else
						throw new TBException( "Unexpected type among children of CSVExportLanguageOptions object." );
				}
		}

		protected CSVFieldExporter[] BuildFieldExporters( CSVExportEntryOptions entryOptions )
		{
			// Templates are expanded against termCounts first, so termCounts must already be set.
			entryOptions = this.ExtendSimpleOptionsTree( entryOptions );

			List<CSVFieldExporter> fieldExporters = new List<CSVFieldExporter>();
			// Walking the entry, language and term levels in tree order fixes the column order.
			// Any other option type throws TBException.
			foreach( CSVExportElementOptions elemOpt in entryOptions.Children )
				if( elemOpt.Export )
				{
					if( elemOpt is CSVExportLanguageOptions )
						AddLanguageFields( fieldExporters, (CSVExportLanguageOptions)elemOpt );
					else if( elemOpt is CSVExportFieldOptions )
						fieldExporters.Add( CSVEntryLevelFieldExporter.Create( (CSVExportFieldOptions)elemOpt, OlderCSVImageExport.ExportImage ) );
					else
						throw new TBException( "Unexpected type among children of CSVExportEntryOptions object." );
				}

			return fieldExporters.ToArray();
		}

		protected string[] ExportRow( TBEntryEx entry, CSVFieldExporter[] fieldExporters )
		{
			// One cell per exporter, at the same index as in ExportHeaders, so headers and cells
			// stay aligned.
			string[] ret = new string[fieldExporters.Length];
			for( int i = 0; i < fieldExporters.Length; i++ )
				ret[i] = fieldExporters[i].ExportField( entry ).Content;
			return ret;
		}

		protected string[] ExportHeaders( CSVFieldExporter[] fieldExporters )
		{
			string[] ret = new string[fieldExporters.Length];
			for( int i = 0; i < fieldExporters.Length; i++ )
				ret[i] = fieldExporters[i].HeaderName;
			return ret;
		}

		protected override ResumableJobStateBase createJobState()
		{
			// The saved state records the termbase and the current CSV configuration, so the job
			// can be resumed.
			return new TBExporterJobState()
			{
				TBInfo = tbGlobalInfo,
				CSVExportConfiguration = this.config,
				MultiTermExportConfig = null,
			};
		}
	}

	/// <summary>
	/// Produces the export incrementally. Entries are written to a temporary file, and each
	/// GetNextChunk call returns only the bytes added since the previous call. Dispose releases the
	/// handler and deletes the temporary file.
	/// </summary>
	public class CSVChunkExporter : CSVExporter, IDisposable
	{
		private System.IO.FileStream fileStream = null;
		private bool ended = false;
		private bool headerDone = false;
		/// <summary>
		/// Offset in the temporary file up to which bytes have already been returned; manageBuffer
		/// advances it.
		/// </summary>
		private long streamReadPos = 0;
		private string tempFileName = null;
		/// <summary>
		/// Index of the next entry to write.
		/// </summary>
		private int exportHandlerPosition = 0;
		private TBProjectInfo tbProjectInfo;
		private CSVFieldExporter[] fieldExporters;

		public Guid TBGuid { get { return tbProjectInfo.GlobalInfo.Guid; } }

		public CSVChunkExporter( TBProjectInfo tbProjectInfo )
		{
			this.tbProjectInfo = tbProjectInfo;
			handler = TBDirectAccessHelper.InitLocalTBExportHandler(
				tbProjectInfo.Guid,
				(LocalTB)tbProjectInfo.DataObject,
				"" );
			tempFileName = Bridarix.Utils.TempPathHelper.GetTempFileNameC();

			fileStream = new System.IO.FileStream( tempFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite );
			sw = new System.IO.StreamWriter( fileStream, System.Text.Encoding.GetEncoding( "UTF-16" ) );

			ended = false;
			headerDone = false;
			streamReadPos = 0;
			exportHandlerPosition = 0;
			termCounts = handler.MaximumTermCounts;

			config = new CSVExportConfiguration();
			config.EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions();
			config.Encoding = System.Text.Encoding.GetEncoding( "UTF-16" );
			// First character of the current culture's list separator, e.g. ',' for en-US.
			config.Delimiter = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
			config.WriteHeader = true;

			// termCounts is set above, before this call, because the options expansion needs it.
			fieldExporters = this.BuildFieldExporters( config.EntryOptions );
		}

		private byte[] manageBuffer()
		{
			// Reads back the bytes between the last returned offset and the current end, then
			// seeks back to the end so later writes append. Callers flush first, so the writer's
			// buffered text has reached the stream.
			long currentPos = sw.BaseStream.Position;
			long toRead = currentPos - streamReadPos;
			byte[] ret = new byte[toRead];

			sw.BaseStream.Seek( streamReadPos, System.IO.SeekOrigin.Begin );
			sw.BaseStream.Read( ret, 0, (int)toRead );
			sw.BaseStream.Seek( currentPos, System.IO.SeekOrigin.Begin );
			streamReadPos = currentPos;
			return ret;
		}

		public byte[] GetNextChunk( int count )
		{
			if( ended )
				return null;

			// The header line goes into the first chunk only.
			if( !headerDone )
			{
				// Export header
				string[] headers = this.ExportHeaders( fieldExporters );
				sw.WriteLine( ConstructLine( headers, config.Delimiter ) );

				headerDone = true;
			}

			// Example: with 150 entries and count 100, the first call returns rows 0–99. The next
			// returns rows 100–149 and sets ended, and later calls return null. With exactly 100
			// entries, the second call ends at once and returns an empty array.
			int actionEnd = exportHandlerPosition + count;
			while( exportHandlerPosition < actionEnd )
			{
				if( exportHandlerPosition >= handler.ItemCount )
				{
					ended = true;
					sw.Flush();
					return manageBuffer();
				}

				TBEntryEx entry = handler.GetItemEntry( exportHandlerPosition );

				if( entry != null )
				{
					string[] row = ExportRow( entry, fieldExporters );
					sw.WriteLine( ConstructLine( row, config.Delimiter ) );
				}

				exportHandlerPosition++;
			}

			sw.Flush();
			return this.manageBuffer();
		}

		public void Dispose()
		{
			if( handler != null )
			{
				((IDisposable)handler).Dispose();
				handler = null;
			}

			try
			{
				if( sw != null )
					sw.Close();

				if( fileStream != null )
					fileStream.Close();
			}
			catch { }

			// Exceptions from closing and deleting are swallowed, so Dispose always runs to the
			// end.
			if( tempFileName != null )
			{
				try
				{
					System.IO.File.Delete( tempFileName );
				}
				catch { }
			}
		}
	}
}
