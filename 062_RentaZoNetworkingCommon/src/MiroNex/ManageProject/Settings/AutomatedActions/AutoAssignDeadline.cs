/*
 * Holds one deadline rule for automatic assignment as an immutable data contract: a Mode value
 * plus four optional values, all fixed by the constructor and carried as serialized members.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutoAssignDeadline
    {
        [DataMember] public readonly AutoAssignDeadlineMode Mode;
        [DataMember] public readonly DateTime? Fixed;
        [DataMember] public readonly int? FromNowValue;
        [DataMember] public readonly int? DailyCapacityWords;
        [DataMember] public readonly bool? DailyCapacityWeightedCounts;

        /// <summary>
        /// Stores every argument as given and does not check any of them against mode, so any mix
        /// of null and non-null values, including all null, is accepted.
        /// </summary>
        public AutoAssignDeadline(AutoAssignDeadlineMode mode, DateTime? @fixed, int? fromNowValue, int? dailyCapacityWords, bool? dailyCapacityWeightedCounts)
        {
            Mode = mode;
            Fixed = @fixed;
            FromNowValue = fromNowValue;
            DailyCapacityWords = dailyCapacityWords;
            DailyCapacityWeightedCounts = dailyCapacityWeightedCounts;
        }
    }
}
