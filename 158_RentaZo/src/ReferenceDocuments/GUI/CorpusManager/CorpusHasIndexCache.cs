namespace RentaZo.ReferenceDocuments.GUI.CorpusManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Caches entries checking corpus language indexes, including which corpus, which source and target language, 
    /// and whether mono-lingual entries are allowed.
    /// Entries are evicted after a period of time has passed.
    /// 
    /// When a Corpus Lookup is called on many segments in a resource then it can result in a lot of 
    /// costly SQL queries that check for index existence.
    /// This may increase as new corpora are added in rentaZo (DB Reference Library only allows a single corpus).
    /// We can't rely on an existing mechanism like corpus selections and their access timeouts to invalidate entries,
    /// because the timestamps needed may not be accessible to the client.
    /// If the client side tells us that a corpus is chosen to be accessed then action would have to be taken to evict caches 
    /// very quickly, and it doesn't sound too wise.
    /// 
    /// This cache solves this io overhead by not making a call more than once in a certain timeframe, and by assuming that
    /// once a call has been made its corresponding answer will stay the same for a while.
    /// The corpus management features in rentaZo don't work in a way to actually invalidate a corpus or its indexes,
    /// the two methods used by customers for now are renaming the tmx file for a corpus and re-uploading it, and using
    /// the UpdateCorpus API call, as documented in our Wiki.
    /// 
    /// Because this cache is merely used to decrease io and never changes results we don't have to let updating logic
    /// invalidate an entry.
    /// </summary>
    class CorpusHasIndexCache
    {
        struct CachedHasIndex
        {
            public DateTime Timestamp;
            public bool HasIndex;
        }

        // All access to _cache should be through the lock below.
        Dictionary<string, CachedHasIndex> _cache = new Dictionary<string, CachedHasIndex>();
        private readonly TimeSpan cacheValid;

        public CorpusHasIndexCache(TimeSpan entryValidityTimeSpan)
        {
            this.cacheValid = entryValidityTimeSpan;
        }

        private string getKey(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed)
        {
            // Guid formats as 36 hyphenated characters and the bool as "True" or "False", with
            // nothing between fields, so a Guid plus "en", "de" and true gives "<guid>endeTrue".
            return string.Format("{0}{1}{2}{3}",
                corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
        }

        /// <summary>
        /// If true is returned then a valid cached entry was found and the out parameter contains
        /// the cached value.
        /// </summary>
        public bool TryGet(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed, out bool value)
        {
            // Dictionary is not thread-safe, so reads lock the same SyncRoot that Store uses.
            lock (((System.Collections.ICollection)_cache).SyncRoot)
            {
                // The out parameter must be assigned on every path, so misses report false.
                value = false;
                var key = this.getKey(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed);
                if (!_cache.ContainsKey(key))
                        {
                    return false;
                }
                var item = _cache[key];
                // An entry exactly cacheValid old still counts as valid; a zero span gives a hit
                // only while DateTime.Now has not advanced, and a negative span never hits.
                // Expired entries are not removed, they stay until Store writes the same key.
                if (DateTime.Now - item.Timestamp > this.cacheValid)
                {
                    return false;
                }
                value = item.HasIndex;
                return true;
            }
        }

        public void Store(Guid corpusGuid, string srcLangCode, string trgLangCode, bool monoLingAllowed, bool value)
        {
            lock (((System.Collections.ICollection)_cache).SyncRoot)
            {
                // Overwrites any existing entry and restarts its validity period.
                _cache[this.getKey(corpusGuid, srcLangCode, trgLangCode, monoLingAllowed)] =
                    new CachedHasIndex { HasIndex = value, Timestamp = DateTime.Now };
            }
        }
    }
}
