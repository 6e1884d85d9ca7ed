using RentaZo.TMInterfaces;

namespace RentaZo.WordfastTMPlugin
{
  // An engine instance is created once for each pair of languages,
  // and then cached (see PluginManagerBase). Engines are responsivle for
  // accessing the (then local) resource they use in a multi-thread-safe way.
  public class WordfastTMEngine : EngineBase
  {
    private readonly string srcLangCode;
    private readonly string trgLangCode;

    /// <summary>
    /// Language codes are stored unchanged and passed to every session this engine creates.
    /// </summary>
    public WordfastTMEngine(string srcLangCode, string trgLangCode)
    {
      this.srcLangCode = srcLangCode;
      this.trgLangCode = trgLangCode;
    }

    /// <summary>
    /// Each call returns an independent session; any sharing across threads has to happen above the
    /// session level.
    /// </summary>
    public override ISession CreateSession()
    {
      return new WordfastTMSession(srcLangCode, trgLangCode);
    }

    public override void Dispose()
    {
      // This is only called when all sessions have been disposed of.
      // Any non-session level resources should be released here.
    }
  }
}
