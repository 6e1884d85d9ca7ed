/*
 * Stores one translation back to its MT handler on a background task and limits how many stores
 * run at once with a shared counter. StoreAsync refuses with a warning when six stores are already
 * running. Otherwise it increments the counter and starts a task that calls doStore and then, on
 * success, removes the cached lookup results of the plugin that did the store. doStore decrements
 * the counter in its finally block, so the slot is freed whether the store succeeds or throws.
 * AsyncMTStoreTranslationItem carries the handler, document GUID, segments and language pair for
 * one store.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.MT.DTO;

namespace RentaZo.Translation;

internal static class AsyncMTStoreTranslation
{
    private static volatile int activePluginCalls = 0;
    private const int MaxConcurrentPluginCalls = 6;

    /// <summary>
    /// Takes an instance of MT item to store, and stores it asynchronously.
    /// If too many store calls are already running, it shows a warning MsgBox instead.
    /// </summary>    
    public static void StoreAsync(AsyncMTStoreTranslationItem item, MTLookupResultCollection cache)
    {
        // With six stores running, a seventh request is dropped, not queued, and only the warning
        // is shown.
        if (activePluginCalls >= MaxConcurrentPluginCalls)
        {
            var title = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.AsyncMTStore.TooSlow");
            MessageBoxEx.ShowFromUIThread(title, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        Interlocked.Increment(ref activePluginCalls);
        Task.Run(() =>
        {
            // Runs on the thread pool, so the message boxes in doStore go through
            // ShowFromUIThread.
            var storeResult = doStore(item);
            removeCache(cache, storeResult);
        });
    }

    private static void removeCache(MTLookupResultCollection cache, MTStoreTranslationResult storeResult)
    {
        // A failed store leaves the cache as it is; a successful one removes only the entries of
        // the plugin that stored.
        if (storeResult.Succeeded)
            cache?.RemoveItemsOfPlugin(storeResult.PluginId);
    }

    private static MTStoreTranslationResult doStore(AsyncMTStoreTranslationItem item)
    {
        try
        {
            // Each call stores exactly one source and target pair, wrapped in single-element
            // arrays.
            return item.MTHandler.StoreTranslationResult(item.LangPair, item.DocumentGuid, new[] { item.Source },
                new[] { item.Target });
        }
        catch (RentaZo.MTInterfaces.MTException mtEx)
        {
            var title = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.AsyncMTStore.Failed");
            title = $"{title}\r\n\r\n{mtEx.Message}\r\n\r\n";
            MessageBoxEx.ShowFromUIThread(title, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // An MTException becomes a failed result so removeCache skips the cache. Other
            // exception types are not caught here, but the finally block still frees the slot.
            return MTStoreTranslationResult.Failed();
        }
        finally
        {
            Interlocked.Decrement(ref activePluginCalls);
        }
    }
}

/// <summary>
/// Its fields are readonly, so an item's data cannot change after it is built and handed to the
/// background task.
/// </summary>
internal class AsyncMTStoreTranslationItem
{
    public readonly TranslationEnvironment.MT.Handlers.IMTHandler MTHandler;
    public readonly Guid DocumentGuid;
    public readonly CoreStructures.Segment Source;
    public readonly CoreStructures.Segment Target;
    public readonly LanguagePair LangPair;

    public AsyncMTStoreTranslationItem(TranslationEnvironment.MT.Handlers.IMTHandler mtHandler, Guid documentGuid,
        CoreStructures.Segment source, CoreStructures.Segment target, LanguagePair languagePair)
    {
        MTHandler = mtHandler;
        DocumentGuid = documentGuid;
        Source = source;
        Target = target;
        LangPair = languagePair;
    }
}
