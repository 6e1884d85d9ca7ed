/*
 * Builds one SourceUnit from the contents of a TranslationBundle.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic
{
    interface ISourceUnitBuilder
    {
        SourceUnit Build(TranslationBundle bundle);
    }
}
