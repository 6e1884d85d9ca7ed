/*
 * Decides whether Word can be started and caches the answer in static flags, guarded by a lock. In
 * a non-interactive environment it reports false without trying. Otherwise the first call takes an
 * application from the pool, quits it and releases it, and treats any exception as Word being
 * unavailable.
 */
using Bridarix.Utils;
// RentaZo.DocConverterFramework.Sdk.MsPackages is in no part: its AppDefines is RentaZo.Common's (105, through 148);
// Bridarix.Utils' own AppDefines is internal to its listed callers.
using AppDefines = RentaZo.Common.AppDefines;
using RentaZo.DocConverters.WordInteropWrappers;

namespace RentaZo.DocConverters.WordInteropWrappers;

public static class WordAvailabilityManager
{
    private static readonly object syncRoot = new object();
    private static bool wordIsAvailableFlag = false;
    private static bool wordIsAvailableDetermined = false;

    public static bool WordIsAvailable()
    {
        lock (syncRoot)
        {
            return WordIsAvailableCore();
        }
    }

    private static bool WordIsAvailableCore()
    {
        // This check runs on every call, so it overrides a cached true answer.
        if (AppDefines.RunningInNonInteractiveEnvironment)
        {
            wordIsAvailableDetermined = true;
            wordIsAvailableFlag = false;
        }

        if (!wordIsAvailableDetermined)
        {
            try
            {
                // The cast succeeds because the pool's factory always wraps the new instance in
                // ApplicationClassWrapper.
                var wordObj = ((ApplicationClassWrapper)WordApplicationPool.Instance.GetOfficeApplicationClass());
                wordObj.Quit();
                wordObj.ReleaseComObject();
                wordIsAvailableFlag = true;
            }
            catch
            {
                wordIsAvailableFlag = false;
            }
            // The flag is set after success or failure alike, so a failed probe is not retried.
            wordIsAvailableDetermined = true;
        }

        return wordIsAvailableFlag;
    }
}
