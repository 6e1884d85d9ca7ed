using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Common;
using RentaZo.Framework;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.MT.Helpers;
using Log = Bridarix.Utils.Log;
// The lookup takes the current core segments, which the plug-in sessions are handed (MTLookupHelper).
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
	/// <summary>
	/// This class manages the MT engines in a server project.
	/// </summary>
	public class ServerMTManager
	{
		#region fields
		private bool disposed = false;
		MTPluginInfo pluginInfo;
		/// <summary>
		/// Keyed by source plus target short name; a null value records a pair already checked and
		/// found unsupported, so it is not checked again.
		/// </summary>
		SortedList<string, MTInfo> ActiveEngines;
		#endregion

		/// <summary>
		/// The current MT plug-in info.
		/// </summary>
		public MTPluginInfo Director
		{
			get
			{
				return this.pluginInfo;
			}
		}

		/// <summary>
		/// Constructor: creates the list of active engines.
		/// </summary>
		public ServerMTManager()
		{
			this.ActiveEngines = new SortedList<string, MTInfo>();
		}


		/// <summary>
		/// Finalizer.
		/// </summary>
		~ServerMTManager()
		{
			this.dispose(false);
		}
			
		/// <summary>
		/// Disposes the manager.
		/// </summary>
		public void Dispose()
		{
			this.dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// manual dispose
		/// </summary>
		/// <param name="disposing">if true, we're acutally disposing; if false, this is a finalizer</param>
		private void dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// dispense with managed objects here.
					if (this.pluginInfo != null)
					{
						((IModule)this.pluginInfo.Director).Cleanup();
					}
				}
			}

			// The flag is set even when the finalizer runs, so a later Dispose skips the plugin
			// Cleanup.
			this.disposed = true;
		}

		/// <summary>
		/// Initializes the current MT.
		/// </summary>		
		public void Init()
		{
			// Only a module that implements IPluginDirector becomes the plug-in; otherwise
			// pluginInfo stays null and every pair counts as unsupported.
			object mtInformation = ServerModuleManager.Instance.GetModule();

			if (mtInformation is IPluginDirector)
			{
				this.pluginInfo = new MTPluginInfo(mtInformation as IPluginDirector);				
			}
		}

		/// <summary>
		/// Init the engine for the given language pair.
		/// </summary>
		/// <param name="lp">the pair to look up in the current plug-in</param>
		/// <returns>true if the given language pair is supported</returns>
		public bool InitForLangPair(LanguagePair lp)
		{
			if (this.pluginInfo != null)
			{
				IPluginDirector pd = this.pluginInfo.Director;

				if (pd.IsLanguagePairSupported(lp.Source.LangCode, lp.Target.LangCode))
				{
					MTInfo mt = new MTInfo(this.pluginInfo);

					try
					{
						// If engine creation fails, the pair is stored as unsupported.
						mt.Engine = pd.CreateEngine(lp.Source.LangCode, lp.Target.LangCode);
					}
					catch (Exception)
					{
						// we ignore the exception and record the pair as unsupported.
						this.ActiveEngines.Add(this.GenerateKey(lp), null);
						return false;
					}

					mt.PluginName = pd.FriendlyName;
					mt.PluginID = pd.PluginID;

					// Add throws on a key that already exists, so this should only be called for
					// pairs not yet cached; GetSuitableEngine checks that first.
					this.ActiveEngines.Add(this.GenerateKey(lp), mt);
					
					return true;
				}
			}

			this.ActiveEngines.Add(this.GenerateKey(lp), null);
			
			return false;					
		}


		/// <summary>
		/// Disposes the active engines and clears the list of them.
		/// </summary>
        public void Cleanup()
        {
            this.Cancel();

            foreach (KeyValuePair<string, MTInfo> kvp in this.ActiveEngines)
            {
                if (kvp.Value != null)
                {
                    // Stored entries always hold a created engine.
                    kvp.Value.Engine.Dispose();
                }
            }

            this.ActiveEngines.Clear();
        }

		/// <summary>
		/// returns MTInfo if Engine knows the Language
		/// </summary>
		/// <param name="lp">the pair to look up in the current plug-in</param>
		/// <returns>the mt info, or null if it doesn't work for that language</returns>
		private MTInfo GetSuitableEngine(LanguagePair lp)
		{
			String key = this.GenerateKey(lp);

			MTInfo ret = null;

			if (this.ActiveEngines.ContainsKey(key))
			{
				ret = this.ActiveEngines[key];
			}
			else if (this.InitForLangPair(lp))
			{
				ret = this.ActiveEngines[key];
			}

			return ret;
		}


		/// <summary>
		/// Determines whether [is lang pair supported] [the specified lp].
		/// </summary>
		/// <param name="lp">the pair to look up in the current plug-in</param>
		/// <returns>true if this lang pair is supported by the corrent plug-in</returns>
		public bool IsLangPairSupported(LanguagePair lp)
		{
			return (this.GetSuitableEngine(lp) != null);
		}

		public MachineTranslatableHit[] Lookup(LanguagePair lp,
			Segment[] segm, Segment[] tmSource, Segment[] tmTarget, EventHandler LogWarning)
		{
			MTInfo mt = this.GetSuitableEngine(lp);

			TranslationResult[] result = null;

			// if no engine supports this lang pair, it doesn't return anything.
			if (mt == null)
			{
				return null;
			}

			using (ISession s = mt.Engine.CreateSession())
			{
				try
				{
					result = s.Lookup(segm, tmSource, tmTarget, null);
				}
				catch (MTException ex)
				{					
					if (LogWarning != null)
					{
						LogWarning(this, null);
					}
					// Only these two messages are passed on to the caller; every other failure is
					// reported through LogWarning and yields a null result.
					if (ex.Message == "Google MT timeout" || ex.Message == "Google MT blocking: empty result")
					{
						throw;
					}
				}
				catch (Exception)
				{					
					if (LogWarning != null)
					{
						LogWarning(this, null);
					}
				}
			}

			if (result == null)
			{
				return null;
			}

			MachineTranslatableHit[] machineTranslatableHits = new MachineTranslatableHit[result.Length];

			// Hits line up with segm by index; a null entry marks a segment that failed or has no
			// result.
			for (int i = 0; i < result.Length; i++)
			{
				if (result[i] != null && result[i].Exception == null)
				{
					machineTranslatableHits[i] = new MachineTranslatableHit(segm[i], result[i], mt.PluginName, mt.PluginID);
				}
				else
				{
					machineTranslatableHits[i] = null;
					Log.WriteWarning("MT lookup failed for a segment");
				}
			}

			return machineTranslatableHits;
		}

		/// <summary>
		/// Cancel. NO-OP
		/// </summary>
		public void Cancel()
		{
		}

		private string GenerateKey(LanguagePair lp)
		{
			// The names are joined with no separator, so two different pairs could give the same
			// key if their names run together the same way.
			string ret = lp.Source.LangCode + lp.Target.LangCode;
			return ret;
		}

		/// <summary >
		/// True if at least one plugin supports the given language pairs.
		///</summary>
		///<param name="languagePairs"></param>
		///<returns></returns>
		public bool AtLeastOneLanguagePairSupported(List<LanguagePair> languagePairs)
		{
			if (this.pluginInfo != null)
			{
				foreach (LanguagePair lp in languagePairs)
				{
					if (this.pluginInfo.Director.IsLanguagePairSupported(lp.Source.LangCode, lp.Target.LangCode))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
