/*
 * Translates bundles of segments through the AGT service for one language pair. Both public entry
 * points first settle the request parameters, taking formality from the caller's dictionary or,
 * when none is given, from plugin settings, and then share one core path. A BundleSplitter sorts
 * the incoming bundles, and only those it marks for translation are sent, in a single request.
 * Each reply is parsed and validated before the splitter merges the remote results back into the
 * full result list. A failure while calling the service or reading its reply becomes one error
 * result per sent bundle instead of being thrown.
 */
using RentaZo.AGTPlugin.ApiClient;
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.AGTPlugin.Logic;
using RentaZo.AGTPlugin.Logic.Parsers;
using RentaZo.AGTPlugin.Logic.Validation;
using RentaZo.AGTPlugin.Settings;
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.AGTPlugin
{
    internal class AGTRichSession : IRichSession2
    {
        private readonly string sourceLangCode;
        private readonly string targetLangCode;
        private readonly ISourceUnitBuilder sourceUnitBuilder;
        private readonly IAGTApiClient apiClient;
        private readonly ITranslationValidator translationValidator;
        private readonly IITranslationParserFactory parserFactory;
        private readonly AGTPluginSettings settings;

        public AGTRichSession(
            string sourceLangCode,
            string targetLangCode,
            ISourceUnitBuilder sourceUnitBuilder,
            IAGTApiClient apiClient,
            ITranslationValidator translationValidator,
            IITranslationParserFactory parserFactory,
            AGTPluginSettings settings
            )
        {
            this.sourceLangCode = sourceLangCode;
            this.targetLangCode = targetLangCode;
            this.sourceUnitBuilder = sourceUnitBuilder;
            this.apiClient = apiClient;
            this.translationValidator = translationValidator;
            this.parserFactory = parserFactory;
            this.settings = settings;
        }

        public void Dispose()
        {
        }

        public async Task<IReadOnlyList<TranslationResult>> TranslateBundlesAsync(
            IReadOnlyList<TranslationBundle> bundles,
            IReadOnlyDictionary<string, string> parameters,
            CancellationToken cancellationToken)
        {
            AGTTranslationParameters agtTranslationParameters;

            // A non-null but empty dictionary does not fall back to settings. It yields default
            // parameters.
            if (parameters != null)
            {
                agtTranslationParameters = this.GetParameters(parameters);
            }
            else
            {
                // Backwards compatibility case: older API versions.
                agtTranslationParameters = this.GetParametersFromSettings();
            }

            IReadOnlyList<TranslationResult> result = await this.TranslateBundlesCoreAsync(bundles, agtTranslationParameters, cancellationToken);
            return result;
        }

        public async Task<IReadOnlyList<TranslationResult>> TranslateBundlesAsync(
            IReadOnlyList<TranslationBundle> bundles,
            CancellationToken cancellationToken)
        {
            IReadOnlyList<TranslationResult> result =
                await this.TranslateBundlesCoreAsync(bundles, this.GetParametersFromSettings(), cancellationToken);

            return result;
        }

        private async Task<IReadOnlyList<TranslationResult>> TranslateBundlesCoreAsync(
            IReadOnlyList<TranslationBundle> bundles,
            AGTTranslationParameters parameters,
            CancellationToken cancellationToken)
        {
            BundleSplitter bundleSplitter = new BundleSplitter();
            bundleSplitter.CategorizeSegments(bundles);

            // When the splitter marks nothing for translation, no request is made and the results
            // come only from the splitter.
            if (bundleSplitter.BundlesToTranslate.Any())
            {
                await TranslateWithAGTService(
                    bundleSplitter,
                    parameters,
                    cancellationToken
                );
            }

            IReadOnlyList<TranslationResult> results = bundleSplitter.GetAllResults();
            return results;
        }

        private async Task TranslateWithAGTService(
            BundleSplitter bundleSplitter,
            AGTTranslationParameters parameters,
            CancellationToken cancellationToken
            )
        {
            var translatedResults = new List<TranslationResult>();

            try
            {
                TranslateRequest agtTranslateRequest = BuildAGTRequest(
                    bundleSplitter.BundlesToTranslate,
                    parameters);

                TranslateResponse translateResponse = await apiClient.Translate(
                    agtTranslateRequest,
                    cancellationToken
                );

                // Replies are matched to bundles by position, so a count mismatch would misalign
                // them. It is treated as a failure and handled by the catch below.
                if (translateResponse.Translations.Count != agtTranslateRequest.SourceUnits.Count)
                {
                    throw new Exception($"AGT service returned {translateResponse.Translations.Count} results; expected {agtTranslateRequest.SourceUnits.Count}");
                }
                AddTranslations(bundleSplitter, translateResponse, translatedResults);
            }
            catch (Exception ex)
            {
                // Translations parsed before the failure are dropped, so the list holds exactly
                // one entry per bundle sent, each carrying the same message. An
                // OperationCanceledException raised through the token is caught here too and
                // reported the same way.
                translatedResults.Clear();
                for (int i = 0; i < bundleSplitter.BundlesToTranslate.Count; i++)
                {
                    var translationResult = new TranslationResult();
                    translationResult.Exception = new MTException(ex.Message, ex.Message, ex);
                    translatedResults.Add(translationResult);
                }
            }

            // Called after success and after a caught failure alike, so the splitter receives a
            // result for each bundle it marked.
            bundleSplitter.AddRemoteResults(translatedResults);
        }

        /// <summary>
        /// The index ix pairs the i-th reply with the i-th bundle sent, relying on the count check
        /// made before this call. A parse or validation exception escapes to the caller's catch and
        /// fails the whole batch.
        /// </summary>
        private void AddTranslations(BundleSplitter bundleSplitter, TranslateResponse agtResponse, List<TranslationResult> translatedResults)
        {
            ITranslationParser parser = this.parserFactory.CreateTranslationParser();

            for (int ix = 0; ix < agtResponse.Translations.Count; ix++)
            {
                TranslationPair agtTranslationPair = agtResponse.Translations[ix];
                TranslationBundle bundleToTranslate = bundleSplitter.BundlesToTranslate[ix];

                TranslationResult translationResult = parser.ParseTranslation(bundleToTranslate.Source, agtTranslationPair.TargetText);

                this.translationValidator.Validate(translationResult, bundleToTranslate.Source);
                translatedResults.Add(translationResult);
            }
        }

        /// <summary>
        /// Source units are added in the same order as the bundles, which the positional matching
        /// of replies depends on. A null Method setting is sent as an empty string.
        /// </summary>
        private TranslateRequest BuildAGTRequest(IReadOnlyList<TranslationBundle> bundlesToTranslate, AGTTranslationParameters parameters)
        {
            var translateRequest = new TranslateRequest()
            {
                SourceLang = this.sourceLangCode,
                TargetLang = this.targetLangCode,
                TextType = this.settings.GeneralSettings.TextType,
                Method = this.settings.GeneralSettings.Method ?? "",
                Formality = parameters.Formality
            };

            foreach (TranslationBundle bundleToTranslate in bundlesToTranslate)
            {
                var sourceUnit = sourceUnitBuilder.Build(bundleToTranslate);

                translateRequest.SourceUnits.Add(sourceUnit);
            }

            return translateRequest;
        }

        /// <summary>
        /// The Formality key is matched as the dictionary compares keys, while the value is parsed
        /// ignoring letter case. A missing key, or a value that names no member, leaves Formality
        /// at the enum's default. Enum.TryParse also accepts numeric strings.
        /// </summary>
        private AGTTranslationParameters GetParameters(IReadOnlyDictionary<string, string> parameters)
        {
            var agtTranslationParameters = new AGTTranslationParameters();
            if (parameters.TryGetValue("Formality", out string formalityParameterText))
            {
                if (Enum.TryParse(formalityParameterText, true, out FormalityParameter formalityParameter))
                {
                    agtTranslationParameters.Formality = formalityParameter;
                }
            }

            return agtTranslationParameters;
        }

        /// <summary>
        /// With no formality in settings, Formality keeps the enum's default, the same outcome as
        /// an empty parameter dictionary.
        /// </summary>
        private AGTTranslationParameters GetParametersFromSettings()
        {
            var agtTranslationParameters = new AGTTranslationParameters();
            if (this.settings.GeneralSettings.Formality.HasValue)
            {
                agtTranslationParameters.Formality = this.settings.GeneralSettings.Formality.Value;
            }

            return agtTranslationParameters;
        }
    }

}
