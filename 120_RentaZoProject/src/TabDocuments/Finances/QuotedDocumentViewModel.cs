/*
 * Holds one row of a finances quote for the view: the document, its count, weighted count, price
 * and currency, plus flags for price freshness and analysis availability. Each property setter
 * goes through MvvmLight's Set, which stores the value and raises a change notification only when
 * the value differs. The show-history command passes the document to a handler assigned from
 * outside, and it can run only while analysis is available.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.CoreStructures;

namespace RentaZo.Project.TabDocuments.Finances
{
    class QuotedDocumentViewModel : ViewModelBase
    {
        public QuotedDocumentViewModel(DocumentInfo documentInfo, long count, decimal weightedCount, decimal price)
        {
            this.documentInfo = documentInfo;
            this.count = count;
            this.weightedCount = weightedCount;
            this.price = price;

            // The name is copied once from the document, so assigning a different DocumentInfo
            // later doesn't change Name.
            this.name = documentInfo.Name;

            this.ShowHistoryCommand = new RelayCommand(this.executeShowHistoryCommand, this.canShowHistoryCommandExecute);
        }

        public RelayCommand ShowHistoryCommand { get; private set; }

        /// <summary>
        /// The handler can stay null; the command then does nothing when it runs.
        /// </summary>
        public IFinancesCommandHandler CommandHandler { get; set; }

        public long Count
        {
            get
            {
                return (this.count);
            }
            set
            {
                Set(() => this.Count, ref this.count, value);
            }
        }

        /// <summary>
        /// The constructor doesn't set this, so it stays null until something assigns it.
        /// </summary>
        public string Currency
        {
            get
            {
                return (this.currency);
            }
            set
            {
                Set(() => this.Currency, ref this.currency, value);
            }
        }

        public DocumentInfo DocumentInfo
        {
            get
            {
                return (this.documentInfo);
            }
            set
            {
                Set(() => this.DocumentInfo, ref this.documentInfo, value);
            }
        }

        public bool IsAnalysisAvailable
        {
            get
            {
                return (this.isAnalysisAvailable);
            }
            set
            {
                Set(() => this.IsAnalysisAvailable, ref this.isAnalysisAvailable, value);
            }
        }

        public bool IsPriceUpToDate
        {
            get
            {
                return (this.isPriceUpToDate);
            }
            set
            {
                Set(() => this.IsPriceUpToDate, ref this.isPriceUpToDate, value);
            }
        }

        public string Name
        {
            get
            {
                return (this.name);
            }
            set
            {
                Set(() => this.Name, ref this.name, value);
            }
        }

        public decimal Price
        {
            get
            {
                return (this.price);
            }
            set
            {
                Set(() => this.Price, ref this.price, value);
            }
        }

        public decimal WeightedCount
        {
            get
            {
                return (this.weightedCount);
            }
            set
            {
                Set(() => this.WeightedCount, ref this.weightedCount, value);
            }
        }

        /// <summary>
        /// This reads the flag each time the command's executability is checked, so turning
        /// IsAnalysisAvailable on or off decides whether the history can be shown.
        /// </summary>
        private bool canShowHistoryCommandExecute()
        {
            return (this.IsAnalysisAvailable);
        }

        private void executeShowHistoryCommand()
        {
            if (this.CommandHandler != null)
            {
                this.CommandHandler.ShowHistory(this.documentInfo);
            }
        }

        private long count;
        private string currency;
        private DocumentInfo documentInfo;
        private bool isAnalysisAvailable;
        private bool isPriceUpToDate;
        private string name;
        private decimal price;
        private decimal weightedCount;
    }
}
