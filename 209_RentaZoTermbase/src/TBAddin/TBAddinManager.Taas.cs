/*
 * Connects the termbase add-in manager to the TaaS plugin, if one is loaded. It finds that plugin
 * among the directors, keeps its operator, and forwards language, domain, collection, lookup and
 * term-editing calls to it. Each public entry point checks taasPluginInfo first and returns an
 * empty array, an empty domain tree or an already completed task when no TaaS director was found,
 * so callers need no null checks. Lookups and inserts read the domain and collections from
 * TaasProjectLevelManager at call time. findTaasInfo must run before any of these, and the
 * constructor calls it as its last step.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.TBInterfaces;
using RentaZo.TBInterfaces.Taas;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase.TBAddin
{
    partial class TBAddinManager
    {
        private TBAddinInfo taasPluginInfo;
        private ITaasOperator taasOperator;
        /// <summary>
        /// Shared, already completed task that the Task-returning methods hand back when there is
        /// nothing to send; it completes with false, but callers only see it as a plain Task.
        /// </summary>
        private static readonly Task emptyTask = Task.FromResult(false);

        private void findTaasInfo()
        {
            // The plugin is recognised by the full type name of its director. SingleOrDefault
            // throws if more than one director matches and yields null when none does, which
            // leaves every TaaS member on its no-plugin path.
            taasPluginInfo = Directors.SingleOrDefault((TBAddinInfo dir) => dir.Director.GetType().FullName == "RentaZo.TaasClient.TaasDirector");
            if (taasPluginInfo != null)
            {
                taasOperator = ((ITaasDirector)taasPluginInfo.Director).GetOperator();
                // Pushes the operator's current domain tree into the shared TaasDomainHelper right
                // after the operator is obtained, because GetTaasDomains returns only an empty
                // tree before then.
                initTaasDomainHelper();
            }
        }

        public bool IsTaasPluginEnabledAndConfigured()
        {
            // True only when a TaaS director exists, it was not disabled by the user settings or
            // by the module itself in the constructor, and the plugin reports itself configured.
            return taasPluginInfo != null && taasPluginInfo.Enabled && (taasPluginInfo.Director as IModuleEx).PluginConfigured;
        }

        public string[] GetTaasLanguages()
        {
            if (taasPluginInfo == null)
            {
                return new string[0];
            }

            return taasOperator.GetSupportedLangCodes();
        }

        public Task RefreshTaasDomains()
        {
            if (taasPluginInfo == null)
            {
                return emptyTask;
            }

            return taasOperator.RefreshDomains();
        }

        public RentaZo.TBInterfaces.Taas.TaasDomainTree GetTaasDomains()
        {
            if (taasPluginInfo == null)
            {
                return new RentaZo.TBInterfaces.Taas.TaasDomainTree();
            }
            return taasOperator.GetDomains();
        }

        private void initTaasDomainHelper()
        {
            RentaZo.Termbase.Common.TaasDomainHelper.Instance.SetTaasDomainTree(GetTaasDomains());
        }

        /// <summary>
        /// Runs the automatic segment lookup for the TaaS engine. The session must be an
        /// ITaasSession or the cast throws InvalidCastException, and the domain and collection
        /// types come from the project-level settings.
        /// </summary>
        private TaasTerminologyResult[] taasLookup(ISession session, Segment segment)
        {
            if (session == null || segment == null)
            {
                throw new ArgumentNullException();
            }

            ITaasSession tSession = (ITaasSession)session;
            
            string lookupDomain = TaasProjectLevelManager.Instance.GetLookupDomain();
            TaasCollectionType[] collections = TaasProjectLevelManager.Instance.GetLookupCollectionTypes();
            if (collections.Length == 0)
            {
                // there are no proper collections selected, we don't want to do anything
                return new TaasTerminologyResult[0];
            }

            // The TaasTerminologyResult array is returned where doLookup expects
            // TerminologyResult[], and doLookup later casts each item back to read its XML.
            return tSession.Lookup(SegmentConverter.Convert(segment), lookupDomain, collections);
        }

        /// <summary>
        /// Arguments are checked on the calling thread, so a null or empty text, or null settings,
        /// throws at once instead of faulting the task. The lookup itself runs in a task started
        /// with the token, and the same token is passed on to the operator.
        /// </summary>
        public Task<TerminologyHit[]> TaasManualLookupAsync(string text, ManualTBLookupSettings lookupSettings, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            if (lookupSettings == null)
            {
                throw new ArgumentNullException("lookupSettings");
            }

            return Task<TerminologyHit[]>.Factory.StartNew(() => manualTaasLookup(text, lookupSettings, cancellationToken), cancellationToken);
        }

        /// <summary>
        /// With no TaaS plugin this returns an empty array without consulting the project settings.
        /// </summary>
        private TerminologyHit[] manualTaasLookup(string text, ManualTBLookupSettings lookupSettings, CancellationToken cancellationToken)
        {
            if (taasPluginInfo == null)
            {
                return new TerminologyHit[0];
            }

            string lookupDomain = TaasProjectLevelManager.Instance.GetLookupDomain();
            TaasCollectionType[] collections = TaasProjectLevelManager.Instance.GetLookupCollectionTypes();
            TaasTerminologyResult[] tResults = taasOperator.ManualLookup(text, lookupSettings.srcLangName, 
                lookupSettings.trgLangName, lookupSettings.searchInTarget, lookupDomain, collections, cancellationToken);

            // When searching in the target, the operator's source and target terms are swapped so
            // the hit's first term is always in the searched language; for example, with
            // searchInTarget set, tr.TargetTerm becomes the hit's source term. The languages are
            // the settings' names as given, confidence is fixed at 0 and no colour is set.
            return tResults.Select(tr => new TerminologyHit(tr.ExternalId,
                    SegmentConverter.Convert(lookupSettings.searchInTarget ? tr.TargetTerm : tr.SourceTerm),
                    SegmentConverter.Convert(lookupSettings.searchInTarget ? tr.SourceTerm : tr.TargetTerm),
                    tr.StartPosInSegment, tr.LengthInSegment,
                    lookupSettings.srcLangName, lookupSettings.trgLangName,
                    "TaaS plugin", "TaaS", 0,
                    tr.EntryLevelMetadata, tr.LanguageLevelMetadataSource, tr.LanguageLevelMetadataTarget,
                    tr.TermLevelMetadataSource, tr.TermLevelMetadataTarget, tr.PrettyPrintHtml, 
                    System.Drawing.Color.Empty, tr.XML)).ToArray();
        }

        public TaasCollection[] GetTaasPrivateCollections()
        {
            if (taasPluginInfo == null)
            {
                return new TaasCollection[0];
            }
            return taasOperator.GetPrivateCollections();
        }

        public Task RefreshTaasPrivateCollections()
        {
            if (taasPluginInfo == null)
            {
                return emptyTask;
            }

            return taasOperator.RefreshPrivateCollections();
        }

        public Task AddTermToTaas(string srcText, string trgText, string srcLang, string trgLang)
        {
            // Builds a two-language entry with one term per language. If srcLang equals trgLang,
            // the dictionary initializer throws ArgumentException for the duplicate key.
            IDictionary<string, string[]> termsOfLanguages = new Dictionary<string, string[]>()
            {
                { srcLang, new string[] { srcText } },
                { trgLang, new string[] { trgText } }
            };
            // This overload never attaches the lookup domain.
            return AddTermToTaas(termsOfLanguages, false);
        }

        /// <summary>
        /// Inserts into the project's target collection. Nothing is sent, and a completed task is
        /// returned, when there is no plugin or no target collection is configured. The project
        /// lookup domain is attached only when useDomain is true; otherwise null is passed.
        /// </summary>
        public Task AddTermToTaas(IDictionary<string, string[]> termsOfLanguages, bool useDomain = true)
        {
            if (taasPluginInfo == null)
            {
                return emptyTask;
            }
            if (!TaasProjectLevelManager.Instance.IsTargetCollectionConfigured())
            {
                return emptyTask;
            }

            int collectionId = TaasProjectLevelManager.Instance.GetTargetCollectionId();
            string lookupDomain = useDomain ? TaasProjectLevelManager.Instance.GetLookupDomain() : null;

            return taasOperator.InsertEntry(termsOfLanguages, collectionId, lookupDomain);
        }

        /// <summary>
        /// Updates by entry id alone; unlike inserts, no collection id or domain is passed to the
        /// operator.
        /// </summary>
        public Task UpdateEntryInTaas(int entryId, IDictionary<string, string[]> termsOfLanguages)
        {
            if (taasPluginInfo == null)
            {
                return emptyTask;
            }

            if (!TaasProjectLevelManager.Instance.IsTargetCollectionConfigured())
            {
                // the target collection doesn't exist in the TaaS server
                // modifying the term - in this case - is really impossible
                return emptyTask;
            }

            return taasOperator.UpdateEntry(entryId, termsOfLanguages);
        }
    }
}
