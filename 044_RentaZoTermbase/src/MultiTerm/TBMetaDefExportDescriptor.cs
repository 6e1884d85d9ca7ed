/*
 * Pairs a termbase meta definition with its MTMetaDef counterpart; both are fixed at construction
 * because their setters are private.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.MultiTerm
{
    public class TBMetaDefExportDescriptor
    {
        public TBMetaDefinition TbMetaDefinition { get; private set; }
        public MTMetaDef MtMetaDef { get; private set; }

        public TBMetaDefExportDescriptor(TBMetaDefinition tbMetaDefinition,
            MTMetaDef mtMetaDef)
        {
            TbMetaDefinition = tbMetaDefinition;
            MtMetaDef = mtMetaDef;
        }
    }

}
