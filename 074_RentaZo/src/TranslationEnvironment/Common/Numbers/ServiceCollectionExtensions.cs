/*
 * Registers the number recognizer's services with the dependency injection container and returns
 * the same collection so calls can be chained.
 */
using RentaZo.TranslationEnvironment.Common.Numbers;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddNumberRecognizerServices(this IServiceCollection serviceCollection)
        {
            // Singleton number recognizer regexes
            serviceCollection.AddSingleton<INumberRecognizerRegexes, NumberRecognizerRegexesForLookup>();

            // New instances
            serviceCollection.AddTransient<ISegmentByTagSplitter, SegmentByTagSplitter>();
            // Transient, so each resolution gets its own repetition set and numbers seen in one
            // run are not counted as repeats in another.
            serviceCollection.AddTransient<INumberRecognizerRepetitionChecker, NumberRecognizerRepetitionChecker>();
            // Registered as a singleton, so one instance serves every resolution.
            serviceCollection.AddSingleton<IWordInNumberRecognizer, WordInNumberRecognizer>();
            serviceCollection.AddTransient<IMatchToNumberHitMaker, MatchToNumberHitMaker>();
            serviceCollection.AddTransient<INumberHitDeterminator, NumberHitDeterminator>();
            serviceCollection.AddTransient<INumberTypeCorrector, NumberTypeCorrector>();
            // NumberTypeCorrector receives this date determinator through its constructor.
            serviceCollection.AddTransient<ITextCanBeDateDeterminator, TextCanBeDateDeterminator>();
            serviceCollection.AddTransient<ICcjkChecker, CcjkChecker>();
            serviceCollection.AddTransient<INumberHitExtractor, NumberHitExtractor>();
            serviceCollection.AddTransient<INumberRecognizerFactory, NumberRecognizerFactory>();

            return serviceCollection;
        }
    }
}
