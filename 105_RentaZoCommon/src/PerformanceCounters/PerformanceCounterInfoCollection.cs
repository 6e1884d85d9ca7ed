using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.PerformanceCounters
{
    /// <summary>
    /// Convenience wrapper class for a collection of <see cref="PerformanceCounterInfo"/> items.
    /// </summary>
    public class PerformanceCounterInfoCollection : List<PerformanceCounterInfo>
    {
        /// <summary>
        /// Checks for a <see cref="PerformanceCounterInfo"/> guid/counter pair whose related object id is set to empty.
        /// </summary>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>True if such pair is found.</returns>
        public bool Contains(PerformanceCounterType counterType)
        {
            // This matches only counters whose guid is empty and whose secondary identifier is the
            // empty string. Counters registered for a specific object are not found here.
            return Contains(Guid.Empty, string.Empty, counterType);
        }

        /// <summary>
        /// Checks for a <see cref="PerformanceCounterInfo"/> guid/counter pair with the given related object id.
        /// </summary>
        /// <param name="relatedObjectGuid">Related object id of the <see cref="PerformanceCounterInfo"/>.</param>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>True if such pair is found.</returns>
        public bool Contains(Guid relatedObjectGuid, PerformanceCounterType counterType)
        {
            return Contains(relatedObjectGuid, string.Empty, counterType);
        }

        /// <summary>
        /// Checks for a <see cref="PerformanceCounterInfo"/> guid/item id/counter pair with the given related object/item ids.
        /// </summary>
        /// <param name="relatedObjectGuid">Related object id of the <see cref="PerformanceCounterInfo"/>.</param>
        /// <param name="secondaryIdentifier">Secondary identifier that specialises a counter further (e.g. the count of a provider's read-only fail to talk failures).</param>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>True if such pair is found.</returns>
        public bool Contains(Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType)
        {
            // This is a linear scan that compares the same three fields as the counter's typed
            // Equals. An element with a null secondary identifier makes the scan throw.
            return Exists(c => c.RelatedObjectGuid.Equals(relatedObjectGuid)
                && c.SecondaryIdentifier.Equals(secondaryIdentifier)
                && c.CounterType.Equals(counterType));
        }

        /// <summary>
        /// Gets the <see cref="PerformanceCounterInfo"/> with the given counter type whose related object id is set to empty.
        /// </summary>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>The found <see cref="PerformanceCounterInfo"/>. Null, if it was not found.</returns>
        public PerformanceCounterInfo this[PerformanceCounterType counterType]
        {
            get { return this[Guid.Empty, string.Empty, counterType]; }
        }

        /// <summary>
        /// Gets the <see cref="PerformanceCounterInfo"/> with the given related object id and counter type.
        /// </summary>
        /// <param name="relatedObjectGuid">Related object id of the <see cref="PerformanceCounterInfo"/>.</param>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>The found <see cref="PerformanceCounterInfo"/>. Null, if it was not found.</returns>
        public PerformanceCounterInfo this[Guid relatedObjectGuid, PerformanceCounterType counterType]
        {
            get { return this[relatedObjectGuid, string.Empty, counterType]; }
        }

        /// <summary>
        /// Gets the <see cref="PerformanceCounterInfo"/> with the given related object/secondary identifier and counter type.
        /// </summary>
        /// <param name="relatedObjectGuid">Related object id of the <see cref="PerformanceCounterInfo"/>.</param>
        /// <param name="secondaryIdentifier">Secondary identifier that specialises a counter further (e.g. the count of a provider's read-only fail to talk failures).</param>
        /// <param name="counterType">id of the counter to look for.</param>
        /// <returns>The found <see cref="PerformanceCounterInfo"/>. Null, if it was not found.</returns>
        public PerformanceCounterInfo this[Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType]
        {
            // SingleOrDefault returns null when nothing matches. It throws if two elements share
            // the key, so every insert has to go through the AddCounter and AddOrUpdate methods,
            // which keep keys unique. Plain Add inherited from List does not do this.
            get { return this.SingleOrDefault(c => c.RelatedObjectGuid.Equals(relatedObjectGuid)
                                                && c.SecondaryIdentifier.Equals(secondaryIdentifier)
                                                && c.CounterType.Equals(counterType)); }
        }

        /// <summary>
        /// Adds the new counter. If there is already a counter with the same id in the collection, no action will be taken.
        /// </summary>
        /// <param name="counter">Counter to be added or left out.</param>
        public void AddCounterIfNeeded(PerformanceCounterInfo counter)
        {
            // The lambda binds to the typed Equals overload, so this matches on identity rather
            // than on reference. It throws if duplicates already exist.
            PerformanceCounterInfo existingCounter = this.SingleOrDefault(c => c.Equals(counter));

            if (existingCounter == null)
            {
                // The instance passed in is stored itself, not a copy. Later changes the caller
                // makes to it show up in the collection.
                Add(counter);
            }
        }

        /// <summary>
        /// Adds the new counter. If there is already a counter with the same id in the collection, its actual value is updated to the new value.
        /// </summary>
        /// <param name="counter">Counter to be added, or updated.</param>
        public void AddOrUpdateCounter(PerformanceCounterInfo counter)
        {
            PerformanceCounterInfo existingCounter = this.SingleOrDefault(c => c.Equals(counter));

            if (existingCounter != null)
            {
                // Only the value is copied. The stored instance stays in the list, and the
                // argument is not kept.
                existingCounter.SetValue(counter.ActualValue);
            }
            else
            {
                // The argument becomes the stored counter, so later increments or updates change
                // the caller's object as well.
                Add(counter);
            }
        }

        /// <summary>
        /// Adds the new counter. If there is already a counter with the same id in the collection, its counter value is increased by the new one.
        /// </summary>
        /// <param name="counter">Counter to be added, or incremented.</param>
        public void AddOrIncrementCounter(PerformanceCounterInfo counter)
        {
            PerformanceCounterInfo existingCounter = this.SingleOrDefault(c => c.Equals(counter));

            if (existingCounter == null)
            {
                Add(counter);
            }
            else
            {
                // The values are summed. For example, a stored 3 plus an incoming 2 leaves 5 in
                // the stored counter, and the incoming instance is not kept.
                existingCounter.IncreaseValue(counter.ActualValue);
            }
        }

        /// <summary>
        /// Adds the new counter. It expects that the counter type name ends with 'Max', and the actual value of the counter is the value to be analyzed.
        /// If there is already a counter with the same id in the collection, and its value is smaller than the actual one, the stored counter is updated with the new value. Otherwise the stored value remains to be the max value.
        /// </summary>
        /// <param name="counter">Counter with a 'Max' suffixed counter type.</param>
        public void AddOrUpdateMaxTypeCounter(PerformanceCounterInfo counter)
        {
            PerformanceCounterInfo existingCounter = this.SingleOrDefault(c => c.Equals(counter));

            if (existingCounter == null)
            {
                // The first sample is stored as it is and becomes the maximum so far.
                Add(counter);
            }
            else
            {
                // Only a strictly greater value replaces the stored one. For example, a stored 7
                // with an incoming 5 stays 7, and an incoming 9 makes it 9. The 'Max' suffix on
                // the type is not checked.
                if (existingCounter.ActualValue < counter.ActualValue)
                {
                    existingCounter.SetValue(counter.ActualValue);
                }
            }
        }
    }
}
