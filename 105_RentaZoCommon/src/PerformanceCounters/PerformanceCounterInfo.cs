using System;
using System.Linq;

namespace RentaZo.Common.PerformanceCounters
{
    /// <summary>
    /// Data from a performance counter.
    /// </summary>
    public class PerformanceCounterInfo
    {
        /// <summary>
        /// Actual value of the counter.
        /// </summary>
        public double ActualValue { get; private set; }

        /// <summary>
        /// The id of the object that this counter is counting. It's optional for the counters that need it, it has to be an empty guid if it's not needed.
        /// </summary>
        public readonly Guid RelatedObjectGuid;

        /// <summary>
        /// Optional secondary identifier that specialises a counter further (e.g. the count of a provider's read-only fail to talk failures). 
        /// (RelatedObjectGuid + SecondaryIdentifier). Empty string if there isn't a secondary identifier.
        /// </summary>
        public readonly string SecondaryIdentifier;

        /// <summary>
        /// Type of the counter.
        /// </summary>
        public readonly PerformanceCounterType CounterType;

        /// <summary>
        /// Constructor for counters with uninteresting object id (empty guid).
        /// </summary>
        /// <param name="counterType">The type of counter.</param>
        /// <param name="actualValue">Actual value of the counter.</param>
        public PerformanceCounterInfo(PerformanceCounterType counterType, double actualValue) : this(Guid.Empty, string.Empty, counterType, actualValue)
        {
            // intentionally empty.
        }

        /// <summary>
        /// Constructor for most counters with object id.
        /// </summary>
        /// <param name="relatedObjectGuid">The id of the object that this counter is counting.</param>
        /// <param name="counterType">The type of counter.</param>
        /// <param name="actualValue">Actual value of the counter.</param>
        public PerformanceCounterInfo(Guid relatedObjectGuid, PerformanceCounterType counterType, double actualValue) : this(relatedObjectGuid, string.Empty, counterType, actualValue)
        {
            // intentionally empty.
        }

        /// <summary>
        /// Constructor for counters with item id.
        /// </summary>
        /// <param name="relatedObjectGuid">The id of the object that this counter is counting.</param>
        /// <param name="secondaryIdentifier">Secondary identifier that specialises a counter further (e.g. the count of a provider's read-only fail to talk failures).</param>
        /// <param name="counterType">The type of counter.</param>
        /// <param name="actualValue">Actual value of the counter.</param>
        public PerformanceCounterInfo(Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType, double actualValue)
        {
            // Values are stored as given. A null secondary identifier is not replaced with an
            // empty string, and the collection's lookups call Equals on the stored identifier, so
            // a stored null makes them throw.
            RelatedObjectGuid = relatedObjectGuid;
            SecondaryIdentifier = secondaryIdentifier;
            CounterType = counterType;
            ActualValue = actualValue;
        }

        /// <summary>
        /// Identifier that is <b>unique</b> for object id - counter type pairs (RelatedObjectGuid + SecondaryIdentifier + CounterType).
        /// </summary>
        /// <returns>The unique id.</returns>
        public string GetUniqueId()
        {
            // The key is built from the three identity fields only. Two counters that differ only
            // in value share the same id.
            return GetUniqueId(RelatedObjectGuid, SecondaryIdentifier, CounterType);
        }

        /// <summary>
        /// Sets the value of the counter.
        /// </summary>
        /// <param name="newValue">New value of the counter.</param>
        public void SetValue(double newValue)
        {
            ActualValue = newValue;
        }

        /// <summary>
        /// Increases the counter by the given number.
        /// </summary>
        /// <param name="value">The amount to increase with.</param>
        public void IncreaseValue(double value)
        {
            // The value is summed with plain double addition. It is never checked for overflow, so
            // a very large total ends as infinity rather than throwing.
            ActualValue += value;
        }

        /// <summary>
        /// Sets the value of the counter if the current value is smaller than the new one.
        /// </summary>
        /// <param name="value">The amount to set.</param>
        public void SetIfSmaller(double value)
        {
            // The value changes only when the new one is strictly greater, so an equal value
            // leaves it as it is. A NaN argument never replaces the value, because any comparison
            // with NaN is false.
            if (ActualValue < value)
            {
                ActualValue = value;
            }
        }

        /// <summary>
        /// Overridden Equals().
        /// </summary>
        /// <param name="obj">Object to be compared to this instance.</param>
        /// <returns>True if the check passed, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            return obj is PerformanceCounterInfo && Equals((PerformanceCounterInfo)obj);
        }

        /// <summary>
        /// Required accompanying Equals.
        /// </summary>
        /// <returns>Hash code of the unique string.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the same three fields that the typed Equals compares, so
            // counters with equal identity hash alike whatever their values.
            return GetUniqueId().GetHashCode();
        }

        /// <summary>
        /// Object to instance equals method.
        /// </summary>
        /// <param name="other">Other instance to compare to.</param>
        /// <returns>True if the check passed, false otherwise.</returns>
        public bool Equals(PerformanceCounterInfo other)
        {
            // Identity is the related guid, the secondary identifier and the counter type. The
            // value is ignored. Passing null throws, because the other instance's fields are read
            // directly.
            return 
                other.RelatedObjectGuid == RelatedObjectGuid && 
                other.SecondaryIdentifier == SecondaryIdentifier && 
                other.CounterType == CounterType;
        }

        /// <summary>
        /// Identifier of the counter that distinguishes object id - counter values pairs, when only a counter type param is used.
        /// </summary>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique id string.</returns>
        public static string GetUniqueId(PerformanceCounterType counterType)
        {
            return GetUniqueId(Guid.Empty, string.Empty, counterType);
        }

        /// <summary>
        /// Identifier of the counter that distinguishes object id - counter values pairs.
        /// </summary>
        /// <param name="relatedObjectGuid">The id of the object that this counter is counting.</param>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique id string.</returns>
        public static string GetUniqueId(Guid relatedObjectGuid, PerformanceCounterType counterType)
        {
            return GetUniqueId(relatedObjectGuid, string.Empty, counterType);
        }

        /// <summary>
        /// Identifier of the counter that distinguishes counters by full object identity (object guid + secondary identifier + counter type).
        /// </summary>
        /// <param name="relatedObjectGuid">The id of the object that this counter is counting.</param>
        /// <param name="secondaryIdentifier">Secondary identifier that specialises a counter further (e.g. the count of a provider's read-only fail to talk failures).</param>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique id string.</returns>
        public static string GetUniqueId(Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType)
        {
            // The order is type, then guid, then secondary identifier, joined with '#'. With no
            // secondary identifier the string ends in '#'. For example, a type Foo with an empty
            // guid gives "Foo#", then the guid in its default hyphenated form, then "#".
            return string.Format("{0}#{1}#{2}", counterType, relatedObjectGuid, secondaryIdentifier);
        }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns>A new instance of <see cref="PerformanceCounterInfo"/>.</returns>
        public PerformanceCounterInfo Clone()
        {
            // Every field is a value type or an immutable string. A copy built through the full
            // constructor therefore shares no mutable state with the original, and SetValue on one
            // never affects the other.
            return new PerformanceCounterInfo(RelatedObjectGuid, SecondaryIdentifier, CounterType, ActualValue);
        }
    }
}
