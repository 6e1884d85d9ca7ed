using Microsoft.Win32;
using RentaZo.BusinessLayer;
using RentaZo.Common;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Project;

namespace RentaZo.Networking.BLL
{
	/// <remarks>
	/// <br>Does not offer anything about sessions</br>
	/// </remarks>
	public class ServerApp : AppBase
	{
		/// <summary>
		/// Singleton instance
		/// </summary>
		public static new ServerApp Instance
		{
			get { return (ServerApp)AppBase.Instance; }
		}

		public ServerApp()
			: base(true)
		{
			RentaZoApp.AddTranslationRelatedConfigItems();
		}
		/// <summary>
		/// Must run before Instance is used, since Instance only casts the instance stored by
		/// SetInstance.
		/// </summary>
		public static void Initialize()
		{
			SetInstance(new ServerApp());
		}

		protected override DocTypeManager CreateDocTypeManager()
		{
			return new RentaZoDocTypeManager();
		}

		/// <summary>
		/// Retrieves the installation folder from the registry
		/// </summary>
		public static string GetAppDirFromRegistry()
		{
			// The key is opened read-only and closed in finally even if reading the value throws.
			RegistryKey key = null;
			try
			{
				key = Registry.LocalMachine.OpenSubKey(AppDefines.ServerRegistryPath, false);
				return (string)key.GetValue("InstallPath");
			}
			finally
			{
				if (key != null)
					key.Close();
			}
		}
	}
}
