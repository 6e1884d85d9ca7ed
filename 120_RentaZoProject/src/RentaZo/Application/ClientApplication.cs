using RentaZo.Controls;

namespace RentaZo.Application
{
	/// <summary>
	/// The application object under the name that the newer callers use: the running RentaZoApp.
	/// </summary>
	public static class ClientApplication
	{
		public static RentaZoApp Instance => RentaZoApp.Instance;

		/// <summary>The recent templates shown in the application menu (the main window fills it).</summary>
		public static RecentTemplateListBoxItem[] RecentTemplateAppMenuList
		{
			get => RentaZoApp.RecentTemplateAppMenuList;
			set => RentaZoApp.RecentTemplateAppMenuList = value;
		}

		public static void InitResFx() => RentaZoApp.InitResFx();

		public static string GetTranslationDocExtension() => RentaZoApp.GetTranslationDocExtension();
	}
}
