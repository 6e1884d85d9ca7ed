using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Zero selects RentaZo counting, the same as StatisticsAlgorithm.
    /// </summary>
    [DataContract]
    public enum WordCountMode
    {
        [EnumMember]
        RentaZo = 0,
        [EnumMember]
        Trados = 1,
    }
}
