using System.Windows.Forms;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// The older translation control's preview pane (in no part), written from the calls of 177's older
	/// TranslationControl (RentaZo.Translation.Legacy): it shows the document's HTML preview in 177's
	/// TranslationPreviewControl (the older context preview, built) and hands its mouse-over event on.
	/// </summary>
	public class PreviewControl : UserControl
	{
		private readonly RentaZo.Translation.TranslationPreviewControl preview;
		private IPreviewDataProvider dataProvider;
		private Control grid;
		private Control mainWindow;
		private bool menuCheck;

		public PreviewControl()
		{
			preview = new RentaZo.Translation.TranslationPreviewControl();
			preview.Dock = DockStyle.Fill;
			Controls.Add(preview);
		}

		public event MouseOverControlEventHandler MouseOverControl
		{
			add { preview.MouseOverControl += value; }
			remove { preview.MouseOverControl -= value; }
		}

		/// <summary>Whether the preview is shown (the "Show preview" menu item's check).</summary>
		public bool MenuCheck
		{
			get { return menuCheck; }
			set
			{
				menuCheck = value;
				preview.Visible = value;
			}
		}

		/// <summary>Keeps the grid the preview follows and the main window it belongs to.</summary>
		public void Init(Control grid, Control mainWindow)
		{
			this.grid = grid;
			this.mainWindow = mainWindow;
		}

		/// <summary>The attached document as the source of the preview's paths and directions.</summary>
		public void OnDocumentAttached(IPreviewDataProvider dataProvider)
		{
			this.dataProvider = dataProvider;
		}

		/// <summary>Loads the document's first preview file, if it has one, into the preview.</summary>
		public void InitHtmlPreview()
		{
			if (dataProvider == null || dataProvider.PreviewPaths == null)
				return;
			foreach (string path in dataProvider.PreviewPaths.Values)
			{
				preview.SetPreviewSource(path, dataProvider.SourceRTL, dataProvider.TargetRTL, dataProvider.AlignHighLightToTheTop);
				return;
			}
		}

		public void Cleanup()
		{
			preview.Cleanup();
		}
	}
}
