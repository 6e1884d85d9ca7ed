using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    public abstract partial class MultiTermImporter<TGuiContext>
    {
        private static readonly TBMetaScope[] fieldScopes = { TBMetaScope.Entry, TBMetaScope.Language, TBMetaScope.Term };

        /// <summary>
        /// Written from its callers (PrepareAndCreateTB, PrepareAfterTruncation; no part holds this half of the class):
        /// makes the field definitions of the import (a field at each level it is used at, with its numbered copies)
        /// and creates the termbase with them and the languages of the file, or gives them to the emptied termbase.
        /// A field that clashes with a definition of another type is left out (AddMetaDef reports it).
        /// </summary>
        /// <param name="create">True: create a new termbase; false: update the definitions of the existing one.</param>
        private void CreateOrUpdateTB(bool create)
        {
            TBMetaDefinitionData metaDefs = create && createInfo.MetaDefinition != null
                ? createInfo.MetaDefinition
                : new TBMetaDefinitionData();

            foreach (KeyValuePair<string, Meta> pair in metas.ToList())
            {
                foreach (TBMetaScope scope in fieldScopes)
                {
                    if (pair.Value.IsLevel[scope] && !AddMetaDef(metaDefs, pair.Value, scope))
                        pair.Value.IsLevel[scope] = false;
                }
            }

            if (create)
            {
                foreach (string lang in languages)
                {
                    if (!createInfo.Languages.Contains(lang))
                        createInfo.Languages.Add(lang);
                }
                createInfo.MetaDefinition = metaDefs;
                tbInfo = CreateTB(createInfo);
            }
            else
            {
                tbInfo = UpdateTBMetaDefinitions(metaDefs);
            }
        }
    }
}
