/*
 * Pairs MT settings data with the reference of the resource it came from. The data can be swapped
 * later, but the reference is fixed at construction.
 */
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.MT.Managers.MTSettings
{
    public class MTSettingsDataWithResourceRef
    {
        public MTSettingsData MTSettingsData { get; set; }
        public ResourceRef ResourceRef { get; private set; }

        public MTSettingsDataWithResourceRef(MTSettingsData mtSettingsData, ResourceRef resourceRef)
        {
            MTSettingsData = mtSettingsData;
            ResourceRef = resourceRef;
        }
    }
}
