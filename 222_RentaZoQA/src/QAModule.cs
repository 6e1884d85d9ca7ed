using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Project;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Framework;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application;

namespace RentaZo.QA
{
    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// QA module
    /// </summary>
    public class QAModule : ModuleBase
    {
        #region Private variables

        // Commands
        private const String CID_RunQACommand = "RunQA";

        // Segment info provider
        private static QASegmentInfoProvider qaSegmentInfoProvider;

        // QA configuration
        private static RentaZo.Project.Migration.QAConfigurations qaConfiguration;

        #endregion

        #region Public properties

        /// <summary>
        /// Provides readonly access to the provider.
        /// </summary>
        public static QASegmentInfoProvider QASegmentInfoProvider
        {
            get
            {
                // Null until registerCustom has run.
                return qaSegmentInfoProvider;
            }
        }

        /// <summary>
        /// Returns the QA configuration.
        /// </summary>
        public static RentaZo.Project.Migration.QAConfigurations QAConfiguration
        {
            get
            {
                // Replaced whole on project open or inheritance; checkers read it on every
                // segment, so setting it to null makes their ProcessSegment throw.
                return qaConfiguration;
            }

            set
            {
                qaConfiguration = value;
            }
        }

        #endregion

        #region ModuleBase overrides

        /// <summary>
        /// Add the ConfigPageInfo and ConfigItem objects
        /// </summary>
        protected override void registerGlobalConfigurationItems()
        {
            // Add "Options/QA" config page
            GlobalServiceManager.Instance.BaseServices.GlobalConfiguration.AddConfigPageInfo(
                new ConfigPageInfo("QASettings",
                                    RentaZoResourceManager.Instance.GetString(
                                        Assembly.GetExecutingAssembly(),
                                        "QAOptions.Caption"
                                        ),
                                    RentaZoResourceManager.Instance.GetString(
                                        Assembly.GetExecutingAssembly(),
                                        "QAOptions.Description"
                                        ),
                                    typeof(QAConfigPage),
                                    new ConfigPageInfo.ConfigPageCreatedDelegate(
                                        handleCreate_QAGlobalOptioningControl
                                        ),
                                    false)
                                    );

            // Add "Configuration/QAConfiguration" configuration item
            RentaZo.ApplicationFramework.ConfigManager.ConfigItems.Add("QAConfiguration",
                                           new RentaZo.ApplicationFramework.ConfigItem(@"Configuration\QAConfiguration",
                                                            "QAConfiguration.xml",
                                                            RentaZo.ApplicationFramework.ConfigItem.ConfigParam.None,
                                                            typeof(RentaZo.Project.Migration.QAConfigurations))
                                                            );

            // Add the QA menu
            CommandManager.Instance.AddMenuItemAndCommand(
                RentaZoResourceManager.Instance.GetString(
                            Assembly.GetExecutingAssembly(),
                            CID_RunQACommand
                            ),
                "Tools",
                true,
                typeof(QAModule).Name,
                CID_RunQACommand
                );
        }

        /// <summary>
        /// Subclasses should create or register commands from this method
        /// </summary>
        protected override void registerCommands()
        {
            // Skip register if the app has no main window
            if (((AppModel)RentaZoApp.Instance).MainWindow == null)
                return;

            // Skip register if the app has no main menu
            if (((AppModel)RentaZoApp.Instance).MainWindow.Menu == null ||
                ((AppModel)RentaZoApp.Instance).MainWindow.Menu.MenuItems == null)
                return;

            // Precreate menu items
            MenuItem toolsMenuItem = null;

            // Find the Tools menu item
            foreach (MenuItem item in ((AppModel)RentaZoApp.Instance).MainWindow.Menu.MenuItems)
            {
                // Matches on the Tag set when the menu was built, not on the caption, so it keeps
                // working under any UI language.
                if ((String)item.Tag == "Tools")
                {
                    // Only the first menu tagged "Tools" is used.
                    toolsMenuItem = item;
                    break;
                }
            }

            if (toolsMenuItem == null)
            {
                // Throws instead of skipping, so a main menu without Tools stops module
                // registration.
                throw new ApplicationException("QAModule: the Tools menu was not found.");
            }

            // Add a menu item under the Tools menu item: a separator
            toolsMenuItem.MenuItems.Add("-");

            // And the QA menu item
            MenuItem runQAMenuItem = new MenuItem(
                    RentaZoResourceManager.Instance.GetString(
                            Assembly.GetExecutingAssembly(),
                            CID_RunQACommand
                            )
                    );

            // Disable the menu item initially; it will be enabled when a project has opened
            runQAMenuItem.Enabled = false;

            // Added disabled; the command manager registration below is what enables it later.
            toolsMenuItem.MenuItems.Add(runQAMenuItem);

            // Register the command with the command manager
            ((AppModel)RentaZoApp.Instance).CommandManager.AddCommand(CID_RunQACommand, runQAMenuItem);
        }

        /// <summary>
        /// Subclasses should create and register custom objects from here
        /// </summary>
        protected override void registerCustom()
        {
            // ----- QA Control -----

            // Register handler of ProjectChanged event
            RentaZoApp.Instance.ProjectChanged += new EventHandler(handleProjectChanged);

            // Create QA segment information provider (the checker registry: it takes no project folder or UI language)
            QASegmentInfoProvider qaProvider = new QASegmentInfoProvider();

            // Register the QA segment information provider
            SegmentInfoProviderService.Instance.RegisterSegmentChageListener(qaProvider);

            // Register the exporter provider
            SegmentInfoProviderService.Instance.RegisterExportListener(qaProvider);

            // Register the batch processor provider
            SegmentInfoProviderService.Instance.RegisterBatchProcessor(qaProvider);

            // Assign to static class variable
            qaSegmentInfoProvider = qaProvider;

            // Create command binding  
            CommandBinding qaCommand = new CommandBinding(CID_RunQACommand,
                                                    new CommandBinding.CommandHandler(handleRunQA),
                                                    true);

            // Enable the command by default (even if window, document or project is not active
            qaCommand.IsEnabled = true;

            // Add command binding to the project binding table
            RentaZoApp.Instance.CommandBindingTable[CID_RunQACommand] = qaCommand;

            ((RentaZoApp)RentaZoApp.Instance).InheritGlobalSettings += new EventHandler(handleInheritGlobalSettings);

            // Register handler of ProjectOpenend event to deserialize project QAConfiguration
            RentaZoApp.Instance.ProjectOpened += new EventHandler(handleProjectOpened);
        }

        /// <summary>
        /// Project settings are loaded on every open, replacing the configuration in use for the
        /// previous project.
        /// </summary>
        private void handleProjectOpened(object sender, EventArgs e)
        {
            loadProjectSettings();
        }

        /// <summary>
        /// Overwrites any existing project settings with the global ones.
        /// </summary>
        private void handleInheritGlobalSettings(object sender, EventArgs e)
        {
            inheritGlobalSettings();
        }

        /// <summary>
        /// Only acts when the project has a document control, because the command bindings hang off
        /// its ProjectControl.
        /// </summary>
        private void handleProjectChanged(object sender, System.EventArgs e)
        {
            // Is the project active?
            if (RentaZoApp.Instance.CurrentProject != null &&
                ((Document)RentaZoApp.Instance.CurrentProject).DocumentControl != null)
            {
                // Create the command binding table
                registerProjectCommandBindings();

                // Refresh the segment info provider
                SegmentInfoProviderService.Instance.RegisterSegmentChageListener(qaSegmentInfoProvider);

                // Refresh the exporter provider
                SegmentInfoProviderService.Instance.RegisterExportListener(qaSegmentInfoProvider);

                // Refesh the badge processor provider
                SegmentInfoProviderService.Instance.RegisterBatchProcessor(qaSegmentInfoProvider);
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription even though ProjectChanged fires
        /// repeatedly, and is harmless when none exists.
        /// </summary>
        private void registerProjectCommandBindings()
        {
            // ----- Project command bindings -----

            // Register hanlder of project settings link clicked event
            // Remove the event to avoid adding it several times
            ((ProjectControl)((Document)RentaZoApp.Instance.CurrentProject).DocumentControl).
                                ProjectQASettings_LinkedClicked -=
                new ProjectQASettingsEventHandler(QAModule_ProjectQASettings_LinkedClicked);

            // Add the event
            ((ProjectControl)((Document)RentaZoApp.Instance.CurrentProject).DocumentControl).
                                ProjectQASettings_LinkedClicked +=
                new ProjectQASettingsEventHandler(QAModule_ProjectQASettings_LinkedClicked);
        }

        /// <summary>
        /// The QA run is gated on an activation code of exactly 1; any other value shows the
        /// activation prompt and runs nothing. The local project's window binds Run QA to it.
        /// </summary>
        internal bool handleRunQA()
        {
            if (ActivationHandler.GetAuthCode((Int32)ActivationHandler.Method.RENTAZO_QA_DLL) != 1)
            {
                NeedActivation.Show();
                return true;
            }

            QARunController.ExecuteRunQA();
            return true;
        }

        /// <summary>
        /// Without a current project there are no language names to convert with, so nothing
        /// happens.
        /// </summary>
        private void inheritGlobalSettings()
        {
            if (RentaZoApp.Instance.CurrentProject != null)
            {
                // Read the global settings
                qaConfiguration = RentaZo.Project.Migration.QAConfigurations.DeserializeGlobalConfiguration();

                // Convert to project configuration
                qaConfiguration.ConvertToProjectConfiguration(
                    RentaZoApp.Instance.CurrentProject.LanguagePair.Source.LangCode,
                    RentaZoApp.Instance.CurrentProject.LanguagePair.Target.LangCode
                    );

                // Serialize project configuration
                RentaZo.Project.Migration.QAConfigurations.SerializeProjectSettings(qaConfiguration);
            }
        }

        /// <summary>
        /// A missing project file is recovered by copying the global settings; any other exception
        /// propagates to the ProjectOpened caller.
        /// </summary>
        private void loadProjectSettings()
        {
            if (RentaZoApp.Instance.CurrentProject != null)
            {
                // Only FileNotFoundException is caught, so a corrupt or unreadable settings file
                // is not replaced by the global ones.
                try
                {
                    // Read the project settings
                    qaConfiguration = RentaZo.Project.Migration.QAConfigurations.DeserializeProjectSettings();
                }
                catch (FileNotFoundException)
                {
                    // The project settings doesn't exist then, which happens if the project
                    // was created with an old version.
                    // We copy global settings to the project in that case.
                    //
                    // Show message box informing the user
                    String description = RentaZoResourceManager.Instance.GetString(
                        Assembly.GetExecutingAssembly(),
                        "QAOptions.Caption"
                        );
                    
                    // The message box shows the caption resource as its title and this resource as
                    // its body.
                    String longDescription = RentaZoResourceManager.Instance.GetString(
                        Assembly.GetExecutingAssembly(),
                        "QAOptions.ProjectQAconfigNotFound"
                        );

                    // Modal, so the global settings are copied only after the user dismisses the
                    // message.
                    MessageBox.Show(longDescription, description,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    // Read the global settings
                    qaConfiguration = RentaZo.Project.Migration.QAConfigurations.DeserializeGlobalConfiguration();

                    // Convert to project configuration
                    qaConfiguration.ConvertToProjectConfiguration(
                        RentaZoApp.Instance.CurrentProject.LanguagePair.Source.LangCode,
                        RentaZoApp.Instance.CurrentProject.LanguagePair.Target.LangCode
                        );

                    // Serialize project configuration
                    RentaZo.Project.Migration.QAConfigurations.SerializeProjectSettings(qaConfiguration);
                }
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Same activation check as running QA, so project settings cannot be opened without
        /// activation.
        /// </summary>
        private void QAModule_ProjectQASettings_LinkedClicked(object sender, EventArgs e)
        {
            if (ActivationHandler.GetAuthCode((Int32)ActivationHandler.Method.RENTAZO_QA_DLL) != 1)
            {
                NeedActivation.Show();
                return;
            }

            // Modal, owned by the main form so it stays on top of the application window.
            using (QAProjectConfigForm qaProjectConfigform = new QAProjectConfigForm())
            {
                qaProjectConfigform.ShowDialog(GlobalServiceManager.Instance.BaseServices.MainForm);
            }
        }

        /// <summary>
        /// Deliberately empty; the page type passed to ConfigPageInfo is what gets shown.
        /// </summary>
        private void handleCreate_QAGlobalOptioningControl(object sender)
        {
        }

        #endregion
    }
}
