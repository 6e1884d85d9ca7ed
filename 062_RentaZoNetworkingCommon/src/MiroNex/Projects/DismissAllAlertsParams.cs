/*
 * Holds an optional project GUID and is marked Serializable. The nullable type lets a caller leave
 * the value absent.
 */
using System;
namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [Serializable]
    public class DismissAllAlertsParams
    {
        public readonly Guid? ProjectGuid;

        public DismissAllAlertsParams(Guid? projectGuid)
        {
            ProjectGuid = projectGuid;
        }
    }
}
