using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment;
using System.Linq;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;

namespace RentaZo.Translation
{
	public class IgnoreListController : RentaZo.Controls.ResourceInProjectManager<IgnoreListData>
	{
		public delegate void IgnoreListResourceErrorHandler(List<KeyValuePair<ResourceRef, Exception>> unavailableResources);
		public event IgnoreListResourceErrorHandler IgnoreListResourceError;

		public IgnoreListController(ProjectResourceRegistry projectIgnoreLists, Language projectTargetLang, SpellingMemory spellingMemory) : base("IgnoreLists")
		{
			ignoreListData = new List<IgnoreListData>();

			this.language = projectTargetLang;
			ignoreResourceRegistry = projectIgnoreLists;
			this.spellingMemory = spellingMemory;

			// Existing resources are opened before the ListChanged handler is attached, so the
			// initial load does not also go through the change handler.
			this.OpenAllResources(projectIgnoreLists, language.LangCode);

			projectIgnoreLists.ListChanged += this.OnProjectResourcesChanged;
		}

		#region ResourceInProjectManager implementation
		protected override void onAllResourcesClosed()
		{
			ignoreListData.Clear();
		}

		protected override void onNewResourceAvailable(string objectId, IgnoreListData data)
		{
			ignoreListData.Add(data);
		}

		protected override void onResourceDataUpdated(string objectId, int index, IgnoreListData data)
		{
			ignoreListData[index] = data;
		}

		protected override void onResourceNoLongerAvailable(string objectId, int index)
		{
			ignoreListData.RemoveAt(index);
		}

		public override void RefreshResources()
		{
			base.RefreshResources();
			if (IgnoreListResourceError != null)
			{
				List<KeyValuePair<ResourceRef, Exception>> rrErrors = null;

				// The errors are copied while holding the lock, and the event is raised after the
				// lock is released so handlers do not run while it is held.
				lock (syncRoot)
				{
					if (this.resourceErrors.Count > 0)
					{
						rrErrors = new List<KeyValuePair<ResourceRef, Exception>>();
						foreach (ResourceErrorInfo rei in resourceErrors)
							rrErrors.Add(new KeyValuePair<ResourceRef,Exception>(rei.ResourceRef, rei.Exception));
					}
				}

				if (rrErrors != null)
					IgnoreListResourceError(rrErrors);
			}
		}
		#endregion

		#region Public functions
		/// <summary>
		/// If true, then word should not be spell-checked against spell-checker dictionaries.
		/// </summary>
        public bool ShouldIgnore(string word)
		{
			// Project lists are searched first and the user-level IgnoreAllList second. The first
			// hit returns true.
			lock (syncRoot)
			{
				// check all active ignore lists in the project
				foreach (IgnoreListData wordList in ignoreListData)
				{
					foreach (string ignoreWord in wordList)
					{
						if (shouldIgnoreWord(ignoreWord, word))
							return true;
					}
				}

                
				// check the ignore all list (user-level word list) as well
				foreach (string ignoreWord in spellingMemory.IgnoreAllList)
				{
					if (shouldIgnoreWord(ignoreWord, word))
						return true;
				}


				return false;
			}
		}

		private bool shouldIgnoreWord(string ignoreWord, string textWord)
		{
			// A list entry matches the word as written, in lower case, with surrounding periods
			// trimmed, or both. For example, the entry end matches "End." but the entry End does
			// not match "end".
			if (ignoreWord == textWord ||
				ignoreWord == textWord.ToLower() ||
                ignoreWord == textWord.Trim(period) ||
                ignoreWord == textWord.ToLower().Trim(period))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Add a word to the default ignore list. If there's no selected ignore list in the toolbar (and thus, no
		/// default), then the first ignore list in the current lists collection will be the default.
		/// </summary>
		public void AddWordToDefaultIgnoreList(string word)
		{
			// Throws InvalidOperationException when no ignore list exists for the target language,
			// so callers should check HasIgnoreLists first.
			if (ignoreResourceRegistry.Count(language.LangCode) == 0)
				throw new InvalidOperationException("There are no ignore lists assigned to this language in the project.");

			// the first resource shall be the default.
			ResourceRef firstRef = ignoreResourceRegistry.GetPrimaryResource(language.LangCode);

			// the selected ignore list in the toolbar may be invalid, or there might not even be one selected
			if (firstRef == null)
				firstRef = ignoreResourceRegistry.GetListResource(language.LangCode)[0];

			lock (syncRoot)
			{
				foreach (ResourceInUseInfo rii in this.resources)
				{
					// The resource is found by both URL and GUID, and only the first matching one
					// is changed.
					if (rii.ResourceRef.Url == firstRef.Url && rii.ResourceRef.Guid == firstRef.Guid)
					{
						rii.ResourceData.AddNewWord(word);

						SaveResult sr = ClientResourceManager.Instance.SaveData(firstRef.Url, "IgnoreLists", firstRef.Guid, rii.ResourceData);
						
						// The confirmation is shown only when the save succeeds. Any other result
						// passes silently, and the word stays in the list held in memory.
						if (sr == SaveResult.Saved)
						{
							string messagebox_text = ResourceUI.GetMessageRT(ResourceUI.Msgs.MsgResourceSaved, "AllResources");
							string messagebox_caption = AppDefines.AppName;

							MessageBoxEx.ShowFromUIThread(messagebox_text, messagebox_caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// True if there are ignore lists that have been assigned to this project and with this language.
		/// </summary>
		public bool HasIgnoreLists()
		{
			return ignoreResourceRegistry.Count(language.LangCode) > 0;
		}
		#endregion

		#region Fields

		private static char[] period = new char[] { '.' };
		Language language;
		SpellingMemory spellingMemory;
		ProjectResourceRegistry ignoreResourceRegistry;
		List<IgnoreListData> ignoreListData;
		#endregion
	}
}
