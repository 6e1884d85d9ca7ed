/*
 * Provides the cached meta definitions used when a termbase is created, and flattens entries so
 * that each language keeps a single definition text. The cached list is built lazily from the
 * factory in TermBaseFactoryProvider.
 */
using RentaZo.Termbase.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RentaZo.Termbase
{
    public static class TBHelper
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// The volatile field and the second null check under the lock build the list once. Other
        /// threads then see it only fully built.
        /// </summary>
        private static volatile ReadOnlyCollection<TBMetaDefinition> defaultMetaDefsForQTermCreateTB = null;
        
        public static ReadOnlyCollection<TBMetaDefinition> DefaultMetaDefsForQTermCreateTB
        {
            get
            {
                if (null == defaultMetaDefsForQTermCreateTB)
                {
                    lock (syncRoot)
                    {
                        if (null == defaultMetaDefsForQTermCreateTB)
                        {
                            List<TBMetaDefinition> metaDefs = TermBaseFactoryProvider.Factory.DefaultMetaDefinitions;

                            // Keeps every global definition, plus language or term definitions
                            // that are custom or read-only. Built-in writable ones and all other
                            // scopes are dropped.
                            defaultMetaDefsForQTermCreateTB = new ReadOnlyCollection<TBMetaDefinition>(
                                metaDefs.Where(m => m.Scope == TBMetaScope.Global ||
                                                    ((m.Scope == TBMetaScope.Language || 
                                                      m.Scope == TBMetaScope.Term) 
                                                      && (!m.BuiltIn || m.ReadOnly))).ToList());
                        }
                    }
                }
                return defaultMetaDefsForQTermCreateTB;
            }
        }

        /// <summary>
        /// For each language the kept text is chosen in order. First comes its own Definition, but
        /// only if it has no custom metas. Next comes the entry's sole meta if that meta is named
        /// Definition. Last comes the Definition meta of the only term whose single meta it is. A
        /// language with a Definition and custom metas ends with an empty Definition.
        /// </summary>
        public static void HandleDefinitionAsOnlyMeta(TBEntry entry)
        {
            foreach (TBItem tbItem in entry.Languages)
            {
                string onlyDefinitionText = null;
                if (!string.IsNullOrEmpty(tbItem.Definition))
                {
                    if (tbItem.CustomMetas.MetaInfos.Count == 0)
                    {
                        onlyDefinitionText = tbItem.Definition;
                    }
                }
                else if (entry.CustomMetas.MetaInfos.Count == 1 && entry.CustomMetas.MetaInfos[0].Name == "Definition")
                {
                    onlyDefinitionText = entry.CustomMetas.MetaInfos[0].Value.ValueAsObject.ToString();
                }
                else
                {
                    List<string> termDefinitions = tbItem.Terms
                        .Where(t => (t.CustomMetas.MetaInfos.Count == 1 && t.CustomMetas.MetaInfos[0].Name == "Definition"))
                        .Select(t => t.CustomMetas.MetaInfos[0].Value.ValueAsObject.ToString()).ToList();
                    if (termDefinitions.Count == 1)
                    {
                        onlyDefinitionText = termDefinitions[0];
                    }
                }
                tbItem.CustomMetas.MetaInfos.Clear();
                tbItem.Terms.ForEach(t => t.CustomMetas.MetaInfos.Clear());

                tbItem.Definition = onlyDefinitionText ?? string.Empty;
            }
            // The entry metas are cleared after the loop, so every language can still read the
            // entry's Definition meta.
            entry.CustomMetas.MetaInfos.Clear();
        }
    }
}
