using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Value range and weighted ranges for MultiRangeSliderControl. The Ranges sequence is
    /// enumerated several times, so it should be a stable collection.
    /// </summary>
    public class MultiRangeSliderOptions
    {
        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public long MinimumValue { get; private set; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public long MaximumValue { get; private set; }

        /// <summary>
        /// Gets the range list.
        /// </summary>
        public IEnumerable<MultiRangeSliderRangeInfo> Ranges { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiRangeSliderOptions"/> class.
        /// </summary>
        /// <param name="minimumValue">The minimum value.</param>
        /// <param name="maximumValue">The maximum value.</param>
        /// <param name="ranges">The range list.</param>
        public MultiRangeSliderOptions(long minimumValue, long maximumValue, IEnumerable<MultiRangeSliderRangeInfo> ranges)
        {
            MinimumValue = minimumValue;
            MaximumValue = maximumValue;
            Ranges = ranges;
        }
    }

    public class MultiRangeSliderRangeInfo
    {
        public string Name { get; private set; }

        public double Weight { get; private set; }

        /// <summary>
        /// Default weight is 1, so ranges created this way share the width equally.
        /// </summary>
        public MultiRangeSliderRangeInfo(string name) : this(name, 1.0f)
        {
        }

        public MultiRangeSliderRangeInfo(string name, double weight)
        {
            Name = name;
            Weight = weight;
        }
    }
}
