/*
 * Declares the termbase import contracts: delegates for import progress events, the importer's
 * parser interface with its init, import, event and job-state members, a separate CSV parser
 * interface that yields parsed entries, the importer job state, and the import and export format
 * enums.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.Import;

namespace RentaZo.Termbase
{
	public delegate void EntryImportedEventHandler(object sender, TBEntry entry);
	public delegate void FinalMessageEventHandler(object sender, string message);
	public interface ITBParser
	{
		int Phases { get; }

		bool PreProcessingFinished { get; }

		bool Init();

		void Import();

		event ImportStartedEventHandler ImportStarted;

		event ImportFinishedEventHandler ImportFinished;

		event EntryImportedEventHandler EntryImported;

		event SectionProcessedEventHandler SectionProcessed;

		event PhaseStartedEventHandler PhaseStarted;

		event PhaseFinishedEventHandler PhaseFinished;

		event FinalMessageEventHandler FinalMessage;

		event LogMessageEventHandler LogMessage;

		event LogWarningEventHandler LogWarning;

		void SetProgressContext(IProgressContext progressContext);

		/// <summary>
		/// This property is write-only, so the handler can be set through this interface but not
		/// read back.
		/// </summary>
		RentaZo.Termbase.Common.ITBImportHandler TBImportHandler { set; }

		/// <summary>
		/// FillState and InitForResume both take the job state, which lets a parser record its
		/// setup and later be set up again from it.
		/// </summary>
		void FillState(RentaZo.Termbase.Import.ITBImporterJobState state);

		void InitForResume(RentaZo.Termbase.Import.ITBImporterJobState config);
	}
	public delegate void ImportFinishedEventHandler(object sender);
	public delegate void ImportStartedEventHandler(object sender);
	public delegate void LogMessageEventHandler(object sender, string message);
	public delegate void LogWarningEventHandler(object sender, string message);
	public delegate void PhaseFinishedEventHandler(object sender, bool step);
	public delegate void PhaseStartedEventHandler(object sender, string name, bool reset);
	public delegate void SectionProcessedEventHandler(object sender, int percent);
	/// <summary>
	/// CSV and XLSX also appear in TBCellBasedFormat, while MT appears only here.
	/// </summary>
	public enum TBExportFormat
	{
		CSV,
		MT,
		XLSX,
	}
}
namespace RentaZo.Termbase.CSV
{
	/// <summary>
	/// Shares its name with the importer parser interface above but sits in its own namespace, so
	/// code using both must qualify one. This one is disposable.
	/// </summary>
	public interface ITBParser : IDisposable
	{
		/// <summary>
		/// Returns the parsed entries one at a time.
		/// </summary>
		ParsedTBEntry ReadNextEntry();

		bool MappingAllowsImportMeta(string metaName, TBMetaLevel level);
	}
}
namespace RentaZo.Termbase.Import
{
	public interface ITBImporterJobState
	{
		string DefaultSubject { get; set; }

		string DefaultDomain { get; set; }

		int TMXRecordLimit { get; set; }

		bool TMXUseTMXProperties { get; set; }

		Dictionary<string, string> TMXLanguageMap { get; set; }

		TBImportConfiguration CSVImportConfig { get; set; }
	}
	public enum TBImportType
	{
		TMX,
		CSV,
		Excel,
		Multiterm,
		TBX
	}
}
