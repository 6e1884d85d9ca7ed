using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.GCInterfaces;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	/// <summary>
	/// The grammar checker plug-ins (no part held this manager; written from its callers): the modules that are
	/// GCInterfaces plug-in directors, each with one engine per language, made when the language is first checked.
	/// A text is checked by every enabled plug-in that supports its language, one session per check.
	/// </summary>
	public class GCManager
	{
		private static readonly Lazy<GCManager> instance = new Lazy<GCManager>(() => new GCManager(), LazyThreadSafetyMode.ExecutionAndPublication);

		private readonly List<GCPluginInfo> plugins = new List<GCPluginInfo>();
		// Per language code, the engines of the plug-ins that support it.
		private readonly Dictionary<string, List<GCEngineInfo>> engines = new Dictionary<string, List<GCEngineInfo>>();

		public static GCManager Instance => instance.Value;

		private GCManager()
		{
			var env = new GCEnvironment(UserApplicationData.Instance.CurrentUILanguage);
			foreach (var m in ModuleManager.Instance.GetModules(null))
			{
				if (m is IPluginDirector director)
				{
					director.Environment = env;
					plugins.Add(new GCPluginInfo(director) { Enabled = ((IModuleEx)director).PluginEnabled });
				}
			}
		}

		/// <summary>The user's setting: the rows are checked while typing.</summary>
		public bool CheckGrammarAsYouType => UserApplicationData.Instance.CheckGrammarAsYouType;

		public Task<bool> IsAnyEngineAvailableForLanguageAsync(string langCode)
		{
			// Asking a plug-in may start its host application: off the caller's thread.
			return Task.Run(() => plugins.Any(p => p.Enabled && p.Director.IsLanguageSupported(langCode)));
		}

		/// <summary>The errors of a segment's final text, placed in the segment.</summary>
		public GrammaticalErrorCollection CheckGrammar(Segment segment, string langCode)
		{
			return new GrammaticalErrorCollection(segment, CheckGrammar(segment.FinalPlainText, langCode).Select(e => new GrammaticalError(segment, e)));
		}

		public PlainTextGrammaticalErrorCollection CheckGrammar(string text, string langCode)
		{
			var errors = new List<PlainTextGrammaticalError>();
			foreach (GCEngineInfo engine in getEngines(langCode))
			{
				try
				{
					using (ISession session = engine.Engine.CreateSession())
					{
						List<RentaZo.GCInterfaces.PlainTextGrammaticalError> found = session.CheckGrammar(text, langCode);
						if (found != null)
							errors.AddRange(found);
					}
				}
				catch (Exception ex)
				{
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
				}
			}
			return new PlainTextGrammaticalErrorCollection(text, errors);
		}

		/// <summary>
		/// As CheckGrammar, on a thread of its own in a single-threaded apartment (for plug-ins on a COM host),
		/// waiting for it.
		/// </summary>
		public PlainTextGrammaticalErrorCollection CheckGrammarOnSTAThread(string text, string langCode)
		{
			PlainTextGrammaticalErrorCollection result = null;
			var thread = new Thread(() => result = CheckGrammar(text, langCode));
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			return result;
		}

		/// <summary>Closes the engines (a project closes); the next check makes them again.</summary>
		public void Cleanup()
		{
			lock (engines)
			{
				foreach (GCEngineInfo engine in engines.Values.SelectMany(l => l))
					engine.Engine.Dispose();
				engines.Clear();
			}
		}

		private List<GCEngineInfo> getEngines(string langCode)
		{
			lock (engines)
			{
				if (!engines.TryGetValue(langCode, out List<GCEngineInfo> list))
				{
					list = new List<GCEngineInfo>();
					foreach (GCPluginInfo p in plugins.Where(p => p.Enabled && p.Director.IsLanguageSupported(langCode)))
					{
						IEngine engine = p.Director.CreateEngine(langCode);
						if (engine != null)
							list.Add(new GCEngineInfo(p) { Engine = engine, PluginName = p.Director.FriendlyName, PluginID = p.Director.PluginID });
					}
					engines[langCode] = list;
				}
				return list;
			}
		}
	}
}
