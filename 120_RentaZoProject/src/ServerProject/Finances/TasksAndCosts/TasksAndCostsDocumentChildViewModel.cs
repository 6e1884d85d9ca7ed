/*
 * Represents one document row under a document parent in the hierarchical tasks-and-costs list,
 * holding up to three assignments: translator, first reviewer and second reviewer. The flattened
 * properties read through the matching assignment with null propagation, so a missing assignment
 * yields null rather than an exception. The Display strings turn those values into text through
 * TasksAndCostsHelper with the Document grouping. The total price adds the three default-currency
 * prices and is marked as an estimate when any of the three is estimated. Equality depends on the
 * document ID and the parent row, so the same document under two parents counts as two rows.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsDocumentChildViewModel : HierarchicalListViewItemViewModelBase
    {
        readonly Guid documentId;
        readonly string language;

        /// <summary>
        /// Each of these may be null when nobody holds that role; every dependent property below
        /// treats null as an absent assignment.
        /// </summary>
        TasksAndCostsAssignmentViewModel translator;
        TasksAndCostsAssignmentViewModel reviewer1;
        TasksAndCostsAssignmentViewModel reviewer2;

        public TasksAndCostsDocumentChildViewModel(string name, Guid documentId, string language) : base(name, NodeTypeEnum.Child)
        {
            this.documentId = documentId;
            this.language = language;
        }

        /// <summary>
        /// Casts the base class's parent field, so the row must sit under a document parent; a
        /// parent of another type throws InvalidCastException here.
        /// </summary>
        public TasksAndCostsDocumentParentViewModel Parent => (TasksAndCostsDocumentParentViewModel)parent;
        public Guid DocumentId => documentId;
        public string Language => language;

        #region Displayed data
        public int? TranslatorSizeInDefaultUnit => Translator?.SizeInDefaultUnit;
        public decimal? TranslatorPriceInDefaultCurrency => Translator?.PriceInDefaultCurrency;

        public int? TranslatorSizeInActualUnit => Translator?.SizeInActualUnit;
        public decimal? TranslatorPriceInActualCurrency => Translator?.PriceInActualCurrency;
        public UC3Units? TranslatorActualUnit => Translator?.ActualUnit;
        public string TranslatorActualCurrency => Translator?.ActualCurrency;
        public TasksAndCostsTimeCalculationBase? TranslatorTimeCalculationBase => Translator?.TimeCalculationBase;

        public int? Reviewer1SizeInDefaultUnit => Reviewer1?.SizeInDefaultUnit;
        public decimal? Reviewer1PriceInDefaultCurrency => Reviewer1?.PriceInDefaultCurrency;

        public int? Reviewer1SizeInActualUnit => Reviewer1?.SizeInActualUnit;
        public decimal? Reviewer1PriceInActualCurrency => Reviewer1?.PriceInActualCurrency;
        public UC3Units? Reviewer1ActualUnit => Reviewer1?.ActualUnit;
        public string Reviewer1ActualCurrency => Reviewer1?.ActualCurrency;
        public TasksAndCostsTimeCalculationBase? Reviewer1TimeCalculationBase => Reviewer1?.TimeCalculationBase;

        public int? Reviewer2SizeInDefaultUnit => Reviewer2?.SizeInDefaultUnit;
        public decimal? Reviewer2PriceInDefaultCurrency => Reviewer2?.PriceInDefaultCurrency;

        public int? Reviewer2SizeInActualUnit => Reviewer2?.SizeInActualUnit;
        public decimal? Reviewer2PriceInActualCurrency => Reviewer2?.PriceInActualCurrency;
        public UC3Units? Reviewer2ActualUnit => Reviewer2?.ActualUnit;
        public string Reviewer2ActualCurrency => Reviewer2?.ActualCurrency;
        public TasksAndCostsTimeCalculationBase? Reviewer2TimeCalculationBase => Reviewer2?.TimeCalculationBase;

        /// <summary>
        /// Replacing the assignment object is the only change this setter announces; edits made
        /// inside an assignment raise PropertyChanged on the assignment itself, not on this row.
        /// </summary>
        public TasksAndCostsAssignmentViewModel Translator
        {
            get => translator;
            set
            {
                translator = value;
                RaisePropertyChanged(nameof(Translator));
            }
        }

        public TasksAndCostsAssignmentViewModel Reviewer1
        {
            get => reviewer1;
            set
            {
                reviewer1 = value;
                RaisePropertyChanged(nameof(Reviewer1));
            }
        }

        public TasksAndCostsAssignmentViewModel Reviewer2
        {
            get => reviewer2;
            set
            {
                reviewer2 = value;
                RaisePropertyChanged(nameof(Reviewer2));
            }
        }

        /// <summary>
        /// Missing assignments and unknown prices count as 0. Example: translator 120.50, first
        /// reviewer with a null price and no second reviewer gives 120.50. Default-currency prices
        /// are used, so assignments in different actual currencies can still be added.
        /// </summary>
        public decimal TotalPrice => (Translator?.PriceInDefaultCurrency ?? 0) + (Reviewer1?.PriceInDefaultCurrency ?? 0) + (Reviewer2?.PriceInDefaultCurrency ?? 0);
        /// <summary>
        /// Returns Estimation if at least one assignment's base is Estimation; TimeOverride and
        /// other values do not carry up, so the total never shows the '*' marker.
        /// </summary>
        public TasksAndCostsTimeCalculationBase? TotalTimeCalculationBase
        {
            get
            {
                if (TranslatorTimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation ||
                    Reviewer1TimeCalculationBase  == TasksAndCostsTimeCalculationBase.Estimation ||
                    Reviewer2TimeCalculationBase  == TasksAndCostsTimeCalculationBase.Estimation)
                    return TasksAndCostsTimeCalculationBase.Estimation;
                else
                    return null;
            }
        }

        #region ToStringMethods
        /// <summary>
        /// A row with no translator shows an empty cell, while a translator whose size is null
        /// shows the localized unknown text because isParent is false; the actual unit, not the
        /// default one, is shown.
        /// </summary>
        public string DisplayTranslatorSize => Translator == null ? string.Empty : TasksAndCostsHelper.SizeToText(TranslatorSizeInActualUnit, TranslatorTimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, TranslatorActualUnit);
        public string DisplayTranslatorPrice => Translator == null ? string.Empty : TasksAndCostsHelper.PriceToText(TranslatorPriceInActualCurrency, TranslatorTimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, TranslatorActualCurrency);

        public string DisplayReviewer1Size => Reviewer1 == null ? string.Empty : TasksAndCostsHelper.SizeToText(Reviewer1SizeInActualUnit, Reviewer1TimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, Reviewer1ActualUnit);
        public string DisplayReviewer1Price => Reviewer1 == null ? string.Empty : TasksAndCostsHelper.PriceToText(Reviewer1PriceInActualCurrency, Reviewer1TimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, Reviewer1ActualCurrency);

        public string DisplayReviewer2Size => Reviewer2 == null ? string.Empty : TasksAndCostsHelper.SizeToText(Reviewer2SizeInActualUnit, Reviewer2TimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, Reviewer2ActualUnit);
        public string DisplayReviewer2Price => Reviewer2 == null ? string.Empty : TasksAndCostsHelper.PriceToText(Reviewer2PriceInActualCurrency, Reviewer2TimeCalculationBase, false, TasksAndCostsGroupBy.Document, false, Reviewer2ActualCurrency);

        /// <summary>
        /// TotalPrice is never null, so this always prints a number, for example 0.00 with no
        /// assignments, and it has no currency suffix because the sum is in the default currency.
        /// </summary>
        public string DisplayTotalPrice => TasksAndCostsHelper.PriceToText(TotalPrice, TotalTimeCalculationBase, false, TasksAndCostsGroupBy.Document, false);
        #endregion
        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as TasksAndCostsDocumentChildViewModel); ;
        }

        public bool Equals(TasksAndCostsDocumentChildViewModel other)
        {
            if (other == null)
                return false;

            // This row must already have a parent, since Parent.Equals is called on it; the other
            // row's parent is passed as the argument.
            return DocumentId.Equals(other.DocumentId) && Parent.Equals(other.Parent);
        }

        /// <summary>
        /// The hash uses the document ID only, since the parent is attached after construction.
        /// </summary>
        public override int GetHashCode() => documentId.GetHashCode();
    }
}
