namespace RentaZo.Application
{
	/// <summary>The WPF application object's resources that the program's WPF screens share.</summary>
	internal class WpfAppManager
	{
		public static readonly WpfAppManager Instance = new WpfAppManager();

		/// <summary>At shutdown: drops the shared WPF resources, if a WPF application object runs.</summary>
		public void UnloadApplicationResources()
		{
			System.Windows.Application.Current?.Resources.MergedDictionaries.Clear();
		}
	}
}
