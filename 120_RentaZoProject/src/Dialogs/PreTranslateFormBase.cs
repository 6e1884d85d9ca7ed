/*
 * Provides the machine-translation parts of a pre-translate dialog that derived forms share.
 * Subclasses override the virtual hooks to supply the scope's language pairs, the plugin lists and
 * the scope document info. handleMTSelectorCombos fills the multi-language MT selector from those
 * pairs and records whether any MT service exists. calculateMTReportIfNeeded computes a character
 * count in the background, then stores and applies it on the UI context, cancelling any earlier
 * pending apply.
 */
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs
{
	[NonLocalized]
	public class PreTranslateFormBase : Form
	{
		protected bool areThereMTServices;

		protected bool canUseSelectedMTPlugins;

		protected MTReportResult lastMTReport;

		/// <summary>
		/// Holds only the latest request's source, so a newer call can cancel the previous one.
		/// </summary>
		private CancellationTokenSource lastTokenSource;

		protected virtual IMTDocumentInfo processCurrentScope()
		{
			return null;
		}

		protected virtual string getPreTranslationPluginName(LanguagePair languagePair)
		{
			return null;
		}

		protected virtual LangCodePair[] parseLangCodePairsAccordingToScope()
		{
			return null;
		}

		protected virtual void showPluginSelectorControls()
		{
		}

		protected virtual void hidePluginSelectorControls()
		{
		}

		protected virtual TranslationEnvironment.MT.DTO.SimplePluginData[] getEveryMTPluginData(LanguagePair languagePair)
		{
			return null;
		}

		protected virtual string getPreTranslationPluginId(LanguagePair languagePair)
		{
			return null;
		}

		protected virtual void handleMTControls()
		{
		}

		protected virtual TranslationEnvironment.MT.GUI.MultiLanguageMTSelector.MultiLanguageMTSelector multiLanguageMTSelector
		{
			get;
		}

		protected virtual void applyMTAnalysisResult(MTReportResult result)
		{
		}

		protected void handleMTSelectorCombos()
		{
			LangCodePair[] langCodePairs = parseLangCodePairsAccordingToScope();
			// When there are no language pairs, the selector controls are hidden; handleMTControls
			// still runs on both branches.
			if (langCodePairs == null)
			{
				hidePluginSelectorControls();
			}
			else
			{
				multiLanguageMTSelector.Clear();
				// Reset before the loop so the flag reflects only the current pairs.
				areThereMTServices = false;
				foreach (LangCodePair langCodePair in langCodePairs)
				{
					LanguagePair languagePair = new LanguagePair(langCodePair.SourceLangCode, langCodePair.TargetLangCode);
					TranslationEnvironment.MT.DTO.SimplePluginData[] everyMTPluginData = getEveryMTPluginData(languagePair);
					// Each target language gets a row even when its plugin list is null or empty;
					// for en-de with two plugins and en-fr with none, both rows are added and the
					// flag ends true.
					multiLanguageMTSelector.AddElement(new Bridarix.Utils.Language(langCodePair.TargetLangCode), everyMTPluginData, getPreTranslationPluginId(languagePair));
					if (everyMTPluginData != null && everyMTPluginData.Length != 0)
					{
						areThereMTServices = true;
					}
				}
			}
			handleMTControls();
		}

		protected List<string> getTargetLangCodesForCurrentScope()
		{
			return processCurrentScope().TargetLangCodes;
		}

		protected void calculateMTReportIfNeeded()
		{
			// Cancelling the earlier source stops its pending continuation from applying a stale
			// report; the background computation itself keeps running.
			if (lastTokenSource != null)
			{
				lastTokenSource.Cancel();
			}
			lastTokenSource = new CancellationTokenSource();
			// Captured on the calling thread, so this method must be called from the UI thread for
			// the continuation to update controls there.
			TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
			Task.Factory.StartNew<MTReportResult>(delegate
			{
				return calculateMTReport();
			}).ContinueWith(delegate(Task<MTReportResult> task)
			{
				// Only a non-null result replaces lastMTReport.
				if (task.Result != null)
				{
					lastMTReport = task.Result;
					applyMTAnalysisResult(task.Result);
				}
			}, lastTokenSource.Token, TaskContinuationOptions.None, scheduler);
		}

		/// <summary>
		/// Runs through Task.Factory.StartNew and may run off the UI thread, so processCurrentScope
		/// overrides must tolerate that.
		/// </summary>
		private MTReportResult calculateMTReport()
		{
			return new MTReportResult
			{
				NumberOfCharacters = processCurrentScope().NumberOfCharacters
			};
		}

		protected class MTDocumentInfo : IMTDocumentInfo
		{
			public List<string> TargetLangCodes
			{
				get;
				private set;
			}

			public int NumberOfCharacters
			{
				get;
				private set;
			}

			public MTDocumentInfo(List<string> targetLangCodes, int numberOfCharacters)
			{
				TargetLangCodes = targetLangCodes;
				NumberOfCharacters = numberOfCharacters;
			}
		}

		protected interface IMTDocumentInfo
		{
			List<string> TargetLangCodes
			{
				get;
			}

			int NumberOfCharacters
			{
				get;
			}
		}
	}
}
