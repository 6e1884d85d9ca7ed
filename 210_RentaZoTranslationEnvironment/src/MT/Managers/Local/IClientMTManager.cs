using System;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Managers;
using RentaZo.TranslationEnvironment.MT.Handlers;

namespace RentaZo.TranslationEnvironment.MT.Managers.Local
{
	/// <summary>
	/// A special integration component is needed to have MT in Editor Document Data. This component handles multiple
	/// translation directions with multiple MT wrappers, stores MT hits based on a segment hash code.
	/// </summary>
    public interface IClientMTManager : IMTManagerWrapper
    {
        /// <summary>
        ///		A client MT manager must be informed anew about changes in MT settings for a translation direction.
        ///		This method does it.
        /// </summary>
        /// <param name="languagePair">The language pipeline.</param>
        /// <param name="mtSettingsData">The MT settings for this languag pipeline.</param>
        /// <param name="resourceGuid">The guid of that resource which the settings come from. If it is null, then the settings
        ///		simply have no MT engines in them.</param>
        void Setup(LanguagePair languagePair, MTSettingsData mtSettingsData, Nullable<Guid> resourceGuid);
    }
}
