/*
 * Declares a server-side MT manager that adds one thing to the wrapper's lookups and events: per
 * language pair configuration from settings data carrying a resource reference.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Managers;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using RentaZo.TranslationEnvironment.MT.Handlers;

namespace RentaZo.TranslationEnvironment.MT.Managers.Remote
{
    public interface IServerMTManager : IMTManagerWrapper
    {
        /// <summary>
        /// Create/replace MT for specified language pair.
        /// </summary>
        void Setup(LanguagePair languagePair, MTSettingsDataWithResourceRef data);
    }
}
