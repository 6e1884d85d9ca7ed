using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.QA;
using RentaZo.Controls;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls.EditBox;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData
{
    /// <summary>
    /// A provider used to look up termbase entries during QA term consistency checking.
    /// </summary>
    internal class QATBLookupProvider : ITermbaseForQAProvider, IDisposable
    {
        #region ITermbaseForQAProvider implementation
        public bool HasTermbase { get { return !ProjectTBManager.Instance.IsTBListEmpty(); } }

        /// <summary>
        /// Perform a batch lookup for a list of many segments.
        /// </summary>
        /// <param name="lookupItems">For each segment, the surface string. Only the segment is used for the lookup.</param>
        /// <param name="settings">Lookup settings.</param>
        /// <returns>For each lookup item, the found terms in all termbases.</returns>
        public List<TBHit>[] BatchLookup(TBBatchLookupItem[] lookupItems, TBLookupSettings settings)
        {
            // The lookup session is opened lazily on the first call and kept open across calls; it
            // is reopened only when the source or target language changes, so other setting
            // changes made between calls are not applied to the open session.
            if (lookupSessionInitialized)
            {
                if (currentLookupSettings.LangCodePair.SourceLangCode != settings.LangCodePair.SourceLangCode ||
                    currentLookupSettings.LangCodePair.TargetLangCode != settings.LangCodePair.TargetLangCode )
                {
                    endBatchLookupExact();
                    beginBatchLookupExact(settings);
                    currentLookupSettings = settings;
                }
            }
            else
            {
                beginBatchLookupExact(settings);
                currentLookupSettings = settings;
            }
            

            List<TBHit>[] hits = new List<TBHit>[lookupItems.Length];

            // Each item is rebuilt from its segment alone, so any other data the caller put on the
            // lookup items is dropped before the lookup.
            TBBatchLookupItem[] realLookupItems = lookupItems.Select(item => new TBBatchLookupItem(item.Segment)).ToArray();
            TBHit[,][] hitsByLookupItem = ProjectTBManager.Instance.BatchLookup(realLookupItems, settings.SourceTermLookup);

            // The result is indexed [termbase, item]; dimension 1 walks the items and dimension 0
            // the termbases, so the hits of all termbases are flattened into one list per item, in
            // termbase order.
            for (int lookupItemIndex = 0; lookupItemIndex < hitsByLookupItem.GetLength(1); lookupItemIndex++)
			{
				hits[lookupItemIndex] = new List<TBHit>();

				for (int tbIndex = 0; tbIndex < hitsByLookupItem.GetLength(0); tbIndex++)
				{
					// A termbase may yield null for an item; that item then gets no hits from it,
					// but its list is still created above.
					if (hitsByLookupItem[tbIndex, lookupItemIndex] != null)
					{
                        foreach (TBHit hit in hitsByLookupItem[tbIndex, lookupItemIndex])
						{
							hits[lookupItemIndex].Add(hit);
                        }
					}
                } 
            }

            return hits;
        }
        #endregion

        #region Implementation
        private void beginBatchLookupExact(TBLookupSettings settings)
        {
            ProjectTBManager.Instance.BeginBatchLookup(settings, 0, true);
            lookupSessionInitialized = true;
        }
        
        private void endBatchLookupExact()
        {
            ProjectTBManager.Instance.EndBatchLookup();
            lookupSessionInitialized = false;
        }

        /// <summary>
        /// Ends a lookup session left open by BatchLookup; does nothing if none is open.
        /// </summary>
        public void Dispose()
        {
            // Close open lookup service if not done before
            if (lookupSessionInitialized)
            {
                endBatchLookupExact();
            }
        }

        bool lookupSessionInitialized = false;
        TBLookupSettings currentLookupSettings;
        #endregion
    }
}
