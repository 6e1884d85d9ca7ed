/*
 * Finds a thread culture under which Excel can be obtained from the shared pool and caches that
 * culture's name for all later callers. Under a lock, it tries the candidate names in order. For
 * each one it sets the name as the thread culture, fetches an Excel instance and reads its
 * version, and the first culture whose version read succeeds is stored and returned. If fetching
 * an instance throws a COMException, null is cached instead. If every candidate fails, an
 * ApplicationException is thrown and nothing is cached, so the next read probes again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class OfficeFeasibleLanguageProvider
	{
		/// <summary>
		/// "dummy" marks the not-yet-computed state. Null is a stored result, and once it is cached
		/// later reads return it without probing.
		/// </summary>
		private static string selectedCultureCode = "dummy";
		private static readonly object syncRoot = new object();

		public static string OfficeFeasibleLanguage
		{
			get
			{
				lock (syncRoot)
				{
					if (selectedCultureCode == "dummy")
					{
						List<string> languages = new List<string>();
						languages.Add("en-US");
						{ languages.Add("de-DE"); }
						{ languages.Add("hu-HU"); }
						{ languages.Add("af-ZA"); }
						{ languages.Add("bg-BG"); }
						{ languages.Add("zh-CHS"); }
						{ languages.Add("zh-CHT"); }
						{ languages.Add("hr-HR"); }
						{ languages.Add("cs-CZ"); }
						{ languages.Add("da-DK"); }
						{ languages.Add("nl-NL"); }
						{ languages.Add("et-EE"); }
						{ languages.Add("fi-FI"); }
						{ languages.Add("fr-FR"); }
						{ languages.Add("el-GR"); }
						{ languages.Add("he-IL"); }
						{ languages.Add("hi-IN"); }
						{ languages.Add("it-IT"); }
						{ languages.Add("ja-JP"); }
						{ languages.Add("kk-KZ"); }
						{ languages.Add("ko-KR"); }
						{ languages.Add("lv-LV"); }
						{ languages.Add("lt-LT"); }
						{ languages.Add("no-NO"); }
						{ languages.Add("pl-PL"); }
						{ languages.Add("pt-BR"); }
						{ languages.Add("pt-PT"); }
						{ languages.Add("ro-RO"); }
						{ languages.Add("ru-RU"); }
						{ languages.Add("sr-Latn-CS"); }
						{ languages.Add("sk-SK"); }
						{ languages.Add("sl-SI"); }
						{ languages.Add("es-ES"); }
						{ languages.Add("sv-SE"); }
						{ languages.Add("th-TH"); }
						{ languages.Add("tr-TR"); }
						{ languages.Add("uk-UA"); }

						// The culture in effect before probing is captured once. The second
						// delegate restores it after each attempt, including when the attempt
						// returns from inside the using block.
						CultureInfo currCulture = Thread.CurrentThread.CurrentCulture;
						foreach (string cult in languages)
						{
							using (var cultureSwitching = new GeneralDisposableBlock(
								delegate
								{
									Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(cult);
								},
								delegate
								{
									Thread.CurrentThread.CurrentCulture = currCulture;
								}))
							{
								Excel9.Interop.ApplicationClass app = null;

								try
								{
									app = ((ApplicationClassWrapper)ExcelApplicationPool.Instance.GetOfficeApplicationClass()).ApplicationClass;
								}
								catch (COMException)
								{
									selectedCultureCode = null;
									return selectedCultureCode;
								}
								
								// The version read is the success test. A COMException here lets
								// the loop shut this instance down and move on to the next
								// culture.
								try
								{
									var firstDot = app.Version.IndexOf('.');
									selectedCultureCode = cult;
									return selectedCultureCode;
								}
								catch (COMException)
								{
								}

								// Errors while quitting or releasing are swallowed, so a bad
								// shutdown cannot stop the loop.
								try
								{
									app.Quit();
									Marshal.ReleaseComObject(app);
								}
								catch { }
							}
						}

						throw new ApplicationException("No language was suitable for the office app creation.");
					}
					else
					{
						return selectedCultureCode;
					}
				}
			}
		}
	}
}
