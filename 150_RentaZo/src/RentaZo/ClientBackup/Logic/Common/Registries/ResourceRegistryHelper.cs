/*
 * Reloads every resource registry and then the project list, each through a fresh registry
 * instance.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public static class ResourceRegistryHelper
    {
        public static void ReloadAllRegistries()
        {
            new TranslationMemoryRegistry().Reload();
            new TermBaseRegistry().Reload();
            new CorpusRegistry().Reload();
            new MuseRegistry().Reload();
            new LightResourceRegistry().Reload();
            new ProjectRegistry().Reload();
        }
    }
}
