/*
 * Caches the most recent FontSubstitutionData delivered by the base class's callbacks for the
 * "FontSubstitution" resource and hands it out through Data.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.LightResources;
using RentaZo.Common.WCFCommunication;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.Controls.FontSubstitution
{
    public class FontSubstitutionSettingsManager : ResourceInProjectManager<FontSubstitutionData>
    {
        private FontSubstitutionData fontSubSettings;

        public FontSubstitutionSettingsManager(ProjectResourceRegistry fontSubResources)
            : base("FontSubstitution") { }

        /// <summary>
        /// Every callback ignores objectId and index: the last data delivered wins, and closing all
        /// resources or losing any one clears the cache.
        /// </summary>
        protected override void onAllResourcesClosed()
        {
            fontSubSettings = null;
        }

        protected override void onNewResourceAvailable(string objectId, FontSubstitutionData data)
        {
            fontSubSettings = data;
        }

        protected override void onResourceDataUpdated(string objectId, int index, FontSubstitutionData data)
        {
            fontSubSettings = data;
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            fontSubSettings = null;
        }

        /// <summary>
        /// Falls back to FontSubstitutionData.CreateEmptyData() while nothing is cached, so callers
        /// are not handed the null cache.
        /// </summary>
        public FontSubstitutionData Data
        {
            get { return this.fontSubSettings ?? FontSubstitutionData.CreateEmptyData(); }
        }
    }
}
