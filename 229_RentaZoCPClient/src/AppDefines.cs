/*
 * Holds the fixed names and paths the client shares: display name, data folder, mutex and service
 * names, and config file names, with paths built once from the machine-wide common application
 * data folder.
 */
namespace RentaZo.CP.Client
{
	using System;
	using System.IO;

	static class AppDefines
	{
		public static readonly string AppName = "rentaZo CP Client";
		public static readonly string AppDataFolderName = "Bridarix CP Client";
		public static readonly string CPSServerIsRunningMutexName_WithoutGlobalPrefix =
			"MemoQCPServerIsRunningMutex";
		public static readonly string CPWinServiceName = "rentaZo content connector service";
		public static readonly string AppConfigFileName = "MemoQCPClientConfig.xml";
		public static readonly string AppDataBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDataFolderName);
		public static readonly string WSIFConfigName = "WSIF.config";
		/// <summary>
		/// Static fields initialize in textual order, so this must stay below AppDataBasePath;
		/// moved above it, Path.Combine would get null and throw during type initialization.
		/// </summary>
		public static readonly string WSIFConfigPath = Path.Combine(AppDataBasePath, WSIFConfigName);
	}
}
