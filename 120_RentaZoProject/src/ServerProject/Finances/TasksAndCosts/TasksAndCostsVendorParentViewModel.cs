/*
 * Represents one vendor in the tasks-and-costs list and rolls its child rows up into totals. The
 * unit and the currency are reported only when every child agrees on them and has a value. The
 * size and price totals are summed only in that case, so mixed units or currencies leave those
 * cells blank instead of adding unlike amounts. The estimate marker carries up when at least one
 * priced child is estimated. Equality and hashing use the username alone.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsVendorParentViewModel : HierarchicalListViewItemViewModelBase
    {
        readonly string username;

        public TasksAndCostsVendorParentViewModel(string name, string username) : base(name, NodeTypeEnum.Parent)
        {
            this.username = username;
        }

        /// <summary>
        /// Null, not empty, when there are no items; each aggregate below checks HasItems, or a
        /// value guarded by it, before using this. The cast throws if an item of another type is
        /// enumerated.
        /// </summary>
        public IEnumerable<TasksAndCostsVendorChildViewModel> Children => HasItems ? Items.Cast<TasksAndCostsVendorChildViewModel>() : null;
        public string Username => username;

        public string Currency
        {
            get
            {
                if (!HasItems)
                    return null;

                var children = Children;
                string currency = children.First().Currency;
                // Example: children priced 100 EUR and 50 EUR give EUR; if one is in USD or has no
                // price, the result is null and the total price is hidden.
                if (!children.All(i => i.Currency == currency && i.Price.HasValue))
                    return null;

                return currency;
            }
        }

        public UC3Units? Unit
        {
            get
            {
                if (!HasItems)
                    return null;

                var children = Children;
                UC3Units? unit = children.First().Unit;
                // Every child must also have a size, so one sizeless child hides the total size
                // even when all units match; children whose units are all null give null too.
                if (!children.All(i => i.Unit == unit && i.Size.HasValue))
                    return null;

                return unit;
            }
        }
        /// <summary>
        /// Example: sizes of 100 and 250 words sum to 350; the Unit check has already ensured that
        /// no size is null.
        /// </summary>
        public int? Size => Unit == null ? null : (int?)Children.Sum(i => i.Size);
        /// <summary>
        /// A null or empty common currency hides the total, so children that all lack a currency
        /// get no price sum.
        /// </summary>
        public decimal? Price => string.IsNullOrEmpty(Currency) ? null : (decimal?)Children.Sum(i => i.Price);
        /// <summary>
        /// Default-currency prices are summed only when every child has one; a child with an
        /// unknown price gives null, which hides the total.
        /// </summary>
        public decimal? PriceInDefaultCurrency => !HasItems || Children.Any(i => i.PriceInDefaultCurrency == null) ? null : (decimal?)Children.Sum(i => i.PriceInDefaultCurrency);

        /// <summary>
        /// isParent is true, but the null checks here already return empty text, so the parent
        /// placeholder is never produced by these calls.
        /// </summary>
        public string DisplaySize => Size == null ? string.Empty : TasksAndCostsHelper.SizeToText(Size, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, true, Unit);
        public string DisplayPrice => Price == null ? string.Empty : TasksAndCostsHelper.PriceToText(Price, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, true, Currency);
        public string DisplayPriceInDefaultCurrency => PriceInDefaultCurrency == null ? string.Empty : TasksAndCostsHelper.PriceToText(PriceInDefaultCurrency, TimeCalculationBase, IsEstimation, TasksAndCostsGroupBy.Vendor, true);
        public TasksAndCostsTimeCalculationBase? TimeCalculationBase
        {
            get
            {
                // Unlike the child's own flag, this counts only priced children: an estimated
                // child with no price does not mark the vendor's totals.
                if (!HasItems 
                    || !Children.Any(i => i.TimeCalculationBase == TasksAndCostsTimeCalculationBase.Estimation && i.Price != null))
                    return null;
                return TasksAndCostsTimeCalculationBase.Estimation;
            }
        }

        public bool IsEstimation
        {
            get
            {
                if (!HasItems)
                    return false;
                return Children.Any(i => i.IsEstimation && i.Price != null);
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TasksAndCostsVendorParentViewModel); ;
        }

        public bool Equals(TasksAndCostsVendorParentViewModel other)
        {
            if (other == null)
                return false;

            return Username == other.Username;
        }

        public override int GetHashCode() => username?.GetHashCode() ?? 0;
    }
}
