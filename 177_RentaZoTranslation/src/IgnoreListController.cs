using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls.ResFx;
using System.Runtime.CompilerServices;

using Language = RentaZo.Languages.Language;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager; // as 016's ClientCorpusManager
namespace RentaZo.Translation.Legacy
{
	#if IGNORELISTSETTINGS_REPEATS // built as RentaZo.Translation.IgnoreListSettings from src/IgnoreListSettings.cs (the same two fields and ctor)
	public class IgnoreListSettings
	{   public List<string> currentIgnoreLists;
		public string defaultIgnoreList;
		public IgnoreListSettings()
        {
			currentIgnoreLists = new List<string>();
			defaultIgnoreList = string.Empty;
        }
	}
#endif
	public class IgnoreListController : ResourceInProjectManager<IgnoreListData>
	{
		private Language language;
		private RentaZo.TranslationEnvironment.SpellingMemory spellingMemory; // the one with the ignore-all list (177's older RentaZo.Translation.Legacy.SpellingMemory has none)
		private ProjectResourceRegistry ignoreResourceRegistry;
		private List<IgnoreListData> ignoreListData = new List<IgnoreListData>();
		private static char[] period = new char[] { '.' };

		public IgnoreListController(ProjectResourceRegistry projectIgnoreLists, Language projectTargetLang, RentaZo.TranslationEnvironment.SpellingMemory spellingMemory) : base("IgnoreLists")
		{
			this.language = projectTargetLang;
			this.ignoreResourceRegistry = projectIgnoreLists;
			this.spellingMemory = spellingMemory;

			this.OpenAllResources(projectIgnoreLists, language.LangCode);

			projectIgnoreLists.ListChanged += new RentaZo.Common.ResFx.ProjectResourceRegistry.ResourceRegistryChangedHandler(this.OnProjectResourcesChanged);
		}

		#region ResourceInProjectManager Members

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
			// The index comes from the base manager, so ignoreListData must stay in the order in
			// which onNewResourceAvailable added the items.
			ignoreListData[index] = data;
		}

		protected override void onResourceNoLongerAvailable(string objectId, int index)
		{
			ignoreListData.RemoveAt(index);
		}
		
		#endregion
		/// <summary>
		/// Request to the manager to go through the list of resources and re-open the ones that we currently can't access.
		/// </summary>
		public override void RefreshResources()
		{
			base.RefreshResources();

			if (this.IgnoreListResourceError != null)
			{
				List<KeyValuePair<ResourceRef, Exception>> localErrors = null;
				// The errors are copied under the lock and the event is raised after it is
				// released, so handlers never run while lockObject is held.
				lock (this.lockObject)
				{
					if (this.resourceErrors.Count > 0)
					{
						localErrors = new List<KeyValuePair<ResourceRef, Exception>>();
						foreach (ResourceErrorInfo resourceError in this.resourceErrors)
						{
							localErrors.Add(new KeyValuePair<ResourceRef, Exception>(resourceError.ResourceRef, resourceError.Exception));
						}
					}
				}	// lock
				// The event fires only when at least one resource error is recorded.
				if (localErrors != null)
				{
					this.IgnoreListResourceError(localErrors);
				}
			}
		}

		/// <summary>
		/// Called when an ignore list resource error is registered and not handled.
		/// </summary>
		public event IgnoreListResourceErrorHandler IgnoreListResourceError;
		public delegate void IgnoreListResourceErrorHandler(List<KeyValuePair<ResourceRef, Exception>> unavailableResources);

		/// <summary>
		/// Returns true if the word is in one of the ignore lists or in the ignore-all list of the spelling memory.
		/// </summary>
		public bool ShouldIgnore(string word)
		{
			// Project ignore lists are checked before the spelling memory's ignore-all list, and
			// the first match wins.
			lock (this.lockObject)
			{
				foreach (IgnoreListData ignoreListItem in this.ignoreListData)
				{
					foreach (string ignoreWord in ignoreListItem)
					{
						if (this.shouldIgnoreWord(ignoreWord, word))
							return true;
					}
				}
				foreach (string ignoreWord in this.spellingMemory.IgnoreAllList)
				{
					if (this.shouldIgnoreWord(ignoreWord, word))
						return true;
				}
				return false;
			}
		}

		private bool shouldIgnoreWord(string ignoreWord, string textWord)
		{
			// An ignore entry matches the word as is, lowercased, with leading and trailing
			// periods trimmed, or both. The entry itself is never lowercased, so "foo" matches
			// "Foo." but "Foo" does not match "foo".
			if (
				ignoreWord == textWord ||
				ignoreWord == textWord.ToLower() ||
				ignoreWord == textWord.Trim(period) ||
				ignoreWord == textWord.ToLower().Trim(period))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds the given word to the default ignore list file.
		/// </summary>
        public void AddWordToDefaultIgnoreList(string word)
        {
            if (this.ignoreResourceRegistry.Count(this.language.LangCode) == 0)
            {
                throw new InvalidOperationException("There are no ignore lists assigned to this language in the project.");
            }
            ResourceRef primaryRef = this.ignoreResourceRegistry.GetPrimaryResource(this.language.LangCode);
            // With no primary list set, the first list assigned to the language is used.
            if (primaryRef == null)
            {
                primaryRef = this.ignoreResourceRegistry.GetListResource(this.language.LangCode)[0];
            }
            lock (this.lockObject)
            {
                foreach (ResourceInUseInfo ig in this.resources)
                {
                    // Both Url and Guid must match. If no open resource matches, the word is
                    // silently not added.
                    if (ig.ResourceRef.Url == primaryRef.Url && ig.ResourceRef.Guid == primaryRef.Guid)
                    {
                        ig.ResourceData.AddNewWord(word);
						SaveResult result = ClientResourceManager.Instance.SaveData(primaryRef.Url, "IgnoreLists", primaryRef.Guid, ig.ResourceData);
						// A list changed by someone else since it was opened only triggers a
						// message box; the method does not throw.
						if (result == SaveResult.DataChangedByOthersGetLatestNeeded)
						{
							string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ChangesSavedDataModifiedByOthers, "AllResources");
							string caption = AppDefines.AppName;
							MessageBoxEx.ShowInvokeMainForm(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						break;
                    }
                }
            }
        }

		public bool HasIgnoreLists()
		{
			return (this.ignoreResourceRegistry.Count(this.language.LangCode) > 0);
		}
	}
}
