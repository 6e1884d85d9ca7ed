using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    /// <summary>
    /// Represents a view model item with document group information, and children.
    /// </summary>
    internal class TasksAndCostsDocumentParentViewModel : HierarchicalListViewItemViewModelBase
    {
        #region Fields

        /// <summary>
        /// Document group ID.
        /// </summary>
        private readonly Guid documentGroupId;

        /// <summary>
        /// Document name.
        /// </summary>
        private readonly string documentName;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TasksAndCostsDocumentParentViewModel"/> class.
        /// </summary>
        /// <param name="name">Name of the parent in the list view.</param>
        /// <param name="documentGroupId">The document group ID, used for roles.</param>
        /// <param name="documentName">The document name associated with this.</param>
        public TasksAndCostsDocumentParentViewModel(string name, Guid documentGroupId, string documentName)
            : base(name, NodeTypeEnum.Document, null, getExtension(documentName))
        {
            // The group ID is the only value used for equality, so it is fixed at construction.
            this.documentGroupId = documentGroupId;
            this.documentName = documentName;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the children of this view model.
        /// </summary>
        public IEnumerable<TasksAndCostsDocumentChildViewModel> Children
        {
            get
            {
                // Children is null, not empty, when there are no items. Callers must check
                // HasItems, or use a guard that implies it, before enumerating.
                if (!this.HasItems)
                {
                    return null;
                }

                // The cast is lazy, so a wrong item type fails only when the sequence is
                // enumerated.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>();
            }
        }

        /// <summary>
        /// Gets the document group ID of this view model instance.
        /// </summary>
        public Guid DocumentGroupId => this.documentGroupId;

        /// <summary>
        /// Gets the document name of this view model instance.
        /// </summary>
        public string DocumentName => this.documentName;

        /// <summary>
        /// Gets the translator size of this viewmodel in its default unit.
        /// Sums the field by the children.
        /// </summary>
        public int? TranslatorSizeInDefaultUnit
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                // Enumerable.Sum over nullable ints skips nulls and returns 0, not null, when
                // every value is null. A document whose children have no translator therefore
                // shows 0 here, not "unknown". For example, sizes of null, 30 and null give 30.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Translator?.SizeInDefaultUnit);
            }
        }

        /// <summary>
        /// Gets the translator price of this viewmodel in its default currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? TranslatorPriceInDefaultCurrency
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                // As with the size, nulls are skipped and a set of all-null prices sums to 0. The
                // Cast throws if any item is not a TasksAndCostsDocumentChildViewModel.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Translator?.PriceInDefaultCurrency);
            }
        }

        /// <summary>
        /// Gets the translator size of this viewmodel in its acutal units.
        /// Sums the field by the children.
        /// </summary>
        public int? TranslatorSizeInActualUnit
        {
            get
            {
                // A shared unit exists only when at least one child has items and a known size, so
                // Children is not null past this point. Sum skips null values. For example,
                // children of 100, null and 50 give 150.
                if (!this.TranslatorActualUnit.HasValue)
                {
                    return null;
                }

                return this.Children.Sum(i => i.TranslatorSizeInActualUnit);
            }
        }

        /// <summary>
        /// Gets the translator price of this viewmodel in its actual currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? TranslatorPriceInActualCurrency
        {
            get
            {
                // The currency is null when no child has a price or when the children's currencies
                // differ. In both cases no total is given, rather than one in a mixed or unknown
                // currency.
                if (string.IsNullOrEmpty(this.TranslatorActualCurrency))
                {
                    return null;
                }

                return this.Children.Sum(i => i.TranslatorPriceInActualCurrency);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has at least one assignment.
        /// </summary>
        public bool HasTranslatorAssignments
        {
            get
            {
                if (!this.HasItems)
                {
                    return false;
                }

                // Only a non-null Translator counts as an assignment. A child with a translator
                // but no size or price still counts.
                return this.Children.Any(i => i.Translator != null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the size of the grandchildren is unknown.
        /// </summary>
        public bool IsTranslatorSizeNA
        {
            get
            {
                if (!this.HasTranslatorAssignments)
                {
                    return false;
                }

                // At least one child has a translator at this point, so the filtered set is never
                // empty. All() cannot return true on an empty set here.
                var assignments = this.Children.Where(c => c.Translator != null);
                // The size counts as unknown only when every assigned child lacks it. One known
                // size among several assignments clears the flag.
                return assignments.All(a => a.TranslatorSizeInActualUnit == null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the price of the grandchildren is unknown.
        /// </summary>
        public bool IsTranslatorPriceNA
        {
            get
            {
                if (!this.HasTranslatorAssignments)
                {
                    return false;
                }

                var assignments = this.Children.Where(c => c.Translator != null);
                // The price counts as unknown only when every assigned child lacks it, in the same
                // way as the size.
                return assignments.All(a => a.TranslatorPriceInActualCurrency == null);
            }
        }

        /// <summary>
        /// Gets the actual unit for this view model instance.
        /// For a node, all the direct children have the same actual unit,
        /// so get it from one of them.
        /// </summary>
        public UC3Units? TranslatorActualUnit
        {
            get
            {
                // With no translator on any child there is no unit. The display then shows "-"
                // instead of "unknown".
                if (!this.HasTranslatorAssignments)
                {
                    return null;
                }

                // Only children whose actual size is known take part in choosing the unit. A child
                // with an assignment but no size therefore neither supplies a unit nor blocks one.
                var assignments = this.Children.Where(c => c.TranslatorSizeInActualUnit.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                var unit = assignments.First().TranslatorActualUnit;
                // If the sized children use different units, there is no shared unit and the
                // result is null. This null then makes TranslatorSizeInActualUnit null, so sizes
                // in different units are never added together.
                if (!assignments.All(a => a.TranslatorActualUnit == unit))
                {
                    return null;
                }

                return unit;
            }
        }

        /// <summary>
        /// Gets the actual currency for this view model instance.
        /// For a node, all the direct children have the same actual currency,
        /// so get it from one of them.
        /// </summary>
        public string TranslatorActualCurrency
        {
            get
            {
                // With no translator on any child there is no currency to take.
                if (!this.HasTranslatorAssignments)
                {
                    return null;
                }

                var assignments = this.Children.Where(c => c.TranslatorPriceInActualCurrency.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                // Currency codes are compared with the string == operator, which is ordinal and
                // case-sensitive, so values that differ only in case count as different
                // currencies.
                var currency = assignments.First().TranslatorActualCurrency;
                // If the priced children use different currencies, the result is null. This null
                // then makes TranslatorPriceInActualCurrency null, so amounts in different
                // currencies are never added together.
                if (!assignments.All(a => a.TranslatorActualCurrency == currency))
                {
                    return null;
                }

                return currency;
            }
        }

        /// <summary>
        /// Gets the translator time calculation base.
        /// </summary>
        public TasksAndCostsTimeCalculationBase? TranslatorTimeCalculationBase
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                var children = this.Items.Cast<TasksAndCostsDocumentChildViewModel>();

                // A single estimated child marks the whole document as estimated. Any other mix of
                // bases gives null, not the children's common base.
                if (children.Any(i => i.TranslatorTimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation))
                {
                    return TasksAndCostsTimeCalculationBase.Estimation;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the reviewer1 size of this viewmodel in its default unit.
        /// Sums the field by the children.
        /// </summary>
        public int? Reviewer1SizeInDefaultUnit
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                // Nulls are skipped, so children without reviewer1 add nothing, and all-null gives
                // 0.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Reviewer1?.SizeInDefaultUnit);
            }
        }

        /// <summary>
        /// Gets the reviewer1 price of this viewmodel in its default currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? Reviewer1PriceInDefaultCurrency
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Reviewer1?.PriceInDefaultCurrency);
            }
        }

        /// <summary>
        /// Gets the reviewer1 size of this viewmodel in its actual units.
        /// Sums the field by the children.
        /// </summary>
        public int? Reviewer1SizeInActualUnit 
        {
            get
            {
                // Same rule as the translator size: the sum is given only when the sized children
                // share one unit. That guard also ensures Children is not null.
                if (!this.Reviewer1ActualUnit.HasValue)
                {
                    return null;
                }

                return this.Children.Sum(i => i.Reviewer1SizeInActualUnit);
            }
        }

        /// <summary>
        /// Gets the reviewer1 price of this viewmodel in its actual currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? Reviewer1PriceInActualCurrency 
        {
            get
            {
                // Same rule as the translator price: the sum is given only when one currency is
                // shared.
                if (string.IsNullOrEmpty(this.Reviewer1ActualCurrency))
                {
                    return null;
                }

                return this.Children.Sum(i => i.Reviewer1PriceInActualCurrency);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has at least one assignment.
        /// </summary>
        public bool HasReviewer1Assignments
        {
            get
            {
                if (!this.HasItems)
                {
                    return false;
                }

                return this.Children.Any(i => i.Reviewer1 != null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the size of the grandchildren is unknown.
        /// </summary>
        public bool IsReviewer1SizeNA
        {
            get
            {
                if (!this.HasReviewer1Assignments)
                {
                    return false;
                }

                var assignments = this.Children.Where(c => c.Reviewer1 != null);
                // The set is non-empty because HasReviewer1Assignments is true. The flag is set
                // only when no assigned child has a size.
                return assignments.All(a => a.Reviewer1SizeInActualUnit == null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the price of the grandchildren is unknown.
        /// </summary>
        public bool IsReviewer1PriceNA
        {
            get
            {
                if (!this.HasReviewer1Assignments)
                {
                    return false;
                }

                var assignments = this.Children.Where(c => c.Reviewer1 != null);
                // The flag is set only when no child assigned to reviewer1 has a price.
                return assignments.All(a => a.Reviewer1PriceInActualCurrency == null);
            }
        }

        /// <summary>
        /// Gets the actual unit for this view model instance.
        /// For a node, all the direct children have the same actual unit,
        /// so get it from one of them.
        /// </summary>
        public UC3Units? Reviewer1ActualUnit
        {
            get
            {
                if (!this.HasReviewer1Assignments)
                {
                    return null;
                }

                // Only children with a known reviewer1 size choose the unit. Mixed units give
                // null.
                var assignments = this.Children.Where(c => c.Reviewer1SizeInActualUnit.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                var unit = assignments.First().Reviewer1ActualUnit;
                if (!assignments.All(a => a.Reviewer1ActualUnit == unit))
                {
                    return null;
                }

                return unit;
            }
        }

        /// <summary>
        /// Gets the actual currency for this view model instance.
        /// For a node, all the direct children have the same actual currency,
        /// so get it from one of them.
        /// </summary>
        public string Reviewer1ActualCurrency
        {
            get
            {
                if (!this.HasReviewer1Assignments)
                {
                    return null;
                }

                // Only children with a known reviewer1 price choose the currency. Mixed currencies
                // give null.
                var assignments = this.Children.Where(c => c.Reviewer1PriceInActualCurrency.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                var currency = assignments.First().Reviewer1ActualCurrency;
                if (!assignments.All(a => a.Reviewer1ActualCurrency == currency))
                {
                    return null;
                }

                return currency;
            }
        }

        /// <summary>
        /// Gets the reviewer1 time calculation base.
        /// </summary>
        public TasksAndCostsTimeCalculationBase? Reviewer1TimeCalculationBase
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                var children = this.Items.Cast<TasksAndCostsDocumentChildViewModel>();

                // One estimated child is enough to mark reviewer1's column as estimated.
                if (children.Any(i => i.Reviewer1TimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation))
                {
                    return TasksAndCostsTimeCalculationBase.Estimation;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the reviewer2 size of this viewmodel in its default unit.
        /// Sums the field by the children.
        /// </summary>
        public int? Reviewer2SizeInDefaultUnit
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                // Nulls are skipped, so children without reviewer2 add nothing, and all-null gives
                // 0.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Reviewer2?.SizeInDefaultUnit);
            }
        }

        /// <summary>
        /// Gets the reviewer2 price of this viewmodel in its default currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? Reviewer2PriceInDefaultCurrency
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.Reviewer2?.PriceInDefaultCurrency);
            }
        }

        /// <summary>
        /// Gets the reviewer2 size of this viewmodel in its actual units.
        /// Sums the field by the children.
        /// </summary>
        public int? Reviewer2SizeInActualUnit 
        {
            get
            {
                // Same rule as the translator size: the sum is given only when a unit is shared.
                // That guard also ensures Children is not null.
                if (!this.Reviewer2ActualUnit.HasValue)
                {
                    return null;
                }

                return this.Children.Sum(i => i.Reviewer2SizeInActualUnit);
            }
        }

        /// <summary>
        /// Gets the reviewer2 price of this viewmodel in its actual currency.
        /// Sums the field by the children.
        /// </summary>
        public decimal? Reviewer2PriceInActualCurrency 
        {
            get
            {
                // Same rule as the translator price: the sum is given only when one currency is
                // shared.
                if (string.IsNullOrEmpty(this.Reviewer2ActualCurrency))
                {
                    return null;
                }

                return this.Children.Sum(i => i.Reviewer2PriceInActualCurrency);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has at least one assignment.
        /// </summary>
        public bool HasReviewer2Assignments
        {
            get
            {
                if (!this.HasItems)
                {
                    return false;
                }

                return this.Children.Any(i => i.Reviewer2 != null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the size of the grandchildren is unknown.
        /// </summary>
        public bool IsReviewer2SizeNA
        {
            get
            {
                if (!this.HasReviewer2Assignments)
                {
                    return false;
                }

                var assignments = this.Children.Where(c => c.Reviewer2 != null);
                // The set is non-empty because HasReviewer2Assignments is true. The flag is set
                // only when no assigned child has a size.
                return assignments.All(a => a.Reviewer2SizeInActualUnit == null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the price of the grandchildren is unknown.
        /// </summary>
        public bool IsReviewer2PriceNA
        {
            get
            {
                if (!this.HasReviewer2Assignments)
                {
                    return false;
                }

                var assignments = this.Children.Where(c => c.Reviewer2 != null);
                // The flag is set only when no child assigned to reviewer2 has a price.
                return assignments.All(a => a.Reviewer2PriceInActualCurrency == null);
            }
        }

        /// <summary>
        /// Gets the actual unit for this view model instance.
        /// For a node, all the direct children have the same actual unit,
        /// so get it from one of them.
        /// </summary>
        public UC3Units? Reviewer2ActualUnit
        {
            get
            {
                if (!this.HasReviewer2Assignments)
                {
                    return null;
                }

                // Only children with a known reviewer2 size choose the unit. Mixed units give
                // null.
                var assignments = this.Children.Where(c => c.Reviewer2SizeInActualUnit.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                var unit = assignments.First().Reviewer2ActualUnit;
                if (!assignments.All(a => a.Reviewer2ActualUnit == unit))
                {
                    return null;
                }

                return unit;
            }
        }

        /// <summary>
        /// Gets the actual currency for this view model instance.
        /// For a node, all the direct children have the same actual currency,
        /// so get it from one of them.
        /// </summary>
        public string Reviewer2ActualCurrency
        {
            get
            {
                if (!this.HasReviewer2Assignments)
                {
                    return null;
                }

                // Only children with a known reviewer2 price choose the currency. Mixed currencies
                // give null.
                var assignments = this.Children.Where(c => c.Reviewer2PriceInActualCurrency.HasValue);

                if (assignments.Count() == 0)
                {
                    return null;
                }

                var currency = assignments.First().Reviewer2ActualCurrency;
                if (!assignments.All(a => a.Reviewer2ActualCurrency == currency))
                {
                    return null;
                }

                return currency;
            }
        }

        /// <summary>
        /// Gets the reviewer2 time calculation base.
        /// </summary>
        public TasksAndCostsTimeCalculationBase? Reviewer2TimeCalculationBase
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                var children = this.Items.Cast<TasksAndCostsDocumentChildViewModel>();

                // One estimated child is enough to mark reviewer2's column as estimated.
                if (children.Any(i => i.Reviewer2TimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation))
                {
                    return TasksAndCostsTimeCalculationBase.Estimation;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the total price of this view model instance.
        /// </summary>
        public decimal TotalPrice
        {
            get
            {
                if (!this.HasItems)
                {
                    // An empty document gives zero rather than null, so the cost column always has
                    // a number to format.
                    return decimal.Zero;
                }

                // Unlike the role sums, this adds non-nullable totals, so every child contributes
                // its TotalPrice as it stands.
                return this.Items.Cast<TasksAndCostsDocumentChildViewModel>().Sum(i => i.TotalPrice);
            }
        }

        /// <summary>
        /// Gets the total time calculation base.
        /// </summary>
        public TasksAndCostsTimeCalculationBase? TotalTimeCalculationBase
        {
            get
            {
                if (!this.HasItems)
                {
                    return null;
                }

                var children = this.Items.Cast<TasksAndCostsDocumentChildViewModel>();

                // The cost column is marked as estimated when any child's total is estimated.
                if (children.Any(i => i.TotalTimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation))
                {
                    return TasksAndCostsTimeCalculationBase.Estimation;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the display value for this instance's Translator Size column in its actual unit and currency..
        /// </summary>
        public string DisplayTranslatorSize => TasksAndCostsHelper.SizeToText(
            this.TranslatorSizeInActualUnit,
            this.TranslatorTimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.TranslatorActualUnit,
            this.HasTranslatorAssignments
                ? this.IsTranslatorSizeNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Translator Price column in its actual unit and currency.
        /// </summary>
        public string DisplayTranslatorPrice => TasksAndCostsHelper.PriceToText(
            this.TranslatorPriceInActualCurrency,
            this.TranslatorTimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.TranslatorActualCurrency,
            this.HasTranslatorAssignments
                ? this.IsTranslatorPriceNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Reviewer1 Size column in its actual unit and currency..
        /// </summary>
        public string DisplayReviewer1Size => TasksAndCostsHelper.SizeToText(
            this.Reviewer1SizeInActualUnit,
            this.Reviewer1TimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.Reviewer1ActualUnit,
            this.HasReviewer1Assignments
                ? this.IsReviewer1SizeNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Reviewer1 Price column in its actual unit and currency.
        /// </summary>
        public string DisplayReviewer1Price => TasksAndCostsHelper.PriceToText(
            this.Reviewer1PriceInActualCurrency,
            this.Reviewer1TimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.Reviewer1ActualCurrency,
            this.HasReviewer1Assignments
                ? this.IsReviewer1PriceNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Reviewer2 Size column in its actual unit and currency..
        /// </summary>
        public string DisplayReviewer2Size => TasksAndCostsHelper.SizeToText(
            this.Reviewer2SizeInActualUnit,
            this.Reviewer2TimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.Reviewer2ActualUnit,
            this.HasReviewer2Assignments
                ? this.IsReviewer2SizeNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Reviewer2 Price column in its actual unit and currency.
        /// </summary>
        public string DisplayReviewer2Price => TasksAndCostsHelper.PriceToText(
            this.Reviewer2PriceInActualCurrency,
            this.Reviewer2TimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            this.Reviewer2ActualCurrency,
            this.HasReviewer2Assignments
                ? this.IsReviewer2PriceNA
                    ? RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown")
                    : string.Empty
                : "-");

        /// <summary>
        /// Gets the display value for this instance's Cost column in its actual currency.
        /// </summary>
        public string DisplayTotalPrice => TasksAndCostsHelper.PriceToText(
            this.TotalPrice,
            this.TotalTimeCalculationBase,
            false,
            TasksAndCostsGroupBy.Document,
            true,
            null,
            "-");

        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether the specified <see cref="TasksAndCostsDocumentParentViewModel"/>
        /// is equal to the current <see cref="TasksAndCostsDocumentParentViewModel"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="TasksAndCostsDocumentParentViewModel"/>.</param>
        /// <returns>
        ///     <see langword="true"/> if the specified <see cref="object"/> is equal to the current 
        ///     <see cref="TasksAndCostsDocumentParentViewModel"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj) => this.Equals(obj as TasksAndCostsDocumentParentViewModel);

        /// <summary>
        /// Determines whether the specified <see cref="TasksAndCostsDocumentParentViewModel"/>
        /// is equal to the current <see cref="TasksAndCostsDocumentParentViewModel"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="TasksAndCostsDocumentParentViewModel"/> to compare with the current 
        /// <see cref="TasksAndCostsDocumentParentViewModel"/>.
        /// </param>
        /// <returns>
        ///     <see langword="true"/> if the specified <see cref="TasksAndCostsDocumentParentViewModel"/> 
        ///     is equal to the current <see cref="TasksAndCostsDocumentParentViewModel"/>; otherwise,
        ///     <see langword="false"/>.
        /// </returns>
        public bool Equals(TasksAndCostsDocumentParentViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            // Two rows count as equal only when their document group IDs match. The name, the
            // document name and the children are not compared, so two rows for one group with
            // different children are still equal.
            return this.DocumentGroupId == other.DocumentGroupId;
        }

        /// <summary>
        /// Returns a hash code for this view model instance.
        /// </summary>
        /// <returns>A hash code for this viewmodel instance.</returns>
        public override int GetHashCode() => this.documentGroupId.GetHashCode();
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the file extension for the specified file name in the constructor.
        /// Gives empty string back if the argument passed to <see cref="Path.GetExtension(string)"/> was invalid.
        /// </summary>
        /// <param name="documentName">The document name used to call the constructor.</param>
        /// <returns>The file extension or empty string, if it was invalid.</returns>
        private static string getExtension(string documentName)
        {
            try
            {
                // Path.GetExtension returns the dot and extension, such as ".docx", or an empty
                // string when there is none. A null name gives null.
                return Path.GetExtension(documentName);
            }
            catch (ArgumentException)
            {
                // On .NET Framework, a name with invalid path characters throws ArgumentException.
                // Falling back to an empty extension keeps the constructor from failing on such a
                // name.
                return string.Empty;
            }
        }
        #endregion
    }
}
