/*
 * Wraps one quoted document for binding: its counts, price and currency, plus flags for whether
 * analysis is available and whether the price is up to date. Every property setter goes through
 * MvvmLight's Set, which raises PropertyChanged only when the value actually changes.
 * ShowHistoryCommand passes the wrapped DocumentInfo to an IFinancesCommandHandler that is
 * assigned from outside.
 */
namespace RentaZo.Project.ServerProject.Finances
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using RentaZo.CoreStructures;

    internal class QuotedDocumentViewModel : ViewModelBase
    {
        private long count;

        private string currency;

        private DocumentInfo documentInfo;

        private bool isAnalysisAvailable;

        private bool isPriceUpToDate;

        private string name;

        private decimal price;

        private decimal weightedCount;

        /// <summary>
        /// Name is copied from documentInfo once here, so documentInfo must not be null. Currency
        /// and both flags start as null and false until they are set.
        /// </summary>
        public QuotedDocumentViewModel(DocumentInfo documentInfo, long count, decimal weightedCount, decimal price)
        {
            this.documentInfo = documentInfo;
            this.count = count;
            this.weightedCount = weightedCount;
            this.price = price;
            this.name = documentInfo.Name;

            // The command asks canShowHistoryCommandExecute each time its CanExecute is queried,
            // so history stays unavailable until IsAnalysisAvailable is true.
            this.ShowHistoryCommand = new RelayCommand(executeShowHistoryCommand, canShowHistoryCommandExecute);
        }

        public RelayCommand ShowHistoryCommand { get; private set; }

        public IFinancesCommandHandler CommandHandler { get; set; }

        public long Count
        {
            get
            {
                return this.count;
            }

            set
            {
                Set<long>("Count", ref this.count, value);
            }
        }

        public string Currency
        {
            get
            {
                return this.currency;
            }

            set
            {
                Set<string>("Currency", ref this.currency, value);
            }
        }

        public DocumentInfo DocumentInfo
        {
            get
            {
                return this.documentInfo;
            }

            // Replacing DocumentInfo changes which document ShowHistory reports, but Name keeps
            // its old value.
            set
            {
                Set<DocumentInfo>("DocumentInfo", ref this.documentInfo, value);
            }
        }

        public bool IsAnalysisAvailable
        {
            get
            {
                return this.isAnalysisAvailable;
            }

            set
            {
                Set<bool>("IsAnalysisAvailable", ref this.isAnalysisAvailable, value);
            }
        }

        public bool IsPriceUpToDate
        {
            get
            {
                return this.isPriceUpToDate;
            }

            set
            {
                Set<bool>("IsPriceUpToDate", ref this.isPriceUpToDate, value);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            // Changing Name does not touch DocumentInfo.Name; the two are linked only at
            // construction.
            set
            {
                Set<string>("Name", ref this.name, value);
            }
        }

        public decimal Price
        {
            get
            {
                return this.price;
            }

            set
            {
                Set<decimal>("Price", ref this.price, value);
            }
        }

        public decimal WeightedCount
        {
            get
            {
                return this.weightedCount;
            }

            set
            {
                Set<decimal>("WeightedCount", ref this.weightedCount, value);
            }
        }

        private bool canShowHistoryCommandExecute()
        {
            return IsAnalysisAvailable;
        }

        private void executeShowHistoryCommand()
        {
            // When no handler is assigned, executing the command does nothing.
            if (CommandHandler != null)
            {
                CommandHandler.ShowHistory(this.documentInfo);
            }
        }
    }
}
