using System.Diagnostics;
using DevExpress.XtraBars.Ribbon;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls._Client_;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// The application model.
    /// </summary>
    public abstract class AppModel : ClientAppBase, IAppModel
    {


        /// <summary>
        /// The main window of the application
        /// </summary>
        protected System.Windows.Forms.Form mainWindow;

        public System.Windows.Forms.Form MainWindow => mainWindow;

        /// <summary>
        /// The main tab control of the window
        /// </summary>
        protected MainTabControl mainTabCtrl;

        /// <summary>
        /// The ribbon control of the form.
        /// </summary>
        protected RibbonControl ribbonCtrl;

        /// <summary>
        /// The window manager of the application
        /// </summary>
        protected IMainWindowManager windowManager;

        /// <summary>
        /// The command manager of the main window
        /// </summary>
        protected CommandManager commandManager;

        /// <summary>
        /// Gets the application-level command handler.
        /// </summary>
        public abstract ICommandHandler AppLevelCommandHandler { get; }

        /// <summary>
        /// Called from Initialize after the window manager is set up.
        /// </summary>
        protected abstract CommandManager createCommandManager(RibbonCommandForm mainWindow);

        /// <summary>
        /// Gets the application singleton object.
        /// </summary>
        public static new AppModel Instance {
            // DebuggerStepThrough keeps the debugger from stepping into this cast.
            [DebuggerStepThrough]
            get { return (AppModel) ClientAppBase.Instance; }
        }

        protected abstract DefaultCommandHandler createDefaultCommandHandler();

        /// <summary>
        /// Initializes the singleton application object.
        /// </summary>
        /// <param name="mainWindow">The application main window</param>
        /// <param name="mainTabCtrl">Main tab control of the main window</param>
        /// <param name="ribbonControl">The main ribbon control of the main window. If the MenuStrip is not used the ribbonControl should be created to work as a menu.</param>
        protected virtual void Initialize(RibbonCommandForm mainWindow, MainTabControl mainTabCtrl, RibbonControl ribbonControl) {
            // All three controls are required; this check happens before any field is assigned, so
            // a failed call leaves the object unchanged.
            if (mainWindow == null) {
                throw new System.ArgumentException("Invalid main window", "mainWindow");
            }
            if (mainTabCtrl == null) {
                throw new System.ArgumentException("Invalid tab control", "tabCtrl");
            }           
            if (ribbonControl == null) {
                throw new System.ArgumentException("Invalid ribbon control", "ribbonControl");
            }          
            this.mainWindow = mainWindow;
            this.mainTabCtrl = mainTabCtrl;
            ribbonCtrl = ribbonControl;

            // The window manager must be initialised before the command manager is created, and
            // the global default handler is installed last.
            MainWindowManager.Init(mainWindow, mainTabCtrl);
            windowManager = MainWindowManager.Instance;
            commandManager = createCommandManager(mainWindow);
            
            // Installs the handler globally, so each later Initialize call replaces the previous
            // one.
            DefaultCommandHandler.setGlobalCommandHandler(createDefaultCommandHandler());
        }

        /// <summary>
        /// Gets the window manager
        /// </summary>
		public IMainWindowManager WindowManager
		{
			get { return windowManager; }
		}

        protected AppModel()
        {
            mainWindow = null;
            mainTabCtrl = null;
            ribbonCtrl = null;
            commandManager = null;
            windowManager = null;
        }

        /// <summary>
        /// Gets the command manager
        /// </summary>
		public CommandManager CommandManager
		{
			get { return commandManager; }
		}

        /// <summary>
        /// Gets the primary tab control of the application.
        /// </summary>
        public virtual MainTabControl MainTabCtrl
        {
            get { return mainTabCtrl; }
        }

        /// <summary>
        /// Gets the Ribbon control of the main window.
        /// </summary>
        public virtual RibbonControl RibbonControl {
            get { return ribbonCtrl; }
        }
    }
}
