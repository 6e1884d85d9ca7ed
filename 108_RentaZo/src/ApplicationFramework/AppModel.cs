/*
 * An abstract application singleton that owns the main window, tab control, ribbon, window manager
 * and command manager. Subclasses supply the global command table, the command manager and the
 * default command handler through abstract factory methods, and Initialize calls them in a fixed
 * order after checking its arguments. Until Initialize runs, every property here returns null.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls;
using DevExpress.XtraBars.Ribbon;

namespace RentaZo.ApplicationFramework.Legacy
{
	// represents the singleton instance of the application
	public abstract class AppModel : ClientAppBase
	{
		protected WindowManager windowManager;
		protected CommandManager commandManager;
		protected Form mainWindow;
		protected MainTabControl mainTabCtrl;
		protected RibbonControl ribbonCtrl;

		protected abstract CommandBindingTable InitGlobalCommandTable();

		protected abstract CommandManager createCommandManager(Form mainWindow, WindowManager windowManager, CommandManager.OnUpdateCommandUI updateCommandUI);
		protected abstract DefaultCommandHandler createDefaultCommandHandler();

		// return the singleton instance
		public static AppModel Instance
		{
			// This throws when no instance has been set through ClientAppBase.SetInstance, and the
			// cast throws if the registered instance is not an AppModel.
			get { return (AppModel)ClientAppBase.Instance; }
		}

		protected virtual void Initialize( Form mainWindow, MainTabControl mainTabCtrl, AutoSizedPanel notificationBarContainer, CommandManager.OnUpdateCommandUI updateCommandUI, RibbonControl ribbonControl )
		{

			if( mainWindow == null )
			{
				throw new System.ArgumentException( "Invalid main window", "mainWindow" );
			}

			if( mainTabCtrl == null )
			{
				throw new System.ArgumentException( "Invalid tab control", "tabCtrl" );
			}

			if (ribbonControl == null)
			{
				throw new System.ArgumentException("Invalid ribbon control", "ribbonControl");
			}

			this.mainWindow = mainWindow;
			this.mainTabCtrl = mainTabCtrl;
			this.ribbonCtrl = ribbonControl;

			// WindowManager.Init must run before WindowManager.Instance is read and before
			// createCommandManager, which receives that instance; the global default handler is
			// installed last.
			WindowManager.Init(mainWindow, mainTabCtrl, notificationBarContainer, InitGlobalCommandTable());
			windowManager = WindowManager.Instance;
			commandManager = createCommandManager(mainWindow, windowManager, updateCommandUI);

			DefaultCommandHandler.setGlobalCommandHandler(createDefaultCommandHandler());
		}

		public RentaZo.ApplicationFramework.Legacy.WindowManager WindowManager
		{
			get { return this.windowManager; }
		}
 
		// constructor is hidden, since this class is not to be instantiated
		protected AppModel() : base()
		{
			// The base constructor has already run by this point and has called
			// CreateDocTypeManager, before any subclass constructor body.
			mainWindow = null;
			mainTabCtrl = null;
			ribbonCtrl = null;
			commandManager = null;
			windowManager = null;
		}

		public CommandManager CommandManager
		{
			get { return commandManager; }
		}

		// main window of the application
		public Form MainWindow
		{
			get { return mainWindow; }
		} 

		// the tab control in the main window
		public virtual MainTabControl MainTabCtrl
		{
			get { return mainTabCtrl; }
		}

		public virtual RibbonControl RibbonControl
		{
			get { return ribbonCtrl; }
		}
	}
}
