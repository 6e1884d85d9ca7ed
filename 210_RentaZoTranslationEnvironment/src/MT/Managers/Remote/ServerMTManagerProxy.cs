/*
 * A proxy for a server's MT manager. Most calls pack their parameters with ByteBuffer, send the
 * bytes through remoting objects obtained in the constructor, and unpack the reply. Setup must run
 * for a language pair before lookups or stores on that pair, because they read the per-pair
 * settings kept there to stamp the MT settings resource Guid onto the options. The query methods
 * swallow failures and return null, false or zero. The lookup and store methods report errors
 * through LookupError, and SyncLookupSingle returns no value and delivers its hit through HitReady
 * or ConcordanceHitReady.
 */
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.MTInterfaces;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Managers.Remote
{
	using MTLookupSession = RentaZo.TranslationEnvironment.MT.Handlers.MTLookupSession; // 210's older MT/MTLookupSession.cs (internal, RentaZo.TranslationEnvironment.MT) is built beside it for the older MTManager
    /// <summary>
    /// This class is a proxy for the server's MT manager
    /// Do not rename!
    /// </summary>
    public class ServerMTManagerProxy : IServerMTManager
    {
        /// <summary>
        /// Raised by SyncLookupSingle with the first source segment, the converted hit and the
        /// lookup session id.
        /// </summary>
        public event MTLookupHitDelegate HitReady;

        public event MTConcordanceHitDelegate ConcordanceHitReady;

        /// <summary>
        /// Raised by SyncLookupSingle, Lookup and StoreTranslationResult, once for each exception.
        /// </summary>
        public event MTLookupErrorDelegate LookupError;

        public event MTLookupEndDelegate LookupEnded;

        public event MTLookupDelegate LookupStarted;

        /// <summary>
        /// Set by the first Setup call and never cleared. checkSetup tests only this flag, not
        /// whether the particular language pair was set up.
        /// </summary>
        private bool hasBeenSetup = false;
        private readonly string serverName;
        /// <summary>
        /// Settings per language pair, keyed by the pair's DirKey string. The first Setup for a key
        /// wins, and later calls for the same key are ignored.
        /// </summary>
        private Dictionary<string, MTSettingsDataWithResourceRef> languagePairMTDatas = new Dictionary<string, MTSettingsDataWithResourceRef>();
        private readonly Guid mtSettingsResourceGuid;
        private readonly Guid serverProjectGuid;
        private RentaZo.Networking.Common.ServerProject.IServerProjectMTManager serverMTManager;
        private RentaZo.Networking.Common.ServerConfig.IServerMainConfigManager serverConfigManager;

        /// <summary>
        /// Remembers the answer of AnyEngineSupportsFuzzyCorrection for each pair, including the
        /// false stored after an error, so the server is asked only on the first call for a pair.
        /// </summary>
        private Dictionary<LanguagePair, bool> supportsFuzzyCorrectionCache = new Dictionary<LanguagePair, bool>();

        public ServerMTManagerProxy(string serverName, Guid mtSettingsResourceGuid, Guid serverProjectGuid)
        {
            // An empty Guid is rejected here because every remote parameter object built by this
            // class carries this Guid.
            if (mtSettingsResourceGuid == Guid.Empty)
            {
                throw new Exception("The server MT manager cannot be used without an MT light resource!");
            }

            this.serverName = serverName;
            this.mtSettingsResourceGuid = mtSettingsResourceGuid;
            this.serverProjectGuid = serverProjectGuid;
            // Both remoting objects are obtained once here and reused by every later call.
            serverMTManager = RemotingObjectFactory.GetServerMachineTranslationManager(serverName);
            serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverName);
        }

        /// <summary>
        /// Runs one lookup for a session and returns nothing. Hits and errors go out through
        /// events. The finally block sets the session's wait handle after a success, an early
        /// return or a caught error, which releases whoever waits on it.
        /// </summary>
        public void SyncLookupSingle(object param)
        {
            MTLookupSession session = param as MTLookupSession;
            MTLookupOptions lookupOptions = session.MTLookupOptions;
            checkSetup();
            setOptionGuids(lookupOptions);
            // Overrides whatever use case the caller set before the options are packed.
            lookupOptions.LookupUseCase = MTLookupOptions.MTLookupUseCase.InteractiveLookup; //for server calls
            try
            {
                var remoteOptions = new ServerMTLookupOptions(lookupOptions, serverProjectGuid);
                var result = serverMTManager.MTLookup(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
                var hits = result != null
                ? ByteBuffer.CreateAndCompactLoadArray(result, true, (b) => new MTHitRemote(b))
                : null;

                if (hits == null)
                {
                    return;
                }

                //if there are any, collect exceptions from remote hits and fire relevant events
                if (hits.Any(h => h.Exceptions != null))
                {
                    // Each exception from every faulty hit is processed and raised on its own, so
                    // a single lookup can fire LookupError several times.
                    foreach (var faultyHit in hits.Where(h => h.Exceptions != null))
                    {
                        foreach (var remotingEx in faultyHit.Exceptions)
                        {
                            ExceptionHandler.Instance.ProcessException(remotingEx, true);
                            LookupError?.Invoke(remotingEx);
                        }
                    }
                }

                // Only the first hit is delivered, and it is paired with the first source segment.
                // If that hit failed, its exceptions were already reported above and nothing more
                // happens.
                var mtHitRemote = hits[0];
                if (mtHitRemote == null || mtHitRemote.Exceptions != null)
                {
                    //something went wrong - we should at least have an error interpretation
                    return;
                }

                if (lookupOptions.IsConcordance)
                {
                    // A concordance lookup wraps the hit as a manual hit and uses the concordance
                    // event instead of HitReady.
                    ConcordanceHitReady.Invoke(lookupOptions.SourceSegments[0], new ManualMachineTranslatableHit(mtHitRemote), lookupOptions.LookupSessionId);
                }
                else
                {
                    HitReady.Invoke(lookupOptions.SourceSegments[0], new MachineTranslatableHit(mtHitRemote), lookupOptions.LookupSessionId);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessException(ex, true);
                LookupError?.Invoke(ex);
            }
            finally
            {
                session.FinishedWaitHandle.Set();
            }
        }

        /// <summary>
        /// This has to be called before any other operation!
        /// </summary>
        public void Setup(LanguagePair languagePair, MTSettingsDataWithResourceRef data)
        {
            // A pair that was already set up keeps its data, but the call still marks the proxy as
            // set up.
            if (!languagePairMTDatas.ContainsKey(languagePair.DirKey()))
            {
                languagePairMTDatas.Add(languagePair.DirKey(), data);
            }

            hasBeenSetup = true;
        }

        /// <summary>
        /// Returns null on error
        /// </summary>
        public SimplePluginData[] GetEveryMTPluginData(LanguagePair languagePair)
        {
            // Errors are swallowed, so null here means either a failure or an empty reply from the
            // server.
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                var result = serverMTManager.GetEveryMTPluginData(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
                return result != null ? ByteBuffer.CreateAndCompactLoadArray(result, false, (b) => new SimplePluginData(b)) : null;
            }
            catch
            {
            }

            return null;
        }

        public string GetPreTranslationPluginId(LanguagePair languagePair)
        {
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                return serverMTManager.GetPreTranslationPluginId(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
            }
            catch
            {
            }

            return null;
        }

        public string GetPreTranslationPluginName(LanguagePair languagePair, string selectedPluginId)
        {
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair, selectedPluginId);
                return serverMTManager.GetPreTranslationPluginName(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
            }
            catch
            {
            }

            return null;
        }

        public List<string> GetPreTranslationPluginIds(LanguagePair languagePair)
        {
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                return serverMTManager.GetPreTranslationPluginIds(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
            }
            catch
            {
            }

            return null;
        }

        public List<AIQEProviders> GetAIQEProviders(LanguagePair languagePair)
        {
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                return serverMTManager.GetAIQEProviders(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// checkSetup and the Guid stamping run synchronously on the calling thread, so their
        /// exceptions are thrown directly and not through the returned task. Only the remote call
        /// runs inside Task.Run. The token can cancel the task only before it starts; the remote
        /// call itself does not receive it.
        /// </summary>
        public Task<TranslationResult[]> RichLookupAsync(MTRichLookupOptions mTRichLookupOptions, IReadOnlyList<TranslationBundle> translationBundles, CancellationToken cancellationToken)
        {
            checkSetup();
            setOptionGuids(mTRichLookupOptions);
            var remoteOptions = new ServerMTRichLookupParams(mTRichLookupOptions, serverProjectGuid, translationBundles, mTRichLookupOptions.Parameters);
            return Task.Run(() =>
            {
                var result = serverMTManager.RichLookup(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
                // Each unpacked result is converted on its own, and a null entry stays null in the
                // returned array.
                return result != null
                    ? ByteBuffer.CreateAndCompactLoadArray(result, true, (b) => new ServerMTRichLookupTranslationResult(b)).Select(r => r?.Convert()).ToArray()
                    : null;
            }, cancellationToken);
        }

        public bool IsLangPairSupported(LanguagePair languagePair)
        {
            try
            {
                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                return serverMTManager.IsLangPairSupported(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Answers are cached per pair, including answers produced by errors.
        /// </summary>
        public bool AnyEngineSupportsFuzzyCorrection(LanguagePair languagePair)
        {
            if (supportsFuzzyCorrectionCache.ContainsKey(languagePair))
            {
                return supportsFuzzyCorrectionCache[languagePair];
            }

            try
            {
                var actMinReqVersion = new RentaZoVersion(8, 2, 5);
                // A server older than this minimum version gets false cached and returned without
                // asking it about engines.
                if (actMinReqVersion.IsVersionGreaterThan(serverConfigManager.GetServerInfo().ServerVersion))
                {
                    supportsFuzzyCorrectionCache.Add(languagePair, false);
                    return false;
                }

                var remoteOptions = new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair);
                var result = serverMTManager.AnyEngineSupportsFuzzyCorrection(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
                supportsFuzzyCorrectionCache.Add(languagePair, result);
                return result;
            }
            catch
            {
            }

            // Reached only after an exception. False is cached, so the failing call is not retried
            // for this pair.
            supportsFuzzyCorrectionCache.Add(languagePair, false);
            return false;
        }

        /// <summary>
        /// Returns one entry per hit, with null where that hit failed, and collects every hit's
        /// exceptions into the out array. The hit array itself becomes null when the total
        /// exception count equals the hit count; for example, three hits that each carry one
        /// exception give null hits and three exceptions. A caught error is raised through
        /// LookupError and gives null for both outputs.
        /// </summary>
        public MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out Exception[] exceptions)
        {
            checkSetup();

            try
            {
                // When the pair has no plugins, or was never set up so that AvailablePlugins
                // returns 0, the server is not contacted and both outputs are null.
                if (AvailablePlugins(lookupOptions.LanguagePair) == 0)
                {
                    exceptions = null;
                    return null;
                }
                setOptionGuids(lookupOptions);
                var remoteOptions = new ServerMTLookupOptions(lookupOptions, serverProjectGuid);
                var result = serverMTManager.MTLookup(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));
                var hits = result != null
                ? ByteBuffer.CreateAndCompactLoadArray(result, true, (b) => new MTHitRemote(b))
                : null;

                if (hits != null)
                {
                    var exList = new List<Exception>();
                    var mtHits = new List<MachineTranslatableHit>();
                    foreach (var mh in hits)
                    {
                        if (mh.Exceptions != null)
                        {
                            exList.AddRange(mh.Exceptions);
                            mtHits.Add(null);
                        }
                        else
                        {
                            mtHits.Add(new MachineTranslatableHit(mh));
                        }
                    }
                    exceptions = exList.ToArray();
                    return exceptions.Length == hits.Length ? null : mtHits.ToArray();
                }
            }
            catch (Exception ex)
            {
                LookupError?.Invoke(ex);
            }

            exceptions = null;
            return null;
        }

        /// <summary>
        /// Sends confirmed source and target segments to the server's adaptive MT. It returns
        /// NotAllowed when the pair has no adaptive plugin or the server denies access. It returns
        /// Failed on an empty reply or on any other error, and that error is also raised through
        /// LookupError.
        /// </summary>
        public MTStoreTranslationResult StoreTranslationResult(LanguagePair languagePair, Guid documentGuid, Segment[] source, Segment[] target)
        {
            checkSetup();
            try
            {
                if (languagePairMTDatas[languagePair.DirKey()].MTSettingsData.AdaptiveMTPluginId == null)
                {
                    return MTStoreTranslationResult.NotAllowed();
                }
                var remoteOptions = new ServerMTStoreResultParams(new ServerMTBasicParams(serverProjectGuid, mtSettingsResourceGuid, languagePair), documentGuid, source, target);

                byte[] result = null;
                result = serverMTManager.StoreMachineTranslationResult(ByteBuffer.CompactSaveAndGetBytes(remoteOptions));

                if (result == null)
                {
                    return MTStoreTranslationResult.Failed();
                }

                return ByteBuffer.CreateAndCompactLoad(result, (b) => new MTStoreTranslationResult(b));
            }
            catch (Exception x)
            {
                // Access denial is recognized by the exception's type name alone and is not raised
                // through LookupError.
                if (x.GetType().Name == "SecurityAccessDeniedException")
                {
                    return MTStoreTranslationResult.NotAllowed();
                }

                LookupError?.Invoke(x);
            }

            return MTStoreTranslationResult.Failed();
        }

        /// <summary>
        /// Counts the plugin entries in the pair's local settings without a server call. Any
        /// failure, such as a pair that was never set up, gives 0.
        /// </summary>
        public int AvailablePlugins(LanguagePair languagePair)
        {
            try
            {
                return languagePairMTDatas[languagePair.DirKey()].MTSettingsData.MTSettings.Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Icons are cached process-wide per server name and plugin id, so a plugin's icon is
        /// fetched from a server only until it has been decoded once. A null reply is not cached,
        /// so the icon is requested again on the next call.
        /// </summary>
        public Image GetPluginIcon(string pluginId)
        {
            try
            {
                if (MTPluginIconCache.Instance.HasPluginIcon(serverName, pluginId))
                {
                    return MTPluginIconCache.Instance.GetPluginIcon(serverName, pluginId);
                }

                var iconBytes = serverMTManager.GetPluginIcon(pluginId);
                if (iconBytes == null)
                {
                    return null;
                }
                using (MemoryStream ms = new MemoryStream(iconBytes, 0, iconBytes.Length))
                {
                    Image retVal = Image.FromStream(ms, true);
                    MTPluginIconCache.Instance.StorePluginIcon(serverName, pluginId, retVal);
                    return retVal;
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Throws when the pair was never passed to Setup, because the dictionary indexer finds no
        /// key. Every caller runs checkSetup first.
        /// </summary>
        private void setOptionGuids(MTLookupOptionsCommon lookupOptions)
        {
            lookupOptions.MTSettingsResourceGuid = languagePairMTDatas[lookupOptions.LanguagePair.DirKey()].ResourceRef.Guid;
        }

        /// <summary>
        /// Guards the lookup and store calls. Query methods such as GetEveryMTPluginData do not
        /// call it.
        /// </summary>
        private void checkSetup()
        {
            if (!hasBeenSetup)
            {
                throw new Exception("The MT manager has not been properly set up!");
            }
        }
    }
}
