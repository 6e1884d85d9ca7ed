using System;
using System.Collections.Generic;
using System.Threading;

namespace RentaZo.Translation
{
    /// <summary>
    /// The only thing it does is that it collects requests for activated target language spelling checkers for translation controls,
    /// and it manages their references, so it will be creates for the grid (and the 'party' using it), and then destroyed (because there's
    /// no one using it).
    /// </summary>
    public class ActiveSpellingServices
    {
        /// <summary>
        /// One process-wide registry. Providers are keyed by target language code, so every control
        /// with the same target language shares one provider.
        /// </summary>
        public static ActiveSpellingServices Instance = new ActiveSpellingServices();

        public delegate bool ActiveProviderReadyDelegate(ActiveSpellingProvider provider);

        /// <summary>
        /// RefCount is the number of parties holding the provider. Zero means released, which makes
        /// it eligible for DestroyProviders(true).
        /// </summary>
        private class ActiveSpellingProviderBed
        {
            public ActiveSpellingProvider Provider;
            public int RefCount;
        }

        private Dictionary<string, ActiveSpellingProviderBed> langProviders =
            new Dictionary<string, ActiveSpellingProviderBed>();

        /// <summary>
        /// Runs on its own thread. The argument array order is fixed: control, delay in
        /// milliseconds, callback.
        /// </summary>
        private void spellingProviderFetcher(object o)
        {
            try
            {
                object[] oo = (object[]) o;
                TranslationControl control = (TranslationControl) oo[0];
                int delay = (int) oo[1];
                ActiveProviderReadyDelegate callback = (ActiveProviderReadyDelegate) oo[2];
                // Sleeps for the whole delay before the lookup, and the lookup itself can block
                // for about 20 seconds.
                Thread.Sleep(delay);
                ActiveSpellingProvider provider = this.getOrCreateLangProvider(control);
                try
                {
                    // The callback may receive null. Returning false hands back the reference
                    // taken by getOrCreateLangProvider; a null provider is not decremented here.
                    bool ret = callback(provider);
                    if (ret == false && provider != null)
                        this.ReleaseActiveSpellingProvider(control.Document.TargetLangCode);
                }
                catch (Exception ex)
                {
                    // If the callback throws, the error is logged and the reference stays counted.
                    Bridarix.Utils.Log.WriteError("Callback on party requesting active spelling provider throwed", ex);
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Error in spellingProviderFetcher thread function", ex);
            }
        }

        /// <summary>
        /// Returns the shared provider for the control's target language and counts one more user.
        /// The first request for a language creates the provider and waits for it to initialize.
        /// </summary>
        private ActiveSpellingProvider getOrCreateLangProvider(TranslationControl translationControl)
        {
            ActiveSpellingProvider provider = null;
            
            if (translationControl.Document == null)
            {
                return null;
            }

            string langCode = translationControl.Document.TargetLangCode;
            // The lock is held through the whole initialization wait, so other lookups and
            // releases block for that time.
            lock (this.langProviders)
            {
                if (langProviders.ContainsKey(langCode))
                {
                    // An existing entry is returned as it stands, even while it is still
                    // initializing or has failed; only the creating caller waits.
                    this.langProviders[langCode].RefCount++;
                    provider = this.langProviders[langCode].Provider;
                }
                else
                {
                    try
                    {
                        ActiveSpellingProviderBed psb = new ActiveSpellingProviderBed();
                        psb.Provider = new ActiveSpellingProvider(translationControl);
                        psb.RefCount = 1;
                        langProviders[langCode] = psb;
                        provider = psb.Provider;
                        // Polls every 200 ms while msecLeft >= 0. That is 101 checks (20000 / 200
                        // + 1), about 20.2 seconds at most.
                        int msecLeft = 20000;
                        while (provider.Initialized == false && msecLeft >= 0)
                        {
                            // Stops early if the document has closed or initialization has failed.
                            if (translationControl.Document == null || provider.InitializeFailed)
                                break;

                            Thread.Sleep(200);
                            msecLeft -= 200;
                        }
                        if (provider.Initialized == false)
                        {
                            if (translationControl.Document != null)
                            {
                                Bridarix.Utils.Log.WriteWarning("SpellingController could not be initialized.");
                            }

                            // A failed provider, or one for a closed document, is removed and
                            // disposed; one still initializing stays for later callers without this
                            // caller's count. This caller gets null.
                            if (provider.InitializeFailed || translationControl.Document == null)
                            {
                                this.langProviders.Remove(langCode);
                                psb.Provider.Dispose();
                            }
                            else
                            {
                                psb.RefCount--;
                            }
                            provider = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        Bridarix.Utils.Log.WriteError("Failed to create ActiveSpellingProvider for " + langCode, ex);
                    }
                }
            }

            // The document may have closed during the wait; in that case null is returned.
            if (translationControl.Document == null)
            {
                if (provider != null)
                    this.ReleaseActiveSpellingProvider(langCode);
                return null;
            }

            return provider;
        }

        public delegate void ActiveSpellSettingsChangedHandler(string langCode, bool clearCache);

        public static event ActiveSpellSettingsChangedHandler ActiveSpellSettingsChanged;
        public void RaiseActiveSpellSettingsChanged(string langCode, bool clearCache = false)
        {
            if (ActiveSpellSettingsChanged != null)
                ActiveSpellSettingsChanged(langCode, clearCache);
        }

        /// <param name="translationControl">The translation control the border pen is requested for</param>
        /// <param name="minDelayMsec">Minimum delay before callback raised</param>
        /// <param name="callback">The callback to invoke when the load is done. It should return true if it uses the supplied
        /// spelling spelling provider, and false if it doesn't and releases it. The caller must not mind the parameter being null.</param>
        public void GetActiveSpellingProvider(TranslationControl translationControl, int minDelayMsec, ActiveProviderReadyDelegate callback)
        {
            // Each request gets a new thread, so the caller never blocks on creation. The callback
            // runs on that thread, not on the caller's.
            Thread th = new Thread(this.spellingProviderFetcher);
            th.Start(new object[] { translationControl, minDelayMsec, callback });
        }

        /// <summary>
        /// Releases an active spelling provider when the GridEditController is detached.
        /// </summary>
        /// <param name="langCode">ISO 639-1 language code of language to release the spelling provider for.</param>
        /// <param name="wordToDrop">The editbox's word at caret.</param>
        /// <param name="clearCache">True if the editbox was deactivated (clear editbox cache).</param>
        public void ReleaseActiveSpellingProvider(string langCode, string wordToDrop = null, bool clearCache = false)
        {
            try
            {
                lock (this.langProviders)
                {
                    if (this.langProviders.ContainsKey(langCode))
                    {
                        // A dropped word takes precedence; clearCache applies only when wordToDrop
                        // is null.
                        if (wordToDrop != null)
                            this.langProviders[langCode].Provider.RemoveDataFromSpellingCache(wordToDrop);
                        else if (clearCache)
                            this.langProviders[langCode].Provider.ClearSpellingCache();
                        // Language codes without an entry are ignored.
                        this.langProviders[langCode].RefCount--;
                    }
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Failed to release provider for " + langCode, ex);
            }
        }

        /// <summary>
        /// Force spelling providers to destroy. (It used when language pair is changed)
        /// </summary>
        public void ForceDestroyProviders(List<string> langCodes)
        {
            try
            {
                lock (this.langProviders)
                {
                    foreach (string langCode in langCodes)
                    {
                        if (this.langProviders.ContainsKey(langCode))
                        {
                            try
                            {
                                // The provider is disposed whatever its RefCount, so holders may
                                // keep a disposed provider.
                                this.langProviders[langCode].Provider.Dispose();
                                // If Dispose throws, Remove is not reached and the entry stays in
                                // the map.
                                this.langProviders.Remove(langCode);
                            }
                            catch (Exception ex)
                            {
                                Bridarix.Utils.Log.WriteError("Failed to dispose spelling provider for " + langCode, ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Failed to destroy specified providers (ForceDestroyProviders)", ex);
            }
        }

        /// <summary>
        /// Destroy released active spelling providers.
        /// </summary>
        /// <param name="onlyReleasedOnes">Destroy only released ones. Otherwise, also the referenced ones.</param>
        public void DestroyProviders(bool onlyReleasedOnes)
        {
            try
            {
                lock (this.langProviders)
                {
                    // Keys are collected first because removing from a Dictionary while
                    // enumerating its Keys throws.
                    List<string> toRemove = new List<string>();
                    foreach (string langCode in this.langProviders.Keys)
                    {
                        if (this.langProviders[langCode].RefCount == 0 || !onlyReleasedOnes)
                        {
                            toRemove.Add(langCode);

                        }
                    }
                    foreach (string langCode in toRemove)
                    {
                        try
                        {
                            this.langProviders[langCode].Provider.Dispose();
                            this.langProviders.Remove(langCode);
                        }
                        catch (Exception ex)
                        {
                            Bridarix.Utils.Log.WriteError("Failed to dispose spelling provider for " + langCode, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Failed to destroy released providers", ex);
            }
        }
    }
}
