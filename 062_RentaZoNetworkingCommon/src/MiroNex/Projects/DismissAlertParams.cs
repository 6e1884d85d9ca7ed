/*
 * Holds one alert GUID and is marked Serializable rather than DataContract, so field-based
 * serialization covers it without DataMember attributes.
 */
using System;
namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [Serializable]
    public class DismissAlertParams
    {
        public readonly Guid AlertGuid;

        public DismissAlertParams(Guid alertGuid)
        {
            AlertGuid = alertGuid;
        }
    }
}
