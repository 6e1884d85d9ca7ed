/*
 * Represents one language-and-role line under a vendor in the tasks-and-costs list. It carries
 * that line's size, its price in its own currency, its price in the default currency, and the
 * report infos it came from. Most setters store the value and raise PropertyChanged for the
 * property and for the Display strings built from it, so the view reformats the text. The time
 * calculation base and the estimation flag are masked while Size is null. Display strings use the
 * Vendor grouping as child rows, so null values read as the localized unknown text.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsVendorChildViewModel : HierarchicalListViewItemViewModelBase
    {
        readonly string language;
        readonly TasksAndCostsUserRoles role;

        string currency;
        UC3Units? unit;

        int? size;

        decimal? price;
        decimal? priceInDefaultCurrency;

        TasksAndCostsTimeCalculationBase? timeCalculationBase;

        bool isEstimation;

        /// <summary>
        /// Stored as the very list passed in and exposed through ReportInfoList, so the caller and
        /// every reader share one list.
        /// </summary>
        readonly List<TasksAndCostsReportInfo> reportInfoList;

        public TasksAndCostsVendorChildViewModel(string name, string language, TasksAndCostsUserRoles role, string currency, UC3Units? unit, int? size, decimal? price, decimal? priceInDefaultCurrency, TasksAndCostsTimeCalculationBase? timeCalculationBase, bool isEstimation, List<TasksAndCostsReportInfo> reportInfoList) : base(name, NodeTypeEnum.Child)
        {
            this.language             = language;
            this.role                 = role;
            this.currency             = currency;
            this.unit                 = unit;
            this.size                 = size;
            this.price                = price;
            this.priceInDefaultCurrency = priceInDefaultCurrency;
            this.timeCalculationBase  = timeCalculationBase;
            this.isEstimation         = isEstimation;
            this.reportInfoList       = reportInfoList;
        }

        public TasksAndCostsVendorParentViewModel Parent => (TasksAndCostsVendorParentViewModel)parent;

        public string Language => language;
        public TasksAndCostsUserRoles Role => role;

        public string Currency
        {
            get { return currency; }
            set
            {
                currency = value;
                RaisePropertyChanged(nameof(Currency));
                RaisePropertyChanged(nameof(DisplayPrice));
            }
        }

        public UC3Units? Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                RaisePropertyChanged(nameof(Unit));
                RaisePropertyChanged(nameof(DisplaySize));
            }
        }

        /// <summary>
        /// Size also drives the masking in TimeCalculationBase and IsEstimation, which feed the
        /// price strings; that is why both price displays are refreshed here too.
        /// </summary>
        public int? Size
        {
            get { return size; }
            set
            {
                size = value;
                RaisePropertyChanged(nameof(Size));
                RaisePropertyChanged(nameof(DisplaySize));
                RaisePropertyChanged(nameof(DisplayPrice));
                RaisePropertyChanged(nameof(DisplayPriceInDefaultCurrency));
            }
        }

        public decimal? Price
        {
            get { return price; }
            set
            {
                price = value;
                RaisePropertyChanged(nameof(Price));
                RaisePropertyChanged(nameof(DisplayPrice));
            }
        }

        /// <summary>
        /// Like the other setters, this also raises its matching Display property.
        /// </summary>
        public decimal? PriceInDefaultCurrency
        {
            get { return priceInDefaultCurrency; }
            set
            {
                priceInDefaultCurrency = value;
                RaisePropertyChanged(nameof(PriceInDefaultCurrency));
                RaisePropertyChanged(nameof(DisplayPriceInDefaultCurrency));
            }
        }

        public TasksAndCostsTimeCalculationBase? TimeCalculationBase
        {
            // Example: a row stored with base Estimation but a null Size reports null here, so its
            // price shows without '≈ '.
            get { return Size == null ? null : timeCalculationBase; }
            set
            {
                timeCalculationBase = value;
                RaisePropertyChanged(nameof(TimeCalculationBase));
            }
        }

        public bool IsEstimation
        {
            get
            {
                // Same masking as TimeCalculationBase: a row without a size never counts as
                // estimated, and the vendor parent's IsEstimation reads this masked value.
                if (Size == null)
                    return false;
                return isEstimation;
            }
            set
            {
                isEstimation = value;
                RaisePropertyChanged(nameof(IsEstimation));
            }
        }

        public string DisplaySize => TasksAndCostsHelper.SizeToText(Size, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, false, Unit);
        public string DisplayPrice => TasksAndCostsHelper.PriceToText(Price, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, false, Currency);

        /// <summary>
        /// No currency argument is passed, so the default-currency price prints without a suffix.
        /// </summary>
        public string DisplayPriceInDefaultCurrency => TasksAndCostsHelper.PriceToText(PriceInDefaultCurrency, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, false);

        public List<TasksAndCostsReportInfo> ReportInfoList => reportInfoList;

        public override bool Equals(object obj)
        {
            return Equals(obj as TasksAndCostsVendorChildViewModel);
        }

        public bool Equals(TasksAndCostsVendorChildViewModel other)
        {
            if (other == null)
                return false;

            // Rows match when language and role match under an equal vendor parent; this row's
            // Parent must be set first, since its Equals is called.
            return Language == other.Language && Role.Equals(other.Role) && Parent.Equals(other.Parent);
        }

        /// <summary>
        /// Parent is left out of the hash, so rows with the same language and role under different
        /// vendors share a hash but still compare unequal.
        /// </summary>
        public override int GetHashCode() => unchecked(((language?.GetHashCode() ?? 0) * 397) ^ role.GetHashCode());
    }
}
