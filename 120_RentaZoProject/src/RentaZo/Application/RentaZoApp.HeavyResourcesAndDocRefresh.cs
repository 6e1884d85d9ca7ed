using RentaZo.Muse.Lifecycle;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.TranslationMemory;

namespace RentaZo.Application
{
	public partial class RentaZoApp
	{
		/// <summary>
		/// Starts creating the heavy-resource managers (TMs, termbases, LiveDocs corpora, Muses) in the
		/// background, after a pending path change, so that they start on the final directories.
		/// </summary>
		private static void InitHeavyResourceManagers()
		{
			_ = ProjectTMManager.Instance;
			ProjectTBManager.EnsureCreatedAsync();
			ProjectCorpusManager.EnsureCreatedAsync();
			MuseManager.EnsureCreatedAsync();
		}

		/// <summary>
		/// Redraws every open translation document, after appearance settings (fonts, colours) change.
		/// </summary>
		public void UpdateAllDocUI()
		{
			for (int i = 0; i < WindowManager.Documents.Count; i++)
			{
				RentaZo.Translation.TranslationControl transCtrl = WindowManager.Documents[i].DocumentControl as RentaZo.Translation.TranslationControl;
				if (transCtrl != null)
				{
					transCtrl.UpdateView();
				}
			}
		}
	}
}
