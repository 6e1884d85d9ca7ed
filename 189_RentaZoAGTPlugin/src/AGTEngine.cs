/*
 * Represents one AGT translation engine for a single language pair, built from an HTTP client
 * factory and the plugin settings. The constructor builds one API client from the service URLs and
 * API key, and every rich lookup session this engine creates shares that client.
 * CreateRichLookupSession picks a serializer factory and a translation parser factory from the
 * configured text type and passes them, with the language codes and settings, to a new
 * AGTRichSession. Plain lookup, storing translations and SetProperty are not supported and throw.
 */
using RentaZo.AGTPlugin.ApiClient;
using RentaZo.AGTPlugin.Logic;
using RentaZo.AGTPlugin.Logic.Parsers;
using RentaZo.AGTPlugin.Logic.Serializers;
using RentaZo.AGTPlugin.Logic.Validation;
using RentaZo.AGTPlugin.Settings;
using RentaZo.MTInterfaces;
using System;
using System.Net.Http;
using System.Reflection;

namespace RentaZo.AGTPlugin
{
    internal class AGTEngine : EngineBase
    {
        private readonly string sourceLangCode;
        private readonly string targetLangCode;
        private readonly AGTPluginSettings settings;
        private readonly IAGTApiClient apiClient;

        public AGTEngine(
            IHttpClientFactory httpClientFactory,
            string sourceLangCode,
            string targetLangCode,
            AGTPluginSettings settings)
        {
            this.sourceLangCode = sourceLangCode;
            this.targetLangCode = targetLangCode;
            this.settings = settings;
            // Created once per engine, so every session from this engine shares the client
            // configured here.
            this.apiClient = new AGTApiClient(
                httpClientFactory,
                settings.GeneralSettings.CustomServiceUrl,
                settings.GeneralSettings.RegionServiceUrl,
                settings.SecureSettings.ApiKey);
        }

        public override System.Drawing.Image SmallIcon
        {
            get
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // The resource name must match the embedded file's namespace-qualified name. If it
                // does not, GetManifestResourceStream returns null and Image.FromStream fails.
                System.IO.Stream stream = assembly.GetManifestResourceStream("RentaZo.AGTPlugin.logo-48.png");
                return System.Drawing.Image.FromStream(stream);
            }
        }

        public override bool SupportsFuzzyCorrection => false;

        public override ISession CreateLookupSession()
        {
            throw new NotSupportedException();
        }

        public override IRichSession CreateRichLookupSession()
        {
            // Both switches read the same setting, so the serializer that builds requests and the
            // parser that reads replies agree on the text format. A text type other than Plain or
            // XmlChunk throws before any session is made.
            ISegmentSerializerFactory serializerFactory = settings.GeneralSettings.TextType switch
            {
                ApiEntities.TextType.Plain => new PlainTextSerializerFactory(),
                ApiEntities.TextType.XmlChunk => new XmlChunkSerializerFactory(),
                _ => throw new NotSupportedException($"{settings.GeneralSettings.TextType} text type is not supported.")
            };

            IITranslationParserFactory parserFactory = settings.GeneralSettings.TextType switch
            {
                ApiEntities.TextType.Plain => new Logic.Parsers.PlainText.PlainTextITranslationParserFactory(),
                ApiEntities.TextType.XmlChunk => new Logic.Parsers.XmlChunk.XmlChunkITranslationParserFactory(),
                _ => throw new NotSupportedException($"{settings.GeneralSettings.TextType} text type is not supported.")
            };

            // The serializer factory chosen above decides how each bundle's source is turned into
            // a source unit for the request.
            SourceUnitBuilder sourceUnitBuilder = new SourceUnitBuilder(serializerFactory);
            TranslationValidator translationValidator = new TranslationValidator();

            // Each call returns a new session, but the API client and settings are the engine's
            // own instances, passed through unchanged.
            return new AGTRichSession(
                sourceLangCode,
                targetLangCode,
                sourceUnitBuilder,
                apiClient,
                translationValidator,
                parserFactory,
                settings
            );
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
            // do nothing
        }

        public override void SetProperty(string name, string value)
        {
            throw new NotSupportedException();
        }
    }
}
