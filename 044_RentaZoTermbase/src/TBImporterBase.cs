using RentaZo.Termbase.Common;
using System.Windows.Forms;
using RentaZo.TBEngineWrapper;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Lets an importer ask its host to show a modal dialog and get back the result.
	/// </summary>
	public delegate DialogResult ShowDialogEventHandler(Form dialog);

	/// <summary>
	/// This interface contains some methods, properties and events for controllers that need or support import.
	/// </summary>
	public interface ITBImporter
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
		event ShowDialogEventHandler ShowDialog;

		/// <summary>
		/// The host supplies these before Init. FillState and InitForResume save and restore the
		/// importer's position so an interrupted import can resume.
		/// </summary>
		TBImporter TBImporter { set; }
		ITBImportHandler TBImportHandler { set; }

		// The import job state is RentaZo.Termbase.Import.ITBImporterJobState now (TBApi.cs).
		void FillState(RentaZo.Termbase.Import.ITBImporterJobState state);
		void InitForResume(RentaZo.Termbase.Import.ITBImporterJobState config);
	}
}
