/*
 * Translates batches of segments and stores finished translation units through the shared
 * PluginManager's API. Segments go out as XML text made by SegmentXMLConverter, and results come
 * back through the same converter using the source segment's inline tags. A session id taken from
 * the host's document id is kept in a field and also written to a file in the temp folder.
 * StoreTranslation reads that file back, so separately created lookup and storing sessions share
 * the last id written. While the plugin is inactive, lookup returns an activation error and
 * storing does nothing.
 */
using System;
using System.IO;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.FenneVia.Core;
using RentaZo.FenneVia.Core.Api;
using RentaZo.FenneVia.Core.Extensions;
using RentaZo.MTInterfaces;
using Bridarix.Utils;
using TempPathHelper = Bridarix.Utils.TempPathHelper;

namespace RentaZo.FenneVia;

public class FenneViaSession : ISessionWithMetadata, ISessionForStoringTranslations
{
    private readonly string sourceLanguage;
    private readonly string targetLanguage;
    private readonly PluginManager plugin;
    /// <summary>
    /// Fixed file name under the folder TempPathHelper.GetTempPathC returns, so every instance
    /// reads and writes the same file.
    /// </summary>
    private readonly string sessionFilePath;
    /// <summary>
    /// Null until a request carries a non-empty document id or the session file is read; it is
    /// passed to the service as it stands.
    /// </summary>
    private string session;

    public FenneViaSession(string sourceLanguage, string targetLanguage, PluginManager plugin)
    {
        this.sourceLanguage = sourceLanguage;
        this.targetLanguage = targetLanguage;
        this.plugin = plugin;
        this.sessionFilePath = Path.Combine(TempPathHelper.GetTempPathC(), "FenneVia_session.txt");
    }

    public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
    {
        return TranslateCorrectSegment(new[] { segm }, new[] { tmSource }, new[] { tmTarget }, null)[0];
    }

    public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget, MTRequestMetadata metadata)
    {
        return TranslateCorrectSegment(new[] { segm }, new[] { tmSource }, new[] { tmTarget }, metadata)[0];
    }

    public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
    {
        return TranslateCorrectSegment(segs, tmSources, tmTargets, null);
    }

    public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets, MTRequestMetadata metadata)
    {
        if (metadata != null)
        {
            var documentId = metadata.DocumentID;
            // A document id equal to Guid.Empty counts as absent and leaves the previous session
            // value in place.
            if (!documentId.Equals(new Guid()))
            {
                session = metadata.DocumentID.ToString();
                try
                {
                    // Write failures are swallowed: this instance still holds the id in memory,
                    // but StoreTranslation will not find it in the file.
                    File.WriteAllText(this.sessionFilePath, session);
                }
                catch
                {
                }
            }
        }

        var batchSize = segs.Length;
        // Checked only after the session id is recorded, so an inactive plugin still updates the
        // session file.
        if (!plugin.IsActive())
        {
            return GetMissingKeyResult(batchSize);
        }

        // Pre-filled so that the outer catch can attach an exception to every slot, even when the
        // failure comes before any translation arrives.
        var results = new TranslationResult[batchSize];
        for (var i = 0; i < batchSize; i++)
        {
            results[i] = new TranslationResult();
        }

        try
        {
            var textSegments = CreateTextFromSegment(segs);

            var memories = plugin.Settings.Memories;

            Core.Model.Translation[] response;

            try
            {
                response = plugin.Api.Translate(sourceLanguage, targetLanguage, textSegments, null, memories, session, "text/xml");
            }
            catch (ApiException e)
            {
                // Only 5xx codes are tolerated. For example, 503 gives empty translations for the
                // whole batch, while 404 is rethrown to the outer catch, which marks every result
                // with the error.
                if (500 > e.Code || e.Code >= 600)
                {
                    throw;
                }

                Logger.Write(e, "PluginInfo: " + plugin.Info.PlatformID + plugin.Info.PlatformBuild + " mmt-" + plugin.Info.Version);

                response = new Core.Model.Translation[batchSize];
                for (var i = 0; i < batchSize; i++)
                {
                    response[i] = new Core.Model.Translation { Text = "" };
                }
            }

            for (var i = 0; i < batchSize; i++)
            {
                // Results are paired with response entries by index, so the service must return at
                // least batchSize entries in order. A shorter response throws here, and the outer
                // catch then gives every result that error, including slots already filled.
                results[i].Translation = createSegmentFromResult(segs[i], response[i].Text);
            }
        }
        catch (Exception e)
        {
            Logger.Write(e, "PluginInfo: " + plugin.Info.PlatformID + plugin.Info.PlatformBuild + " mmt-" + plugin.Info.Version);

            for (var i = 0; i < batchSize; i++)
            {
                results[i].Exception = new MTException(e.Message, e.Message, e);
            }
        }

        return results;
    }

    private TranslationResult[] GetMissingKeyResult(int batchSize)
    {
        var res = new TranslationResult[batchSize];
        var missingKeyResult = GetMissingKeyResult();
        for (var i = 0; i < batchSize; i++)
        {
            // Every slot refers to the same TranslationResult object.
            res[i] = missingKeyResult;
        }

        return res;
    }

    private TranslationResult GetMissingKeyResult()
    {
        const string msg = "Please activate your FenneVia plugin with a valid License code.";

        var result = new TranslationResult();
        result.Exception = new MTException(msg, msg, null);

        return result;
    }

    private string[] CreateTextFromSegment(Segment[] segments)
    {
        var batchSize = segments.Length;
        var res = new string[batchSize];
        for (var i = 0; i < batchSize; i++)
        {
            res[i] = createTextFromSegment(segments[i]);
        }

        return res;
    }

    private string createTextFromSegment(Segment segment)
    {
        return SegmentXMLConverter.ConvertSegment2Xml(segment, true, false);
    }

    private static Segment createSegmentFromResult(Segment originalSegment, string translatedText)
    {
        // The original segment's inline tags are passed in so that tags in the translated XML can
        // be mapped back.
        return SegmentXMLConverter.ConvertXML2Segment(translatedText, originalSegment.ITags);
    }

    public void StoreTranslation(TranslationUnit transunit)
    {
        if (!plugin.IsActive()) return;

        try
        {
            // Picks up the id last written by any session; if reading fails, the current field
            // value stays.
            session = File.ReadAllText(sessionFilePath);
        }
        catch
        {
        }

        try
        {
            var source = createTextFromSegment(transunit.Source);
            var target = createTextFromSegment(transunit.Target);
            // Built from the source XML alone through GetGuid and prefixed with "rentazo-"; the
            // target text plays no part in it.
            var fileHash = $"rentazo-{source.GetGuid()}";

            var updateMemory = plugin.Settings.UpdateMemory;
            // A value of 0 sends the unit to the default memory; any other value is used as a
            // memory id.
            if (updateMemory == 0)
            {
                plugin.Api.AddOrReplaceToDefaultMemoryContent(sourceLanguage, targetLanguage, source, target, fileHash, session);
            }
            else
            {
                plugin.Api.AddOrReplaceToMemoryContent(updateMemory, sourceLanguage, targetLanguage, source, target, fileHash, session);
            }
        }
        catch (Exception e)
        {
            Logger.Write(e, "PluginInfo: " + plugin.Info.PlatformID + plugin.Info.PlatformBuild + " mmt-" + plugin.Info.Version);

            throw new MTException(e.Message, e.Message, e);
        }
    }

    /// <summary>
    /// Units are stored one by one in order. An exception from any unit stops the loop and
    /// propagates, leaving earlier units stored. On success, each slot holds its own index.
    /// </summary>
    public int[] StoreTranslation(TranslationUnit[] transunits)
    {
        var batchSize = transunits.Length;
        var results = new int[batchSize];
        for (var i = 0; i < batchSize; i++)
        {
            StoreTranslation(transunits[i]);
            results[i] = i;
        }

        return results;
    }

    public void Dispose()
    {
    }
}
