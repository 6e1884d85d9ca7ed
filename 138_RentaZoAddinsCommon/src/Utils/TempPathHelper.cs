/*
 * Forwards to Bridarix.Utils.TempPathHelper.GetTempFolderForScope with null as its second
 * argument; disposing the result ends the scope.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.Utils
{
    public static class TempPathHelper
    {
        public static IDisposable GetTempFolderForScope(out string tempFolderPath)
        {
            return Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempFolderPath, null);
        }
    }
}
