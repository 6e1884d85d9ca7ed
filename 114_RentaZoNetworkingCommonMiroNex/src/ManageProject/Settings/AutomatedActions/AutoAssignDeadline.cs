/*
 * Holds one deadline rule for automatic assignment: a mode plus four nullable values. The
 * constructor sets them once, and the private setters still let the data contract serializer fill
 * them when reading.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutoAssignDeadline
    {
        [DataMember]
        public AutoAssignDeadlineMode Mode { get; private set; }

        [DataMember]
        public DateTime? Fixed { get; private set; }

        [DataMember]
        public int? FromNowValue { get; private set; }

        [DataMember]
        public int? DailyCapacityWords { get; private set; }

        [DataMember]
        public bool? DailyCapacityWeightedCounts { get; private set; }

        /// <summary>
        /// Stores each argument as given, with no validation, so any mix of nulls is accepted; the
        /// @ prefix is needed because fixed is a C# keyword.
        /// </summary>
        public AutoAssignDeadline(AutoAssignDeadlineMode mode, DateTime? @fixed, int? fromNowValue, int? dailyCapacityWords, bool? dailyCapacityWeightedCounts)
        {
            this.Mode = mode;
            this.Fixed = @fixed;
            this.FromNowValue = fromNowValue;
            this.DailyCapacityWords = dailyCapacityWords;
            this.DailyCapacityWeightedCounts = dailyCapacityWeightedCounts;
        }
    }
}
