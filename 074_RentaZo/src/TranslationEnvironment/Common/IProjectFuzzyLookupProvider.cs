using RentaZo.Common;
using RentaZo.Common.Project;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Exact lookup for QA against the project's translation memories. Dispose it when the QA pass
    /// is done, because it implements IDisposable.
    /// </summary>
    public interface IProjectFuzzyLookupProvider : IDisposable
    { 
        /// <summary>
        /// Quick exact lookup for QA purposes.
        /// </summary>
        List<FuzzyResultExtract>[] BatchLookupExact(BatchLookupItem[] lookupItems,
            LanguagePair langPair);

    }
}
