/*
 * Holds one process-wide IProjectTermbaseManager in a static field; TermbaseManager returns null
 * until SetTermbaseManager is called, and each call replaces it.
 */
namespace RentaZo.Termbase.Common
{
    public static class ProjectTermbaseServiceManager
    {
        private static IProjectTermbaseManager termbaseManager;

        public static void SetTermbaseManager(IProjectTermbaseManager t)
        {
            termbaseManager = t;
        }

        public static IProjectTermbaseManager TermbaseManager
        {
            get { return termbaseManager; }
        }
    }
}
