/*
 * Holds one user's assignment to an item in the tasks-and-costs list: who it is, in which role,
 * and the size, price, unit, currency and time data for that work. The item, user, username and
 * role are fixed at construction. The cost fields are settable properties that go through
 * MvvmLight's Set, which raises PropertyChanged only when the new value differs from the stored
 * one. Equality and hashing rest on the user ID and the item view model alone. So two assignments
 * of the same user to the same item count as equal even when their role or figures differ.
 */
using System;
using GalaSoft.MvvmLight;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsAssignmentViewModel : ViewModelBase
    {
        readonly HierarchicalListViewItemViewModelBase itemViewModel;
        readonly Guid userId;
        readonly string username;
        readonly TasksAndCostsUserRoles role;

        /// <summary>
        /// Size and price in the default unit and currency; TasksAndCostsDocumentChildViewModel
        /// adds these prices up for its total.
        /// </summary>
        int? sizeInDefaultUnit;
        decimal? priceInDefaultCurrency;

        /// <summary>
        /// Size and price in the unit and currency the assignment actually uses; the document rows
        /// build their size and price display strings from these, not from the default figures.
        /// </summary>
        int? sizeInActualUnit;
        decimal? priceInActualCurrency;
        UC3Units? actualUnit;
        string actualCurrency;

        int? timeOverride;
        bool isHourBased;

        TasksAndCostsTimeCalculationBase? timeCalculationBase;

        bool isEstimation;

        /// <summary>
        /// Stores every value as given, without checks; nullable figures may stay null, and
        /// document rows then show them as the localized unknown text.
        /// </summary>
        public TasksAndCostsAssignmentViewModel(HierarchicalListViewItemViewModelBase itemViewModel, Guid userId, string username, TasksAndCostsUserRoles role, int? sizeInDefaultUnit, decimal? priceInDefaultCurrency, int? sizeInActualUnit, decimal? priceInActualCurrency, UC3Units? actualUnit, string actualCurrency, int? timeOverride, bool isHourBased, TasksAndCostsTimeCalculationBase? timeCalculationBase, bool isEstimation)
        {
            this.itemViewModel = itemViewModel;
            this.userId = userId;
            this.username = username;
            this.role = role;

            this.sizeInDefaultUnit = sizeInDefaultUnit;
            this.priceInDefaultCurrency = priceInDefaultCurrency;

            this.sizeInActualUnit    = sizeInActualUnit;
            this.priceInActualCurrency = priceInActualCurrency;
            this.actualUnit          = actualUnit;
            this.actualCurrency      = actualCurrency;

            this.timeOverride       = timeOverride;
            this.isHourBased        = isHourBased;
            this.timeCalculationBase = timeCalculationBase;

            this.isEstimation = isEstimation;
        }

        /// <summary>
        /// An assignment known by its size and price in the default unit and currency only (written from its
        /// caller, TasksAndCostsViewModel's grouping by language); no actual unit, currency or time data.
        /// </summary>
        public TasksAndCostsAssignmentViewModel(HierarchicalListViewItemViewModelBase itemViewModel, Guid userId, string username, TasksAndCostsUserRoles role, int? sizeInDefaultUnit, decimal? priceInDefaultCurrency)
            : this(itemViewModel, userId, username, role, sizeInDefaultUnit, priceInDefaultCurrency, null, null, null, null, null, false, null, false)
        {
        }

        public HierarchicalListViewItemViewModelBase ItemViewModel => itemViewModel;
        public Guid UserId => userId;
        public string Username => username;
        public TasksAndCostsUserRoles Role => role;

        public int? SizeInDefaultUnit { get => sizeInDefaultUnit; set => Set(nameof(SizeInDefaultUnit), ref sizeInDefaultUnit, value); }
        public decimal? PriceInDefaultCurrency { get => priceInDefaultCurrency; set => Set(nameof(PriceInDefaultCurrency), ref priceInDefaultCurrency, value); }

        public int? SizeInActualUnit { get => sizeInActualUnit; set => Set(nameof(SizeInActualUnit), ref sizeInActualUnit, value); }
        public decimal? PriceInActualCurrency { get => priceInActualCurrency; set => Set(nameof(PriceInActualCurrency), ref priceInActualCurrency, value); }
        public UC3Units? ActualUnit { get => actualUnit; set => Set(nameof(ActualUnit), ref actualUnit, value); }
        public string ActualCurrency { get => actualCurrency; set => Set(nameof(ActualCurrency), ref actualCurrency, value); }

        public int? TimeOverride { get => timeOverride; set => Set(nameof(TimeOverride), ref timeOverride, value); }
        public bool IsHourBased { get => isHourBased; set => Set(nameof(IsHourBased), ref isHourBased, value); }

        public TasksAndCostsTimeCalculationBase? TimeCalculationBase { get => timeCalculationBase; set => Set(nameof(TimeCalculationBase), ref timeCalculationBase, value); }

        public bool IsEstimation { get => isEstimation; set => Set(nameof(IsEstimation), ref isEstimation, value); }

        /// <summary>
        /// A non-assignment object becomes null through the cast and so compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as TasksAndCostsAssignmentViewModel);
        }

        public bool Equals(TasksAndCostsAssignmentViewModel other)
        {
            if (other == null)
                return false;

            // Role and all cost figures are ignored, so an assignment whose figures were edited
            // still equals its earlier copy.
            return UserId.Equals(other.UserId) && ItemViewModel.Equals(other.ItemViewModel);
        }

        /// <summary>
        /// Combines the user ID hash with the item hash by multiplying by 397 and XOR-ing;
        /// unchecked lets the product wrap instead of throwing, and a null item adds 0.
        /// </summary>
        public override int GetHashCode() => unchecked((UserId.GetHashCode() * 397) ^ (ItemViewModel?.GetHashCode() ?? 0));
    }
}
