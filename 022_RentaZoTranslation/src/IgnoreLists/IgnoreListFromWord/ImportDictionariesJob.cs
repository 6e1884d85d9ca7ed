/*
 * Imports dictionary word files into ignore-list resources on a server, one dictionary per step.
 * The documents and resourceInfo lists are paired by index, so resourceInfo needs at least as many
 * entries as documents. For each pair the resource is created under a free name, synced if the
 * server is remote, opened, filled with the file's words, saved and closed; a failure is logged
 * and the job moves on to the next dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using System.IO;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	class ImportDictionariesJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly string serverUrl;
		private readonly List<CustomDictionary> documents;
		private readonly List<ResourceInfoWithLang> resourceInfo;

		public ImportDictionariesJob(string url, List<CustomDictionary> docs, List<ResourceInfoWithLang> ri)
		{
			serverUrl = url;
			documents = docs;
			resourceInfo = ri;
		}

		#region IJob Members

		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = documents.Count;
			bool importFailed = false;

			for (int i = 0; i < documents.Count; i++)
			{
				// Cancelling returns at once, before the next dictionary, and skips the success
				// message.
				if (JobInfo.IsCancelled)
					return;

				JobInfo.CurrentProgress = i;
				CustomDictionary crtDictionary = documents[i];
				ResourceInfoWithLang crtResourceinfo = resourceInfo[i];

				((ResourceInfo)crtResourceinfo).Name = crtDictionary.Name;
				crtResourceinfo.LanguageCode = crtDictionary.Language.LangCode;

				JobInfo.LogInfoLocalized(ExceptionMessageSources.ScriptRenderingOrFkr, "ImportDictionariesJob.ImportStart", crtDictionary.Name);
				try
				{
					ClientResourceManager.Instance.CreateResource(serverUrl, "IgnoreLists", crtResourceinfo);
				}
				catch (ResouceAlreadyExistsException)
				{
					// On a name clash a number suffix is tried from 2 up to 999: with "Custom"
					// taken, "Custom 2" is tried, then "Custom 3".
					int attemptIndex = 2;
					bool success = false;
					while (!success && attemptIndex < 1000)
					{
						try
						{
							((ResourceInfo)crtResourceinfo).Name = crtDictionary.Name + " " + attemptIndex.ToString();
							ClientResourceManager.Instance.CreateResource(serverUrl, "IgnoreLists", crtResourceinfo);
							success = true;
						}
						catch (ResouceAlreadyExistsException)
						{
							++attemptIndex;
						}
					}
				}

				bool resourceOpen = false;
				try
				{
					if (!Defines.IsMyComputerUrl(serverUrl))
					{
						ClientResourceManager.Instance.GetLatestProps(serverUrl, "IgnoreLists", new List<Guid>() { ((ResourceInfo)crtResourceinfo).Guid });
						ClientResourceManager.Instance.GetLatestSync(serverUrl, "IgnoreLists", ((ResourceInfo)crtResourceinfo).Guid, false, true);
					}
					ClientResourceManager.Instance.OpenResource(serverUrl, "IgnoreLists", ((ResourceInfo)crtResourceinfo).Guid);
					resourceOpen = true;

					IgnoreListData ild = new IgnoreListData();

					using (StreamReader sr = new StreamReader(crtDictionary.Location))
					{
						// Progress within a dictionary is measured in bytes: the maximum is the
						// file length and each line sets the current stream position.
						JobInfo.MaxProgress = (int)sr.BaseStream.Length;
						string currentLine;

						// currentLine will be null when the StreamReader reaches the end of file		   
						while ((currentLine = sr.ReadLine()) != null)
						{
							JobInfo.CurrentProgress = (int)sr.BaseStream.Position;
							// The "#LID " header carries the language, which the dictionary
							// already holds, so only the other lines become words.
							if (currentLine.StartsWith("#LID "))
								continue; //we skip the LID line

							ild.AddNewWord(new IgnoreListDataItem(currentLine));
						}
					}

					// The new data takes the timestamp of what is currently stored before it is
					// saved over it.
					ild.Timestamp = ClientResourceManager.Instance.GetData(serverUrl, "IgnoreLists", ((ResourceInfo)crtResourceinfo).Guid).Timestamp;
					ClientResourceManager.Instance.SaveData(serverUrl, "IgnoreLists", ((ResourceInfo)crtResourceinfo).Guid, ild);
				}
				catch (Exception)
				{
					// One failed dictionary does not stop the job; it only suppresses the final
					// success message.
					JobInfo.LogError("Import failed.");
					importFailed = true;
				}
				finally
				{
					// resourceOpen guards the close, so a failure in the sync or in the open
					// itself does not close a resource that was never opened.
					if (resourceOpen)
						ClientResourceManager.Instance.CloseResource(serverUrl, ((ResourceInfo)crtResourceinfo).Guid);
				}

				// Uses i + 1. With 3 dictionaries, global progress ends at 3.
				JobInfo.CurrentGlobalProgress = i + 1;
			}

			if (!importFailed)
				JobInfo.LogInfoLocalized(ExceptionMessageSources.ScriptRenderingOrFkr, "ImportDictionariesJob.ImportSuccessfullyFinished");
		}

		#endregion
	}
}
