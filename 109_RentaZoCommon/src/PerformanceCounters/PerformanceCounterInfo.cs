using System;
using System.Diagnostics;

namespace RentaZo.Common.PerformanceCounters
{
    /// <summary>
    /// Describes a performance counter (where it points and what value it has.)
    /// </summary>
    public class PerformanceCounterInfo
    {
        /// <summary>
        /// Contains the GUID of the object this PC refers to. Can be Guid.Empty if this PC does not refer to any server object.
        /// </summary>
        public readonly Guid RelatedObjectGuid;

        /// <summary>
        /// Contains the counter name after the related object's.
        /// </summary>
        public readonly string SecondaryIdentifier;

        /// <summary>
        /// Identifies this counter. The type ID will be the major part of identity.
        /// </summary>
        public readonly PerformanceCounterType CounterType;

        /// <summary>
        /// Contains the actual value of this PC.
        /// </summary>
        public double ActualValue { get; private set; }


        /// <summary>
        /// Creates a (relatively) simple performance counter without any relation.
        /// </summary>
        /// <param name="counterType">The counter's type.</param>
        /// <param name="actualValue">The counter's value.</param>
        public PerformanceCounterInfo(PerformanceCounterType counterType, double actualValue) : this(Guid.Empty, string.Empty, counterType, actualValue)
        {

        }

        /// <summary>
        /// Creates a performance counter that points to an object.
        /// </summary>
        /// <param name="relatedObjectGuid">The GUID of the object this PC counts for.</param>
        /// <param name="counterType">The counter's type.</param>
        /// <param name="actualValue">The counter's value.</param>
        public PerformanceCounterInfo(Guid relatedObjectGuid, PerformanceCounterType counterType, double actualValue) : this(relatedObjectGuid, string.Empty, counterType, actualValue)
        {

        }

        /// <summary>
        /// Creates a performance counter that points to an object with a sub-description.
        /// </summary>
        /// <param name="relatedObjectGuid">The GUID of the object this PC counts for.</param>
        /// <param name="secondaryIdentifier">The string that shows the object that we want to count (example: "EditorComponent" if we count on an object with language-pair information or getorded documents.)</param>
        /// <param name="counterType">The counter's type.</param>
        /// <param name="actualValue">The counter's value.</param>
        public PerformanceCounterInfo(Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType, double actualValue)
        {
            // The public identity fields are readonly, so only the value can change after
            // construction; identity stays fixed for the counter's lifetime.
            RelatedObjectGuid = relatedObjectGuid;
            SecondaryIdentifier = secondaryIdentifier;
            CounterType = counterType;
            ActualValue = actualValue;
        }

        /// <summary>
        /// Gets the unique ID that shows what this counter's object is. 
        /// </summary>
        /// <returns>The unique ID of this counter.</returns>
        public string GetUniqueId()
        {
            // Builds the identity from the three identity fields only; ActualValue never takes
            // part, so a counter keeps the same ID as its value changes.
            return GetUniqueId(RelatedObjectGuid, SecondaryIdentifier, CounterType);
        }

        /// <summary>
        /// Sets the actual value of this counter to the given one.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public void SetValue(double newValue)
        {
            // Replaces the value outright, unlike IncreaseValue, which accumulates.
            ActualValue = newValue;
        }

        /// <summary>
        /// Increases the actual value of this counter.
        /// </summary>
        /// <param name="value">The value by which we want to increase this counter.</param>
        public void IncreaseValue(double value)
        {
            // A negative argument lowers the value; there is no clamping or overflow check on the
            // double.
            this.ActualValue += value;
        }

        /// <summary>
        /// Sets the value to the new one if the value is bigger than the actual one.
        /// </summary>
        /// <param name="value">Value to set if bigger.</param>
        public void SetIfSmaller(double value)
        {
            // Keeps a running maximum: the value only changes when the argument is strictly
            // greater, so equal or smaller arguments leave it untouched.
            if (this.ActualValue < value)
            {
                this.ActualValue = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">Object to compare with.</param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            return Equals(obj as PerformanceCounterInfo);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash is taken from the unique ID string, which ignores ActualValue, so counters
            // with the same type, object and secondary identifier hash alike regardless of their
            // values.
            return GetUniqueId().GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="PerformanceCounterInfo"/> is equal to the current one).
        /// </summary>
        /// <param name="other">The <see cref="PerformanceCounterInfo"/> to compare with the current <see cref="PerformanceCounterInfo"/>.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="PerformanceCounterInfo"/> is equal to the current
        /// one; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(PerformanceCounterInfo other)
        {
            // Identity comparison over the same three fields that make up the unique ID;
            // ActualValue is deliberately left out, matching GetHashCode.
            return other != null
                   && other.RelatedObjectGuid == this.RelatedObjectGuid
                   && other.SecondaryIdentifier == this.SecondaryIdentifier
                   && other.CounterType == this.CounterType;
        }

        #region Static services

        /// <summary>
        /// Gets an unique ID of a performance counter.
        /// </summary>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique ID of the performance counter.</returns>
        public static string GetUniqueId(PerformanceCounterType counterType)
        {
            // Convenience form for counters not tied to any object; it fills in Guid.Empty and
            // string.Empty, just like the matching constructor.
            return GetUniqueId(Guid.Empty, string.Empty, counterType);
        }

        /// <summary>
        /// Gets an unique ID of a performance counter.
        /// </summary>
        /// <param name="relatedObjectGuid">The related object GUID.</param>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique ID of the performance counter.</returns>
        public static string GetUniqueId(Guid relatedObjectGuid, PerformanceCounterType counterType)
        {
            // Same as the full overload with string.Empty as the secondary identifier, so it
            // matches IDs of counters created with the two-part constructor.
            return GetUniqueId(relatedObjectGuid, string.Empty, counterType);
        }

        /// <summary>
        /// Gets an unique ID of a performance counter.
        /// </summary>
        /// <param name="relatedObjectGuid">The related object GUID.</param>
        /// <param name="secondaryIdentifier">The secondary identifier that shows which part of the related object this counter should be about.</param>
        /// <param name="counterType">The counter type.</param>
        /// <returns>The unique ID of the performance counter.</returns>
        public static string GetUniqueId(Guid relatedObjectGuid, string secondaryIdentifier, PerformanceCounterType counterType)
        {
            // Format is type#guid#secondary, with the enum's name and the GUID in its default
            // hyphenated form, for example "SomeType#<guid>#EditorComponent". Changing this format
            // changes every stored or compared ID.
            return String.Format("{0}#{1}#{2}", counterType, relatedObjectGuid, secondaryIdentifier);
        }

        #endregion

        /// <summary>
        /// Clones this PC.
        /// </summary>
        /// <returns>The newly-created PC.</returns>
        public PerformanceCounterInfo Clone()
        {
            // Copies the identity and the current value into a new instance, so later value
            // changes on either instance do not affect the other.
            return new PerformanceCounterInfo(RelatedObjectGuid, SecondaryIdentifier, CounterType, ActualValue);
        }
    }
}
