/*
 * Keeps one process-wide searcher factory, set once, and passes each pair of language codes to it.
 * SetFactory rejects null and a second call; MakeSegmentSearcher before SetFactory throws
 * NullReferenceException.
 */
using System;

namespace RentaZo.CoreStructures
{
    public static class TheSegmentSearcherFactory
    {
        private static ISegmentSearcherFactory factory;

        public static void SetFactory(ISegmentSearcherFactory factory)
        {
            if (factory == null) throw new ArgumentNullException("factory");
            if (TheSegmentSearcherFactory.factory != null) throw new InvalidOperationException();
            TheSegmentSearcherFactory.factory = factory;
        }

        public static ISegmentSearcher MakeSegmentSearcher(string srcLangCode, string trgLangCode)
        {
            return factory.MakeSegmentSearcher(srcLangCode, trgLangCode);
        }
    }
}
