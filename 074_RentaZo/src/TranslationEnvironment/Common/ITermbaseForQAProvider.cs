using RentaZo.CoreStructures;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// QA-only termbase access. It looks up only in the direction given and ignores source/target
    /// behaviour. It implements IDisposable, so the caller owns it after getting it from
    /// ITBLookupProvider.GetLookupProviderForQA.
    /// </summary>
    public interface ITermbaseForQAProvider: IDisposable
    {
        /// <summary>
        /// This property shows if there is a termbase that can be looked up.
        /// </summary>
        bool HasTermbase { get; }
        /// <summary>
        /// Batch lookups for QA, but ignores source/target behavior.
        /// (Lookup only in the provided direction.)
        /// </summary>
        List<TBHit>[] BatchLookup(TBBatchLookupItem[] items, TBLookupSettings settings);
    }
}
