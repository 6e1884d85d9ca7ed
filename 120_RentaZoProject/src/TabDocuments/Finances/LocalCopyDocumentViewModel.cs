/*
 * Holds the bindable data for one document row in the local-copy finances list and exposes a
 * command that shows its history. Every setter goes through MvvmLight's Set, which stores the
 * value and raises PropertyChanged only when the value changes. The history command is enabled
 * only while a report with a non-empty id is attached. When it runs, it passes the stored
 * DocumentInfo and that report id to the assigned CommandHandler.
 */
using RentaZo.CoreStructures;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace RentaZo.Project.TabDocuments.Finances
{
    class LocalCopyDocumentViewModel : ViewModelBase
    {
        private Activities activity;
        private string count;
        /// <summary>
        /// Not exposed as a property; it is kept only so it can be passed to the command handler
        /// when history is requested.
        /// </summary>
        private DocumentInfo documentInfo;
        private Guid id;
        private string name;
        private ReportCostCalculationInfo reportInfo;
        private string targetLanguage;
        private Price totalPrice;
        private Units unit;
        private Price unitPrice;

        public LocalCopyDocumentViewModel(Guid id, DocumentInfo documentInfo)
        {
            this.documentInfo = documentInfo;
            this.id = id;

            // CanExecute is tied to IsAnalysisAvailable, so the command stays disabled until
            // ReportInfo holds a report with a non-empty Id.
            this.ShowHistoryCommand = new RelayCommand(this.executeShowHistoryCommand, this.canShowHistoryCommandExecute);
        }

        /// <summary>
        /// Price raises no change notifications, so a binding sees a new Amount or Currency only
        /// when the whole Price object is replaced through TotalPrice or UnitPrice.
        /// </summary>
        public class Price
        {
            public decimal Amount { get; set; }
            public string Currency { get; set; }
        }

        public class ReportCostCalculationInfo
        {
            public Guid Id { get; set; }
            public bool IsPTA { get; set; }
        }

        public RelayCommand ShowHistoryCommand { get; private set; }

        public enum Activities
        {
            Reviewer1 = 0,
            Reviewer2 = 1,
            Translator = 2
        }

        public Activities Activity
        {
            get
            {
                return this.activity;
            }
            set
            {
                // Set assigns the field and raises PropertyChanged for Activity only when the
                // value differs from the current one, and every setter below follows this pattern.
                this.Set(() => this.Activity, ref this.activity, value);
            }
        }

        /// <summary>
        /// Receives the ShowHistory calls; if it is left null, the history command does nothing.
        /// </summary>
        public ILocalCopyFinancesCommandHandler CommandHandler { get; set; }

        public string Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.Set(() => this.Count, ref this.count, value);
            }
        }

        /// <summary>
        /// Read-only and fixed at construction, so it never raises a change notification.
        /// </summary>
        public Guid Id
        {
            get
            {
                return this.id;
            }
        }

        public bool IsAnalysisAvailable
        {
            get
            {
                // Both ReportInfo = null and a report whose Id is Guid.Empty give false.
                return (this.reportInfo != null) && (this.reportInfo.Id != Guid.Empty);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.Set(() => this.Name, ref this.name, value);
            }
        }

        public ReportCostCalculationInfo ReportInfo
        {
            get
            {
                return this.reportInfo;
            }
            set
            {
                this.Set(() => this.ReportInfo, ref this.reportInfo, value);
            }
        }

        public string TargetLanguage
        {
            get
            {
                return this.targetLanguage;
            }
            set
            {
                this.Set(() => this.TargetLanguage, ref this.targetLanguage, value);
            }
        }

        public Price TotalPrice
        {
            get
            {
                return this.totalPrice;
            }
            set
            {
                this.Set(() => this.TotalPrice, ref this.totalPrice, value);
            }
        }

        public enum Units
        {
            Unknown = 0,
            Character = 1,
            FlatFee = 2,
            Time = 3,
            Word = 4
        }

        public Units Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                this.Set(() => this.Unit, ref this.unit, value);
            }
        }

        public Price UnitPrice
        {
            get
            {
                return this.unitPrice;
            }
            set
            {
                this.Set(() => this.UnitPrice, ref this.unitPrice, value);
            }
        }

        private bool canShowHistoryCommandExecute()
        {
            return this.IsAnalysisAvailable;
        }

        private void executeShowHistoryCommand()
        {
            if (this.CommandHandler != null)
            {
                // Reading ReportInfo.Id depends on CanExecute having already required a non-null
                // report.
                this.CommandHandler.ShowHistory(this.documentInfo, this.ReportInfo.Id);
            }
        }
    }
}
