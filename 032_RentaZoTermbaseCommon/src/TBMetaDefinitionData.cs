/*
 * Holds a list of meta definitions and finds one either by scope and name or by id. Both lookups
 * scan the list in order and throw ArgumentException rather than return null when nothing matches.
 * Clone copies every definition, so the copy can be edited without affecting the source.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBMetaDefinitionData
    {
        private List<TBMetaDefinition> definitions;

        public TBMetaDefinitionData()
        {
            this.definitions = new List<TBMetaDefinition>();
        }

        /// <summary>
        /// Keeps the caller's list itself, so additions made through either reference are seen by
        /// both.
        /// </summary>
        public TBMetaDefinitionData(List<TBMetaDefinition> definitions)
        {
            this.definitions = definitions;
        }

        public List<TBMetaDefinition> Definitions
        {
            get { return this.definitions; }
        }

        /// <summary>
        /// Skips definitions marked Deleted, so a deleted and a live definition with the same name
        /// and scope do not clash; the first live match wins. Names are compared with ==, which is
        /// case-sensitive.
        /// </summary>
        public TBMetaDefinition LookupDefinition(TBMetaScope scope, string name)
        {
            foreach (TBMetaDefinition i in this.Definitions)
            {
                if (i.Deleted)
                    continue;
                if (i.Name == name && i.Scope == scope)
                    return i;
            }

            throw new ArgumentException(string.Format("No such meta \"{0}\" for scope {1}",
                name, scope.ToString()));
        }

        /// <summary>
        /// Unlike the scope-and-name lookup, this one does not skip deleted definitions.
        /// </summary>
        public TBMetaDefinition LookupDefinition(int declarationId)
        {
            foreach (TBMetaDefinition i in this.Definitions)
            {
                if (i.Id == declarationId)
                    return i;
            }

            throw new ArgumentException(string.Format("No such meta with declaration ID {0}", declarationId));
        }
        
        /// <summary>
        /// Builds a new list of cloned definitions rather than sharing this one.
        /// </summary>
        public TBMetaDefinitionData Clone()
        {
            TBMetaDefinitionData newData = new TBMetaDefinitionData();

            foreach (TBMetaDefinition def in definitions)
                newData.Definitions.Add(def.Clone());

            return newData;
        }
    }
}
