/*
 * Engine is the per-language-pair object the host gets from PluginDirector; it keeps the two
 * language codes and passes them to each new Session. It offers lookups only, and has no icon,
 * fuzzy correction, properties or resources to release.
 */
using System;
using System.Drawing;

using RentaZo.Common;
using RentaZo.MTInterfaces;
using Bridarix.Utils;

namespace RentaZo.ITranslate4MT
{
  /// <summary>
  /// Represents an iTranslate4 MT plugin engine.
  /// </summary>
  public class Engine : IEngine, IEngine2
  {
    private readonly string srcLang;
    private readonly string trgLang;

    internal Engine(string srcLang, string trgLang)
    {
      this.srcLang = srcLang;
      this.trgLang = trgLang;
    }

    #region IEngine Members

    public bool SupportsFuzzyCorrection
    {
      get { return false; }
    }

    public System.Drawing.Image SmallIcon
    {
      get { return null; }
    }

    public ISession CreateSession()
    {
      return new Session(srcLang, trgLang);
    }

    // The newer engine contract (IEngine2) the host calls: lookups only.
    public ISession CreateLookupSession() => CreateSession();
    /// <summary>
    /// Storing translations and rich lookups are not offered and throw NotSupportedException, in
    /// line with PluginDirector's StoringTranslationSupported returning false.
    /// </summary>
    public ISessionForStoringTranslations CreateStoreTranslationSession() => throw new NotSupportedException();
    public IRichSession CreateRichLookupSession() => throw new NotSupportedException();

    public void SetProperty(string name, string value)
    {
      // Do nothing.
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Do nothing.
    }

    #endregion
  }
}
