/*
 * Machine translation engine bound to one language pair. It keeps the source and target codes and
 * the PluginManager it was built with. Each call to CreateLookupSession or
 * CreateStoreTranslationSession returns a new FenneViaSession made from those same three values,
 * so every session shares one PluginManager and sees its current settings.
 */
using System.Drawing;
using System.Reflection;
using RentaZo.FenneVia.Core;
using RentaZo.MTInterfaces;

namespace RentaZo.FenneVia;

public class FenneViaEngine : EngineBase
{
    private readonly string sourceLanguage;
    private readonly string targetLanguage;
    private readonly PluginManager plugin;

    public FenneViaEngine(string sourceLanguage, string targetLanguage, PluginManager plugin)
    {
        this.sourceLanguage = sourceLanguage;
        this.targetLanguage = targetLanguage;
        this.plugin = plugin;
    }

    public override ISession CreateLookupSession()
    {
        return new FenneViaSession(sourceLanguage, targetLanguage, plugin);
    }

    public override void SetProperty(string name, string value)
    {
    }

    public override Image SmallIcon
    {
        get
        {
            // Decodes the embedded bitmap resource again on each get, so every read returns a new
            // Image.
            return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.FenneVia.Icon.bmp"));
        }
    }

    public override bool SupportsFuzzyCorrection
    {
        get { return false; }
    }

    public override ISessionForStoringTranslations CreateStoreTranslationSession()
    {
        return new FenneViaSession(sourceLanguage, targetLanguage, plugin);
    }

    public override void Dispose()
    {
    }
}
