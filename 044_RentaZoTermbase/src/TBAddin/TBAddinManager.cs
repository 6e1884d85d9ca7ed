/*
 * Collects plugin directors from the module manager, marks each enabled unless the user disabled
 * it, and caches engines per language pair. Engines are created lazily on the first lookup for a
 * pair. Init must run before any lookup, because it creates both Directors and the engine cache. A
 * lookup, synchronous or on the thread pool, raises LookupStarted, queries each cached engine
 * through a disposable session, and raises HitsReady after every engine that returns results.
 * LookupEnded always follows. Enabling or disabling a plugin edits the cached per-pair lists in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.EuroTermBank;
using RentaZo.Framework;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;
using RentaZo.TBInterfaces;
using LanguagePair = RentaZo.Common.LanguagePair;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using ActiveObjectBase = RentaZo.TranslationEnvironment.AsyncLookupHandlerBase;

namespace RentaZo.Termbase.TBAddin.Legacy
{
	/// <summary>
	/// Singleton class that manages the discovery, initialization and lookups of user plugins on TBs (Term Bases).
	/// </summary>
	public class TBAddinManager : IDisposable
	{
		#region Singleton stuff

		private static TBAddinManager theInstance = new TBAddinManager();

		/// <summary>
		/// The singleton instance of the TBAddinManager.
		/// </summary>
		public static TBAddinManager Instance { get { return theInstance; } }

		private TBAddinManager() { }

		ReadOnlyCollection<TBAddinInfo> directors;
		public ReadOnlyCollection<TBAddinInfo> Directors { get { return directors; } }

		/// <summary>
		/// A null disabled list enables every plugin. Calling Init again replaces the engine cache,
		/// so previously created engines are no longer used.
		/// </summary>
		public void Init()
		{
			List<TBAddinInfo> directorsToInit = new List<TBAddinInfo>();

			IEnvironment env = new TBAddinEnvironment(UserApplicationData.Instance.CurrentUILanguage);

			IEnumerable<object> modules = ModuleManager.Instance.GetModules(null);
			foreach (object module in modules)
			{
				if (module is IPluginDirector)
				{
					IPluginDirector director = module as IPluginDirector;
					director.Environment = env;
					bool enabled = UserApplicationData.Instance.TBDisabledPlugins == null ||
						!UserApplicationData.Instance.TBDisabledPlugins.Contains(director.PluginID);
					TBAddinInfo info = new TBAddinInfo(director) { Enabled = enabled };
					directorsToInit.Add(info);
				}
			}
			this.directors = new ReadOnlyCollection<TBAddinInfo>(directorsToInit);
			// The comparer defines which pairs share one cache entry.
			this.activeEngines = new SortedList<LanguagePair, List<CreatedEngine>>(new LanguagePairComparer());
		}

		#endregion

		#region IDisposable stuff

		~TBAddinManager()
		{
			dispose(false);
		}

		public void Dispose()
		{
			dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposed = false;

		private void dispose(bool disposing)
		{
			if (!disposed)
			{
			}
			disposed = true;
		}

		#endregion

		#region Engine lookup stuff

		#region Events

		public event EventHandler LookupStarted;
		public delegate void HitsReadyDelegate(TerminologyHit[] TermHits, int lookupSessionId);
		/// <summary>
		/// The array carries every hit gathered so far in the lookup, not only the latest engine's.
		/// With engines returning 2 and then 3 results, HitsReady fires with 2 hits and then with
		/// 5.
		/// </summary>
		public event HitsReadyDelegate HitsReady;
		public delegate void LookupEndedDelegate(int lookupSessionId);
		public event LookupEndedDelegate LookupEnded;
		public event ActiveObjectBase.ProcessingErrorDelegate LookupError;

		private void onLookupStarted()
		{
			if (LookupStarted != null)
				LookupStarted(this, null);
		}

		private void onHitReady(TerminologyHit[] hits, int lookupSessionId)
		{
			if (HitsReady != null)
				HitsReady(hits, lookupSessionId);
		}

		private void onLookupEnded(int lookupSessionId)
		{
			if (LookupEnded != null)
				LookupEnded(lookupSessionId);
		}

		/// <summary>
		/// The error goes to the global ExceptionHandler first and then to LookupError subscribers.
		/// </summary>
		private void onLookupError(TBAddinException e)
		{
			ExceptionHandler.Instance.Process(e);
			if (LookupError != null)
				LookupError(e);
		}

		private void onLookupError(Exception e)
		{
			// Non-plugin exceptions are wrapped with a localized message and the original kept as
			// the inner exception, so subscribers receive one exception type.
			TBAddinException ex = new TBAddinException(RentaZoResourceManager.Instance.GetString("TBAddinManager.Lookup.UnknownError"), "Unknown error", e);
			onLookupError(ex);
		}

		#endregion

		#region Asynchronous lookup

		/// <summary>
		/// Returns at once; all lookup events for this call are raised on a thread-pool thread.
		/// </summary>
		public void AsyncLookup(LanguagePair lp, Segment segm, int lookupSessionId)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(doLookup),
				new LookupInfo(lp, segm, lookupSessionId));
		}

		public void Lookup(LanguagePair lp, Segment segm, int lookupSessionId)
		{
			doLookup(new LookupInfo(lp, segm, lookupSessionId));
		}

		private void doLookup(object obj)
		{
			// A wrong argument type returns before LookupStarted, so no events are raised at all.
			if (!(obj is LookupInfo))
				return;

			LookupInfo li = (LookupInfo)obj;
			onLookupStarted();
			try
			{
				List<CreatedEngine> engs = getEnginesForLanguages(li.lp);
				List<TerminologyHit> hits = new List<TerminologyHit>();
				foreach (CreatedEngine ceng in engs)
				{
					// Null engines can sit in the cache because creation results are stored
					// without a check, so they are skipped here.
					if (ceng.Engine != null)
					{
						TerminologyResult[] results = null;
						// A failing engine is reported and skipped; the remaining engines are
						// still queried.
						try
						{
							using (ISession session = ceng.Engine.CreateSession())
								results = session.Lookup(SegmentConverter.Convert(li.segm));
						}
						catch (TBAddinException ex)
						{
							onLookupError(ex);
							continue;
						}
						catch (Exception ex)
						{
							onLookupError(ex);
							continue;
						}

						if (results != null && results.Length > 0)
						{
							string directorName = ceng.info.Director.FriendlyName;
							string directorGuid = ceng.info.Director.PluginID;
							foreach (TerminologyResult tr in results)
							{
								hits.Add(new TerminologyHit(tr.ExternalId, SegmentConverter.Convert(tr.SourceTerm),
									SegmentConverter.Convert(tr.TargetTerm),
									tr.StartPosInSegment,
									tr.LengthInSegment,
									li.lp.Source.LangCode, tr.TargetLanguage,
									// (the XML: the current results but the TaaS one have none; the hit takes it last)
									directorName,
									directorGuid,
									tr.Confidence,
									tr.EntryLevelMetadata,
									tr.LanguageLevelMetadataSource, tr.LanguageLevelMetadataTarget,
									tr.TermLevelMetadataSource, tr.TermLevelMetadataTarget, tr.PrettyPrintHtml, tr.Color, null));
							}
							onHitReady(hits.ToArray(), li.lookupSessionId);
						}
					}
				}
			}
			finally
			{
				// LookupEnded is in finally, so it fires even when building the engine list
				// throws.
				onLookupEnded(li.lookupSessionId);
			}
		}

		#endregion

		#region Engine management

		SortedList<LanguagePair, List<CreatedEngine>> activeEngines;

		public void PluginEnabledStateChanged(TBAddinInfo info)
		{
			if (!info.Enabled)
			{
				removeFromActiveEngines(info);
			}
			else
			{
				addToActiveEngines(info);
			}
		}


		/// <summary>
		/// Returns a copy because enabling or disabling a plugin edits the cached lists in place
		/// while a lookup may be iterating. On a cache miss it builds a list for enabled directors
		/// that support the pair. A director whose CreateEngine throws is reported and left out of
		/// the cached list for that pair.
		/// </summary>
		private List<CreatedEngine> getEnginesForLanguages(LanguagePair lp)
		{
			List<CreatedEngine> engs;
			if (activeEngines.TryGetValue(lp, out engs))
				return new List<CreatedEngine>(engs); //clone delivered so that we fetch only current items - before the lookup


			List<CreatedEngine> newList = new List<CreatedEngine>();
			// These codes are passed by ref and shared across the loop. Once checkLanguageSupport
			// shortens them, say "de-AT" to "de", later directors are checked and created with the
			// shortened codes.
			string srcLang = lp.Source.LangCode;
			string trgLang = lp.Target.LangCode;
			foreach (TBAddinInfo info in Directors)
			{
				if (info.Enabled && checkLanguageSupport(info.Director, ref srcLang, ref trgLang))
				{
					IEngine eng = null;
					try
					{
						eng = info.Director.CreateEngine(srcLang, trgLang);
					}
					catch (TBAddinException ex)
					{
						onLookupError(ex);
						continue;
					}
					catch (Exception ex)
					{
						onLookupError(ex);
						continue;
					}

					CreatedEngine ceng = new CreatedEngine(info, eng);
					newList.Add(ceng);
				}
			}

			try
			{
				// If another thread cached the same pair meanwhile, Add throws ArgumentException;
				// that stored list wins and newList is dropped.
				activeEngines.Add(lp, newList);
			}
			catch (ArgumentException)
			{
				return new List<CreatedEngine>(activeEngines[lp]);
				//clone delivered so that we fetch only current items - after the lookup
			}
			return new List<CreatedEngine>(newList);
			//clone delivered so that we fetch only current items - after the lookup
		}

		/// <summary>
		/// Removes at most one entry per language pair, matched by reference to the same
		/// TBAddinInfo.
		/// </summary>
		private void removeFromActiveEngines(TBAddinInfo info)
		{
			foreach (KeyValuePair<LanguagePair, List<CreatedEngine>> kvp in activeEngines)
			{
				CreatedEngine removableEngine = null;
				foreach (CreatedEngine ce in kvp.Value)
				{
					if (ce.info == info)
					{
						removableEngine = ce;
						break;
					}
				}
				if (removableEngine != null)
					kvp.Value.Remove(removableEngine);
			}
		}

		/// <summary>
		/// Only pairs already in the cache get the new engine. The first CreateEngine failure
		/// returns at once, so pairs not yet visited stay without it.
		/// </summary>
		private void addToActiveEngines(TBAddinInfo info)
		{
			foreach (KeyValuePair<LanguagePair, List<CreatedEngine>> kvp in activeEngines)
			{
				string srcLang = kvp.Key.Source.LangCode;
				string trgLang = kvp.Key.Target.LangCode;
				if (checkLanguageSupport(info.Director, ref srcLang, ref trgLang))
				{
					IEngine eng = null;
					try
					{
						eng = info.Director.CreateEngine(srcLang, trgLang);
					}
					catch (TBAddinException ex)
					{
						ExceptionHandler.Instance.Process(ex);
						return;
					}
					catch (Exception ex)
					{
						ExceptionHandler.Instance.Process(ex);
						return;
					}

					CreatedEngine ceng = new CreatedEngine(info, eng);
					kvp.Value.Add(ceng);
				}
			}
		}

		#endregion

		#region ETB specific methods

		/// <summary>
		/// Picks the first ETB director in Directors, whether enabled or not; returns null when
		/// none exists.
		/// </summary>
		public ManualLookupControl GetETBManualLookupControl(bool searchInTerm, string searchTerm)
		{
			foreach (TBAddinInfo tai in Directors)
			{
				if (tai.Director is ETBDirector)
					return ((ETBDirector)tai.Director).GetManualLookupControl(searchInTerm, searchTerm);
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Tries the full codes first, then cuts each side at its first '-'. A cut part unknown to
		/// LanguageCodeMapper fails at once. For example, "en-US"/"de-DE" unsupported but "en"/"de"
		/// supported returns true and rewrites both ref arguments to "en" and "de". A code without
		/// '-' stays as given.
		/// </summary>
		private bool checkLanguageSupport(IPluginDirector director, ref string srcLang, ref string trgLang)
		{
			if (director.IsLanguagePairSupported(srcLang, trgLang))
				return true;

			string source = srcLang;
			string target = trgLang;

			//if source language is a dialect
			//try to set the engine with shortened version: if exists, convert to this format
			if (srcLang.IndexOf('-') != -1)
			{
				source = srcLang.Substring(0, srcLang.IndexOf('-'));
				if (Bridarix.Utils.LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(source) == null)
					return false;
			}

			//if target language is a dialect
			//try to set the engine with shortened version: if exists, convert to this format
			if (trgLang.IndexOf('-') != -1)
			{
				target = trgLang.Substring(0, trgLang.IndexOf('-'));
				if (Bridarix.Utils.LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(target) == null)
					return false;
			}

			if (director.IsLanguagePairSupported(source, target))
			{
				srcLang = source;
				trgLang = target;
				return true;
			}
			return false;
		}
	}
	#endregion
}
