namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// If the server does not report which versions is it compatible with,
    /// we check it by sending it one dummy job. The dummy job will get
    /// the result that it's up to date if its major version is not lower
    /// that our current major version.
    /// 
    /// If the server is below our version, the job won't be scheduled, because
    /// its system activator won't be registered.
    /// 
    /// (If the server is way above us, job scheduling will fail, because the
    /// job itself isn't deserializabla by our client anymore.)
    /// </summary>
    public interface IServerNGTMCompatibilityChecker
    {
        /// <summary>
        /// Reports whether the server at the given URL can run jobs compatible with this client.
        /// </summary>
        bool IsServerNGTMCompatible(string serverURL);
    }
}
