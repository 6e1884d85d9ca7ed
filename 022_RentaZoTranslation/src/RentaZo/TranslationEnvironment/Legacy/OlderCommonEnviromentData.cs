using System.Runtime.CompilerServices;

namespace RentaZo.TranslationEnvironment.Legacy
{
    /// <summary>
    /// The older TranslationEnvironmentManager (183) hands its CommonEnviromentData (this namespace's, with the TM and
    /// termbase managers) to every TranslationEnvironment, whose CommonData is the current RentaZo.TranslationEnvironment
    /// one. Written from those calls: one current data per older one, shared by all its environments as the older
    /// instance was, with the values they read (IsMultilingual, GoodMatchThreshold, UserName) brought over on each call.
    /// </summary>
    internal static class OlderCommonEnviromentData
    {
        private static readonly ConditionalWeakTable<CommonEnviromentData, RentaZo.TranslationEnvironment.CommonEnviromentData> current =
            new ConditionalWeakTable<CommonEnviromentData, RentaZo.TranslationEnvironment.CommonEnviromentData>();

        public static RentaZo.TranslationEnvironment.CommonEnviromentData Current(this CommonEnviromentData data)
        {
            var shared = current.GetValue(data, _ => new RentaZo.TranslationEnvironment.CommonEnviromentData());
            shared.IsMultilingual = data.IsMultilingual;
            shared.GoodMatchThreshold = data.GoodMatchThreshold;
            shared.UserName = data.UserName;
            return shared;
        }
    }
}
