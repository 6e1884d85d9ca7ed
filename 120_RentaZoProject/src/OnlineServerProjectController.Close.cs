using RentaZo.Application;

namespace RentaZo.Project
{
	public partial class OnlineServerProjectController
	{
		/// <summary>
		/// (In no part; written from its callers in OnlineServerProjectController.) Closes an open document window, here a
		/// dynamic view holding the document being removed or replaced, on the main window's thread, as the class's other
		/// *FromBg helpers do: the project's CloseDocument closes its window.
		/// </summary>
		private void closeAndHideDocFromBg(RentaZo.ApplicationFramework.Document doc)
		{
			RentaZoApp.Instance.MainWindow.Invoke(new DocumentParamDelegate(projectDocument.CloseDocument), doc);
		}
	}
}
