using System;
using System.IO;
using System.Text;

using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	/// <summary>
	/// Writes an ignore list's words into a Word custom dictionary named after the list, in the user's roaming
	/// Microsoft\UProof folder (where WordCustomDictionaryReader resolves relative dictionary locations): one word a
	/// line, UTF-16 as Word keeps its custom dictionaries. The reverse of ImportDictionariesJob. Written from its
	/// caller (IgnoreListResourceControl's export to Word).
	/// </summary>
	class ExportDictionaryJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private readonly ResourceInfoGui ignoreList;

		public ExportDictionaryJob(ResourceInfoGui ignoreList)
		{
			this.ignoreList = ignoreList;
		}

		public override void DoJob()
		{
			ResourceInfo info = ignoreList.ResourceInfo;
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft\UProof");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, ignoreList.Name + ".dic");

			ClientResourceManager.Instance.OpenResource(info.Url, "IgnoreLists", info.Guid);
			try
			{
				IgnoreListData words = (IgnoreListData)ClientResourceManager.Instance.GetData(info.Url, "IgnoreLists", info.Guid);
				JobInfo.MaxProgress = words.Count;
				using (StreamWriter sw = new StreamWriter(path, false, Encoding.Unicode))
				{
					for (int i = 0; i < words.Count; i++)
					{
						if (JobInfo.IsCancelled)
							return;
						sw.WriteLine((string)words[i]);
						JobInfo.CurrentProgress = i + 1;
					}
				}
			}
			finally
			{
				ClientResourceManager.Instance.CloseResource(info.Url, info.Guid);
			}
		}
	}
}
