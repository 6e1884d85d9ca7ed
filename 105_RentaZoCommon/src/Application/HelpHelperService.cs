namespace RentaZo.Common.Application
{
	/// <summary>
	/// When a class is used on the server side, but does not have direct access, but has to initiate some action,
	/// this abstract class must be used.
	/// Classes should use this when:
	/// - they are on server side
	/// - they are used on rentaZo client side, as well
	/// - they have no direct access to the corresponding rentaZo UI elements (e.g. they are the lower layers)
	/// - they have to take some action from some their methods (e.g. methods accessed via the UI)
	/// 
	/// Pattern to use:
	/// - create an abstract class for the service wanted; e.g. for online help, DisplayHelpHelperService
	/// - make this class extend this abstract class
	/// - implement it on the client side (e.g. RentaZoApp derives from DisplayHelpHelperService and calls...)
	/// - implement it not on the server side (e.g. projectd.exe includes a DummyDisplayHelpHelperService class)
	/// - do not use DI, Unity or such in the server service, other libraries can write to your static fields            
	/// </summary>
	public abstract class HelpHelperService
	{
		/// <summary>
		/// Set at most once through Initialize and never reset; null until then, which makes
		/// ShowHelp a no-op.
		/// </summary>
		private static HelpHelperService _instance;
		/// <summary>
		/// Show an HTML file in some sort of a modal bowser
		/// </summary>
		protected abstract void showHelp(string t);
		
		/// <summary>
		/// Initialize online help service. This may only be done once.
		/// </summary>		
		protected static void Initialize(HelpHelperService instance)
		{
			// A second registration throws instead of silently replacing the service the first
			// caller installed.
			if (_instance != null)
			{
				throw new System.InvalidOperationException("Already initialized.");
			}
			
			// Passing null here leaves the service uninitialized, so a later call may still
			// register one.
			_instance = instance;
		}
		
		// 147's and 229's HelpHelper: the help root (installation directory), the UI language and version given to Initialize
		protected static string helpFilePath;
		protected static string helpLangString;
		protected static int helpMajorVersion, helpMinorVersion;

		// 147's and 229's HelpHelper: registers the service with the product version, installation directory and help language
		protected static void Initialize(HelpHelperService instance, int major, int minor, string installDir, string lang)
		{
			Initialize(instance);
			helpMajorVersion = major;
			helpMinorVersion = minor;
			helpFilePath = installDir;
			helpLangString = lang;
		}

		// 147's and 229's HelpHelper: address of a help page of a topic in a culture, below the help root
		protected static string GetWebHelpUrl(string culture, string page, string topic)
		{
			return new System.Uri(System.IO.Path.Combine(System.IO.Path.GetFullPath(string.IsNullOrEmpty(helpFilePath) ? "." : helpFilePath), culture, topic, page)).AbsoluteUri;
		}

		/// <summary>
		/// Show an HTML file in some sort of a modal bowser
		/// </summary>		
		public static bool ShowHelp(string t)
		{
			// Returning false instead of throwing lets lower layers call this where no display
			// service was registered.
			if (_instance == null)
			{
				return false;
			}
			// Runs on the calling thread; exceptions from the implementation reach the caller.
			_instance.showHelp(t);
			return true;
		}
	}
}
