// The members of the modification session wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Threading;
using RentaZo.NGTB.Tokenization;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    // 044's TBXExporter closes its sessions by a using block: disposing is the lifecycle's TryDispose.
    public partial class ModifSession : IDisposable
    {
        public void Dispose() => TryDispose();

        internal unsafe ModifSession(IModifSession engine, ThreadGuard parentThreadGuard, TBSatelliteManager satellites)
        {
            m_ModifSessionImpl = TBEngine.New<TBEngine.cModifSession>(engine);
            m_ThreadGuard = new ThreadGuard();
            m_ParentActivityScope = parentThreadGuard.GetActivityScope();
            m_Guid = Guid.NewGuid();
            // Registered as the first commit's MaintenanceSession is, so TryDispose through the lifecycle service disposes it.
            RentaZo.Common.ResFx.Heavy.GlobalHrLifecycleManagerService.RegisterResourceSafe(m_Guid, this, RentaZo.Common.ResFx.Heavy.ResourceOwnershipLevel.One,
                RentaZo.Common.ResFx.Heavy.ResourceDisposalConditions.ConditionForSessions, RentaZo.Common.ResFx.HeavyResourceTypes.TB);
            m_SatelliteManager = satellites;
        }

        private unsafe IModifSession Engine => (IModifSession)TBEngine.Get(m_ModifSessionImpl);

        private unsafe void dispose()
        {
            TBEngine.Release(m_ModifSessionImpl);
            m_ModifSessionImpl = null;
        }

        public int AddEntry(TBEntry entry, bool userIsModerator) => Engine.AddEntry(entry, userIsModerator);
        public TBEntry GetEntry(int entryId, string user, bool loadImage) => Engine.GetEntry(entryId, user, loadImage);
        public void UpdateEntry(TBEntry entry, bool userIsModerator) => Engine.UpdateEntry(entry, userIsModerator);
        public void DeleteEntries(int[] entryIds, string user, bool userIsModerator) => Engine.DeleteEntries(entryIds, user, userIsModerator);
        public void AddRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType) => Engine.AddRelationship(sourceEntryId, targetEntryID, relationshipType);
        public void DeleteRelationship(int sourceEntryId, int targetEntryID, TBEntryRelationshipType relationshipType) => Engine.DeleteRelationship(sourceEntryId, targetEntryID, relationshipType);

        /// <summary>Custom prefixes are available where the engine's tokenizer does fuzzy (prefix) matching.</summary>
        public static bool IsCustomPrefixAvailable(string langCode) => TokenizerFactory.IsFuzzyCapable(langCode);

        /// <summary>Takes the '|' and '*' wildcards out of the text; their positions are the prefix boundaries.</summary>
        public static bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries)
        {
            if (!IsCustomPrefixAvailable(langCode))
            {
                cleanText = wildText;
                prefixBoundaries = null;
                return true;
            }
            var bounds = new List<int>();
            var clean = new System.Text.StringBuilder();
            foreach (char ch in wildText)
            {
                if (ch == '|' || ch == '*') bounds.Add(clean.Length);
                else clean.Append(ch);
            }
            int[] arr = bounds.ToArray();
            if (!ValidatePrefixBoundaries(clean.ToString(), langCode, ref arr))
            {
                cleanText = string.Empty;
                prefixBoundaries = new int[0];
                return false;
            }
            cleanText = clean.ToString();
            prefixBoundaries = arr.Length > 0 ? arr : null;
            return true;
        }

        /// <summary>Boundaries lie within the text, and two boundaries have white space between them.</summary>
        public static bool ValidatePrefixBoundaries(string cleanText, string langCode, ref int[] prefixBoundaries)
        {
            if (!IsCustomPrefixAvailable(langCode) || prefixBoundaries == null) return true;
            var sorted = new List<int>(prefixBoundaries);
            sorted.Sort();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (sorted[i] < 0 || sorted[i] > cleanText.Length) return false;
                if (i > 0 && !cleanText.Substring(sorted[i - 1], sorted[i] - sorted[i - 1]).Any(char.IsWhiteSpace)) return false;
            }
            return true;
        }
    }
}
