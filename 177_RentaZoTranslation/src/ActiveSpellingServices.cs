using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading;
using RentaZo.Common;
using Log = Bridarix.Utils.Log;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// Thread-safe store of ActiveSpellingProviders, shared per language and reference counted.
	/// </summary>
	public class ActiveSpellingServices
	{
		/// <summary>
		/// This is an internal class for ASPs with thread references count
		/// </summary>
		class ActiveSpellingProviderBed
		{
			#region Contents

			/// <summary>
			/// RefCount is the number of current users of Provider. A bed whose count is 0 stays
			/// stored until DestroyProviders removes it.
			/// </summary>
			public ActiveSpellingProvider Provider;
			public int RefCount;

			#endregion
		}

		/// <summary>
		/// Dictionary lang-code=>ActiveSpellingProvider
		/// </summary>
		Dictionary<string, ActiveSpellingProviderBed> langProviders = new Dictionary<string, ActiveSpellingProviderBed>();

		public static ActiveSpellingServices Instance = new ActiveSpellingServices();

		public delegate void ActiveSpellSettingsChangedHandler(string langCode);
		public static event ActiveSpellSettingsChangedHandler ActiveSpellSettingsChanged;

		/// <summary>
		/// Notifies the subscribers that the spelling settings of the given language have changed.
		/// </summary>
		public void RaiseActiveSpellSettingsChanged(string langCode)
		{
			if (ActiveSpellSettingsChanged != null)
				ActiveSpellSettingsChanged(langCode);
		}

		/// <summary>
		/// Runs on its own thread. o must be an object array of language code, TranslationDocument,
		/// delay in milliseconds and callback, in that order, as packed by
		/// GetActiveSpellingProvider.
		/// </summary>
		void spellingProviderFetcher(Object o)
		{
			try
			{
				object[] parms = (object[])o;
				string langCode = (string)parms[0];
				TranslationDocument tdoc = (TranslationDocument)parms[1];
				int minDelayMsec = (int)parms[2];
				ActiveProviderReadyDelegate callback = (ActiveProviderReadyDelegate)parms[3];

				Thread.Sleep(minDelayMsec);

				ActiveSpellingProvider provider;

				// The lock is held through creation and the callback, so requests for all
				// languages are served one at a time. The callback must not wait for another
				// thread that takes this lock.
				lock (langProviders)
				{
					// See if we have this provider already
					provider = null;
					if (langProviders.ContainsKey(langCode))
					{
						langProviders[langCode].RefCount++;
						provider = langProviders[langCode].Provider;
					}
					else
					{
						// We didn't have a provider for this so we create one
						ActiveSpellingProviderBed bed = new ActiveSpellingProviderBed();
						try
						{
							bed.Provider = new ActiveSpellingProvider(langCode, tdoc);
							// A provider that failed to initialize is not stored, so a later
							// request tries again. The callback then receives null.
							if (!bed.Provider.SpellingControllerSuccessfullyInitialized)
							{
								Log.WriteError("Failed to create ActiveSpellingProvider for " + langCode);
							}
							else
							{
								bed.RefCount = 1;
								langProviders[langCode] = bed;
								provider = bed.Provider;

								Thread.Sleep(200);
							}
						}
						catch (Exception e)
						{
							Log.WriteError("Failed to create ActiveSpellingProvider for " + langCode, e);
						}
					}

					try
					{
						// The count was already raised for this caller, and returning false gives
						// it back. A null provider was never counted.
						bool needsRelease = callback(provider);
						if ((!needsRelease) && (provider != null))
						{
							// We didn't need it...
							langProviders[langCode].RefCount--;
						}
					}
					catch (Exception ex)
					{
						Log.WriteError("Callback on party requesting active spelling provider throwed", ex);
					}
				}
			}
			catch (Exception e)
			{
				Log.WriteError("Error in spellingProviderFetcher thread function", e);
			}
		}

		public void GetActiveSpellingProvider(string langCode, TranslationDocument tdoc, int minDelayMsec, ActiveProviderReadyDelegate callback)
		{
			// Each request starts a new thread, so the callback runs on that thread, not on the
			// caller's.
			Thread thread = new Thread(new ParameterizedThreadStart(spellingProviderFetcher));
			thread.Start(new object[] { langCode, tdoc, minDelayMsec, callback });
		}
		/// <summary>
		/// The callback returns a bool telling whether it needed the active spell provider: if it didn't, we decrease its refcount
		/// </summary>
		public delegate bool ActiveProviderReadyDelegate(ActiveSpellingProvider provider);

		/// <summary>
		/// You are no more interested in using the ActiveSpellingProvider associated with the given langcode
		/// </summary>
		public void ReleaseActiveSpellingProvider(string langCode)
		{
			try
			{
				lock (langProviders)
				{
					// An unknown language code throws here, and the exception is only logged.
					langProviders[langCode].RefCount--;
				}
			}
			catch (Exception ex)
			{
				Log.WriteError("Failed to release provider for " + langCode, ex);
			}
		}

		/// <summary>
		/// This is called when new dictionaries are very likely installed.
		/// Before the caller installs the dicts, call this method to make sure the ActiveSpellingProviders of the implicated languages will be created later
		/// </summary>
		public void ForceDestroyProviders(List<string> langCodes)
		{
			try
			{
				lock (langProviders)
				{
					foreach (string langCode in langCodes)
					{
						try
						{
							// Providers are disposed and removed whatever their RefCount, so the
							// next request for the language creates a new one.
							langProviders[langCode].Provider.Dispose();
							langProviders.Remove(langCode);
						}
						catch (Exception ex)
						{
							Log.WriteError("Failed to dispose spelling provider for " + langCode, ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.WriteError("Failed to destroy specified providers (ForceDestroyProviders)", ex);
			}
		}

		public void DestroyProviders(bool onlyReleasedOnes)
		{
			try
			{
				lock (langProviders)
				{
					// Find all release providers
					List<string> destroyLangs = new List<string>();
					// Keys are gathered first because the dictionary cannot be changed while it is
					// being enumerated.
					foreach (string langCode in langProviders.Keys)
					{
						if (langProviders[langCode].RefCount == 0 || (!onlyReleasedOnes))
						{
							destroyLangs.Add(langCode);
						}
					}

					// Destroy them
					foreach (string langCode in destroyLangs)
					{
						try
						{
							langProviders[langCode].Provider.Dispose();
							langProviders.Remove(langCode);
						}
						catch (Exception ex)
						{
							Log.WriteError("Failed to dispose spelling provider for " + langCode, ex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.WriteError("Failed to destroy released providers", ex);
			}
		}
	}
}
