/*
 * Exposes one TransPDF task to WPF bindings. Each setter raises change notification through the
 * base Set, and each command passes this view model to an injected handler that does the work. The
 * view model keeps display state, and after an OCR payment it updates IsOcrNeeded from the result.
 * IsPdfAvailable and IsXliffAvailable are derived from IsImport and IsFinished, so those two
 * setters also announce the derived names.
 */
using System;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using RentaZo.Controls.WorkUnit.Ui;
using RentaZo.Controls.WPF.Common;
using ViewModelBase = RentaZo.Controls.WPF.Common.ViewModelBase;

namespace RentaZo.Controls.TransPDF.Ui
{
    public class TransPDFTaskViewModel : ViewModelBase, IMemorizableItem
    {
        /// <summary>
        /// May be null. Every command method then does nothing, checked either with ?. or with an
        /// explicit test.
        /// </summary>
        private ITransPDFTaskCommandHandler commandHandler;
        private string description;
        private Guid id;
        private bool isFinished;
        private bool isImport;
        private bool isOcrNeeded;
        private bool isQuotaExceeded;
        private string name;
        private DateTime startTime;
        private OieWorkUnitStatus status;
        public TransPDFTaskViewModel(ITransPDFTaskCommandHandler commandHandler)
        {
            this.commandHandler = commandHandler;

            // Each command is created once here and is always enabled, because no can-execute
            // delegate is passed.
            AddToProjectCommand = new RelayCommand(() => { executeAddToProjectCommand(); });
            CancelCommand = new RelayCommand(() => { executeCancelCommand(); });
            DiscardCommand = new RelayCommand(() => { executeDiscardCommand(); });
            PayForOcrCommand = new RelayCommand(() => { executePayForOcrCommand(); });
            SaveComparisonPdfCommand = new RelayCommand(() => { executeSaveComparisonPdfCommand(); });
            SaveFinalPdfCommand = new RelayCommand(() => { executeSaveFinalPdfCommand(); });
            SavePreviewPdfCommand = new RelayCommand(() => { executeSavePreviewPdfCommand(); });
            ShowDetailsCommand = new RelayCommand(() => { executeShowDetailsCommand(); });
        }

        public RelayCommand AddToProjectCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }
        public RelayCommand DiscardCommand { get; private set; }
        public RelayCommand PayForOcrCommand { get; private set; }
        public RelayCommand SaveComparisonPdfCommand { get; private set; }
        public RelayCommand SaveFinalPdfCommand { get; private set; }
        public RelayCommand SavePreviewPdfCommand { get; private set; }
        public RelayCommand ShowDetailsCommand { get; private set; }
        public string Description
        {
            get { return description; }
            set { Set(() => Description, ref description, value); }
        }
        public Guid Id
        {
            get { return id; }
            set { Set(() => Id, ref id, value); }
        }
        public bool IsFinished
        {
            get { return isFinished; }
            set
            {
                Set(() => IsFinished, ref isFinished, value);
                // The derived properties have no setters of their own, so their bindings refresh
                // only because they are raised here, even when Set found no change.
                RaisePropertyChanged("IsPdfAvailable");
                RaisePropertyChanged("IsXliffAvailable");
            }
        }
        public bool IsImport
        {
            get { return isImport; }
            set
            {
                Set(() => IsImport, ref isImport, value);
                RaisePropertyChanged("IsPdfAvailable");
                RaisePropertyChanged("IsXliffAvailable");
            }
        }
        public bool IsOcrNeeded
        {
            get { return isOcrNeeded; }
            set { Set(() => IsOcrNeeded, ref isOcrNeeded, value); }
        }
        /// <summary>
        /// Example: a finished import task gives IsPdfAvailable false and IsXliffAvailable true,
        /// while an unfinished task gives false for both.
        /// </summary>
        public bool IsPdfAvailable => !isImport && isFinished;
        public bool IsXliffAvailable => isImport && isFinished;
        public bool IsQuotaExceeded
        {
            get { return isQuotaExceeded; }
            set { Set(() => IsQuotaExceeded, ref isQuotaExceeded, value); }
        }
        public string Name
        {
            get { return name; }
            set { Set(() => Name, ref name, value); }
        }
        public DateTime StartTime
        {
            get { return startTime; }
            set { Set(() => StartTime, ref startTime, value); }
        }
        public OieWorkUnitStatus Status
        {
            get { return status; }
            set { Set(() => Status, ref status, value); }
        }

        private void executeAddToProjectCommand()
        {
            commandHandler?.AddToProject(this);
        }

        /// <summary>
        /// Being async void, the command returns to its caller at the first incomplete await, and
        /// the rest of the method runs when the handler's task completes.
        /// </summary>
        private async void executeCancelCommand()
        {
            if (commandHandler != null)
            {
                await commandHandler.CancelAsync(this);
            }
        }
        private async void executeDiscardCommand()
        {
            if (commandHandler != null)
            {
                await commandHandler.DiscardAsync(this);
            }
        }

        private async void executePayForOcrCommand()
        {
            if (commandHandler != null)
            {
                bool paymentSuccessful = await commandHandler.PayForOcrAsync(this);
                // OCR stays marked as needed unless the handler reports a successful payment. The
                // flag is updated only after the await completes.
                IsOcrNeeded = !paymentSuccessful;
            }
        }

        private void executeSaveComparisonPdfCommand()
        {
            // The save and details commands call synchronous handler methods and wait on no
            // result.
            commandHandler?.SaveComparisonPdf(this);
        }

        private void executeSaveFinalPdfCommand()
        {
            commandHandler?.SaveFinalPdf(this);
        }

        private void executeSavePreviewPdfCommand()
        {
            commandHandler?.SavePreviewPdf(this);
        }

        private void executeShowDetailsCommand()
        {
            commandHandler?.ShowDetails(this);
        }
    }
}
