/*
 * Provides one static check taking an object's GUID and a timestamp; the check returns true for
 * every input.
 */
using System;

using RentaZo.Common;
using RentaZo.Project;
using Bridarix.Utils;

namespace RentaZo.Networking.BLL.ServerProject
{
    public static class ServerProjecChangeTracker
    {
        public static bool TryGetLockAndValidateTimeStamp(Guid objectGuid, TimeStamp timeStamp)
        {
            return true;
        }
    }
}
