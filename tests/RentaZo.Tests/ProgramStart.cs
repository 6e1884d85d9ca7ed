// The parts keep process-wide state (resource manager, telemetry collector, dependency container),
// as the program does: test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RentaZo.Tests
{
    /// <summary>
    /// The program installs its resource manager before anything reads a string; tests that read
    /// strings (directly or through Bridarix.Utils) start the same way, whatever runs first.
    /// </summary>
    internal static class ProgramStart
    {
        /// <summary>
        /// The machine as a Windows user's: Mono's fresh user registry lacks the start-up key that every Windows user
        /// registry holds (the backup wizard reads it), and its file system tells names by case.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void WindowsUserRegistry()
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Dispose();
            // Windows' folder names are case-blind: the parts name the program's data folders "rentaZo" and "RentaZo" (the
            // plug-ins' settings); here the second name points at the first.
            if (System.Environment.OSVersion.Platform != System.PlatformID.Unix)
                return;
            foreach (var folder in new[] { System.Environment.SpecialFolder.ApplicationData, System.Environment.SpecialFolder.CommonApplicationData })
            {
                string data = System.Environment.GetFolderPath(folder), name = System.IO.Path.Combine(data, "RentaZo");
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(data, RentaZo.Common.AppDefines.ClientAppDirName));
                if (!System.IO.Directory.Exists(name))
                    System.Diagnostics.Process.Start("ln", "-s " + RentaZo.Common.AppDefines.ClientAppDirName + " \"" + name + "\"").WaitForExit();
            }
        }

        internal static void Resources()
        {
            // The user's data folder, which the program's start makes (mainCore hands it to the WCF client helper).
            _ = RentaZo.Controls.PathHelper.UserDataDir;
            RentaZo.Common.RentaZoResourceManager.InitForNonFixLangMode();
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
        }

        /// <summary>
        /// Runs a test in an application domain of its own, as a new start of the program: the program's start sets
        /// process-wide singletons once. xunit's own exceptions do not cross application domains, so a failure comes
        /// back with its whole text.
        /// </summary>
        internal static void InNewProgram(System.CrossAppDomainDelegate test)
        {
            // The test run's set-up.
            InDomainOf(System.AppDomain.CurrentDomain.SetupInformation, domain => domain.DoCallBack(new InDomain(test).Run));
        }

        /// <summary>
        /// Runs <paramref name="run"/> on a new domain of <paramref name="setup"/>, its shadow copies in a folder of the domain's
        /// own, removed with it (Mono leaves them). It runs on a thread of its own: Mono 6.8 keeps, on a thread that lost a race
        /// to initialize a class, that class's address as still being initialized, so the same thread in a later domain would
        /// take a new class at that freed address for a recursive type definition (TypeLoadException), or look in it for a
        /// field or method that the class it stood for has (MissingFieldException, MissingMethodException). The pool's threads
        /// serve every domain, so a run that fails with one of these runs once more, in a new domain: one that the program's
        /// own code gives fails again.
        /// </summary>
        private static void InDomainOf(System.AppDomainSetup setup, System.Action<System.AppDomain> run, bool once = false)
        {
            setup.CachePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-" + System.Guid.NewGuid().ToString("N"));
            var domain = System.AppDomain.CreateDomain("program", null, setup);
            System.Exception failure = null;
            try
            {
                var thread = new System.Threading.Thread(() => { try { run(domain); } catch (System.Exception e) { failure = e; } });
                thread.SetApartmentState(System.Threading.Thread.CurrentThread.GetApartmentState());
                thread.Start();
                thread.Join();
            }
            finally
            {
                System.AppDomain.Unload(domain);
                try { System.IO.Directory.Delete(setup.CachePath, true); } catch (System.IO.IOException) { }
            }
            if (failure != null && !once && System.Linq.Enumerable.Any(
                    new[] { typeof(System.TypeLoadException), typeof(System.MissingFieldException), typeof(System.MissingMethodException) },
                    type => failure.Message.Contains(type.FullName)))
                InDomainOf(setup, run, true);
            else if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// As <see cref="InNewProgram"/>, with the program's own folder as built (050's output, its configuration file) as the
        /// domain's base: the program's parts, filters and defaults are only what that folder holds. The tests' own
        /// assemblies (this one, xunit) are taken from the test folder.
        /// </summary>
        internal static void InProgramFolder(System.CrossAppDomainDelegate test)
        {
            string program = System.IO.Path.GetFullPath(System.Linq.Enumerable.Single(
                System.Reflection.CustomAttributeExtensions.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>(typeof(ProgramStart).Assembly),
                a => a.Key == "ProgramFolder").Value);
            // Shadow copies, as the test run's (without them Mono's test host stops at a later domain's window message).
            var setup = new System.AppDomainSetup { ApplicationBase = program, ConfigurationFile = System.IO.Path.Combine(program, "RentaZo.exe.config"), ShadowCopyFiles = "true" };
            InDomainOf(setup, domain => ((InProgramDomain)domain.CreateInstanceFromAndUnwrap(new System.Uri(typeof(ProgramStart).Assembly.CodeBase).LocalPath,
                typeof(InProgramDomain).FullName)).Run(new InDomain(test)));
        }

        private class InProgramDomain : System.MarshalByRefObject
        {
            public InProgramDomain()
            {
                string tests = System.IO.Path.GetDirectoryName(new System.Uri(typeof(InProgramDomain).Assembly.CodeBase).LocalPath);
                System.AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    string name = new System.Reflection.AssemblyName(e.Name).Name, file = System.IO.Path.Combine(tests, name + ".dll");
                    return (name == typeof(InProgramDomain).Assembly.GetName().Name || name.StartsWith("xunit")) && System.IO.File.Exists(file)
                        ? System.Reflection.Assembly.LoadFrom(file) : null;
                };
            }

            /// <summary>
            /// The program is the domain's entry assembly, as when it runs (its parts read the program's folder and name from
            /// it): its Main, with the switch that only writes the command-line help, runs first.
            /// </summary>
            public void Run(InDomain test)
            {
                System.AppDomain.CurrentDomain.ExecuteAssembly(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "RentaZo.exe"), new[] { "/?" });
                test.Run();
            }
        }

        [System.Serializable]
        private class InDomain
        {
            private readonly System.CrossAppDomainDelegate test;
            public InDomain(System.CrossAppDomainDelegate test) { this.test = test; }
            /// <summary>
            /// A failure's text begins with the false recursive type definition (see InDomainOf) that the program logged
            /// meanwhile, as when a pool thread met it making a service that the program then lacks, so that the run goes again,
            /// and ends with the logged failures of the program's jobs, as the job that a progress form showed failing.
            /// </summary>
            public void Run()
            {
                string falseRecursion = "", failedJobs = "";
                Bridarix.Utils.Log.LogWrite += entry =>
                {
                    for (var e = entry.Exception; e != null && falseRecursion == ""; e = e.InnerException)
                        if (e is System.TypeLoadException && e.Message.StartsWith("Recursive type definition detected"))
                            falseRecursion = e.GetType().FullName + ": " + e.Message + System.Environment.NewLine;
                    if (entry.TraceLevel == System.Diagnostics.TraceLevel.Error && entry.Message.StartsWith("Execution of job"))
                        lock (test)
                            failedJobs += System.Environment.NewLine + entry;
                };
                try { test(); }
                catch (System.Exception e) { throw new System.Exception(falseRecursion + e.ToString() + failedJobs); }
            }
        }

        /// <summary>
        /// The program's start as 050's Main and mainCore make it, up to RentaZoApp.InitializeApp's activation check, which
        /// a test stays behind (no key: the program is unactivated): the activator (ActivatorStartupController), the container
        /// of the program's AddDesktop chain (with the telemetry logger) and <paramref name="services"/> of the test after it,
        /// the module manager, the global settings (with the heavy-resource lifecycle manager), the development switches, the
        /// resource types, the segment searcher, the client's WCF store, and the real main window with the application's command handler and window
        /// manager (InitializeApp before its activation check, with its LanguageTerminal credential provider). Once a process: run it inside <see cref="InNewProgram"/>; the caller disposes the window.
        /// </summary>
        /// <summary>
        /// The TM engine as the program's start sets it up (120 RentaZoApp), with the user's TM and project folders under a folder
        /// of the test's own.
        /// </summary>
        internal static void TMsAndProjectsIn(string root)
        {
            RentaZo.Common.DependencyCollector.SetDependency<RentaZo.CoreStructures.Lookup.IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter", () => RentaZo.TranslationEnvironment.Common.ChangeTrackedLookupExecuter.Instance);
            RentaZo.TranslationMemory.TMEngineCollection.Init(System.IO.Path.Combine(root, "TMs"), System.IO.Path.Combine(root, "TMs"), System.Diagnostics.TraceLevel.Off);
            RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsCustomPath = System.IO.Path.Combine(root, "Projects");
            RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath = System.IO.Path.Combine(root, "TMs");
        }

        /// <summary>
        /// A project made as the new-project wizard's template path makes it (120 CreateProjectFromTemplateJob): the default
        /// template, en->de, its working TM named "<paramref name="name"/> TM" and the run's folder, with the one document
        /// <paramref name="docName"/> of <paramref name="text"/> under <paramref name="root"/>; not yet finalized.
        /// </summary>
        internal static RentaZo.Project.ProjectDocument ProjectFromTemplate(RentaZo.MainWindow mainWindow, string root, string name, string docName, string text)
        {
            var template = RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateData.CreateDefault();
            template.ProjectTMs.WorkingTMNamingRule = name + " TM " + System.IO.Path.GetFileName(root);
            var asm = typeof(RentaZo.Project.ProjectDocument).Assembly;
            object createParams = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateParams"),
                name, "Client", "Project", "Subject", "Domain", "made from a template", "eng", new System.Collections.Generic.List<string> { "ger" },
                new RentaZo.Common.ResFx.ResourceInfo(System.Guid.NewGuid(), "Template", "", false, false), template, null, null);
            string doc = System.IO.Path.Combine(root, "src", docName);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(doc));
            System.IO.File.WriteAllText(doc, text);
            object docSource = System.Activator.CreateInstance(asm.GetType("RentaZo.Project.CreateProjectFromTemplateDocSourceParams"),
                new System.Collections.Generic.List<string> { doc }, false, System.IO.Path.GetDirectoryName(doc));
            var project = new RentaZo.Project.ProjectDocument();
            Xunit.Assert.True((bool)asm.GetType("RentaZo.Project.CreateProjectFromTemplateJob").GetMethod("CreateProject").Invoke(null,
                new object[] { RentaZo.Controls.ParentForm.CreateParentForm(mainWindow), project, createParams, docSource, null }));
            return project;
        }

        /// <summary>Every control below the given one, at any depth.</summary>
        internal static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control c) =>
            System.Linq.Enumerable.SelectMany(System.Linq.Enumerable.Cast<System.Windows.Forms.Control>(c.Controls),
                x => System.Linq.Enumerable.Concat(new[] { x }, Descendants(x)));

        internal static RentaZo.MainWindow Program(System.Func<Microsoft.Extensions.DependencyInjection.IServiceCollection, Microsoft.Extensions.DependencyInjection.IServiceCollection> services = null)
        {
            Resources();
            InstallDefaults();
            // Main: the log, the activator (no key stored: unactivated), then the container (initDependencies).
            Bridarix.Utils.Log.Initialize("rentaZo", "rentaZo");
            var started = RentaZo.ActivatorStartupController.Initialize();
            if (started != RentaZo.ActivatorStartupController.Result.Succesful)
                throw new System.InvalidOperationException("The program's start refused: " + started);
            RentaZo.ApplicationFramework.Images.BasicImageProvider.Init(new RentaZo.ApplicationFramework.Images.AssemblyImageSource("RentaZo.Controls", "RentaZo.Controls.Resources"));
            var collection = (Microsoft.Extensions.DependencyInjection.IServiceCollection)typeof(RentaZo.MainWindow).Assembly
                .GetType("RentaZo.Dependencies.ServiceCollectionExtensions").GetMethod("AddDesktop")
                .Invoke(null, new object[] { new Microsoft.Extensions.DependencyInjection.ServiceCollection() });
            RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(services == null ? collection : services(collection));

            // mainCore, up to the main window.
            RentaZo.Common.Framework.Modules.ModuleManager.Initialize(new RentaZo.Controls.UnsignedPluginApprove(), new RentaZo.Common.Framework.Modules.ModuleEnvironmentClient());
            RentaZo.Application.RentaZoApp.InitGlobalSettings();
            RentaZo.Common.Framework.GlobalServiceManager.Instance.BaseServices.SetClientDevConfig(RentaZo.Project.Services.ClientDevConfig.Instance);
            RentaZo.Application.RentaZoApp.InitResFx();
            RentaZo.CoreStructures.TheSegmentSearcherFactory.SetFactory(new RentaZo.CoreStructures.SegmentSearcherFactory());
            var user = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance;
            RentaZo.Security.Client.WCF.WcfClientHelper.InitForRentaZo(false, RentaZo.Common.Async.DelayedTaskAwaiter.Ready(),
                user.WcfUseReliableSessionAsDefault, user.WcfChannelInactivityTimeout, RentaZo.Controls.PathHelper.UserDataDir);
            var mainWindow = new RentaZo.MainWindow();
            mainWindow.Disposed += (sender, e) => RentaZo.ActivatorStartupController.UnInitialize();   // Main's end, once the window is gone
            var nudge = new ScrollWaitNudge();
            mainWindow.Disposed += (sender, e) => nudge.Dispose();
            // A job's progress form that shows the job's failure waits for the user's Close (JobWithProgressFormExecuter): one
            // still shown after 30 s is closed, so that its test fails, with the job's logged exception (see InDomain), and does
            // not wait forever.
            var hasError = typeof(RentaZo.Common.ProgressForm).GetField("hasError", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var shownWithError = new System.Collections.Generic.Dictionary<RentaZo.Common.ProgressForm, System.DateTime>();
            var errorCloser = new System.Threading.Timer(_ =>
            {
                // The form list changed meanwhile, or the form went (InvalidOperationException, ObjectDisposedException): the next tick looks again.
                try
                {
                    lock (shownWithError)
                        foreach (var form in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<RentaZo.Common.ProgressForm>(System.Windows.Forms.Application.OpenForms)))
                            if (!form.Visible || !(bool)hasError.GetValue(form))
                                shownWithError.Remove(form);
                            else if (!shownWithError.ContainsKey(form))
                                shownWithError[form] = System.DateTime.Now;
                            else if (System.DateTime.Now - shownWithError[form] > System.TimeSpan.FromSeconds(30))
                                form.BeginInvoke(new System.Action(form.Close));
                }
                catch (System.InvalidOperationException) { }
            }, null, 2000, 2000);
            mainWindow.Disposed += (sender, e) => errorCloser.Dispose();
            RentaZo.Controls.ThreadParentFormHelper.RegisterApplicationMainForm(mainWindow);
            RentaZo.Controls.PreviewFramework.ExternalPreview.PreviewToolManager.Init(RentaZo.Controls.Application.UserSettings.PreviewToolSettings.Instance);
            RentaZo.Controls.PreviewFramework.PreviewDispatcher.Init(mainWindow, RentaZo.Controls.PreviewFramework.ExternalPreview.PreviewToolManager.Instance,
                RentaZo.Controls.Application.UserSettings.PreviewToolSettings.Instance);

            // RentaZoApp.InitializeApp up to its activation check: the session manager, LanguageTerminal (its JWT manager, the
            // stored account's provider), the command handler (with the container's telemetry logger), then AppModel.Initialize (commands, window manager, its status strip) and the user's settings.
            var hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            object Control(string name) => typeof(RentaZo.MainWindow).GetField(name, hidden).GetValue(mainWindow);
            var app = RentaZo.Application.RentaZoApp.Instance;
            RentaZo.Security.ClientSessionManager.Init(user.UseWcf, new RentaZo.Controls.Security.UIHandlerForClientSessionManager(),
                new RentaZo.Security.Client.Login.LoginClientFactory { LanguageTerminalUserDataProvider = new RentaZo.Controls.LanguageTerminal.User.LanguageTerminalUserDataProvider() });
            RentaZo.Project.LogicAndData.LanguageTerminal.LTManager.Initialize();
            RentaZo.Common.LanguageTerminal.LTCredentialProvider.Init(new RentaZo.Project.LogicAndData.LanguageTerminal.LTCredentialProvider());
            RentaZo.Common.AsyncProcessingBase.MainWindow = mainWindow;
            typeof(RentaZo.Application.RentaZoApp).GetField("appLevelCommandHandler", hidden).SetValue(app, new RentaZo.Project.RentaZoAppLevelCommandHandler(mainWindow,
                Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>(RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider)));
            typeof(RentaZo.ApplicationFramework.AppModel).GetMethod("Initialize", hidden).Invoke(app, new[] { mainWindow, Control("mainTabCtrl"), Control("ribbonControl1") });
            app.WindowManager.AppStatusStrip = (System.Windows.Forms.StatusStrip)Control("statusStrip");
            typeof(RentaZo.Application.RentaZoApp).GetMethod("LoadUserSettings", hidden).Invoke(app, null);
            // InitializeApp after its activation check, which an unactivated copy passes once its activation wizard is closed:
            // the application's services (the application object that the resource lists ask which resources projects use).
            typeof(RentaZo.Application.RentaZoApp).GetMethod("registerApplicationServices", hidden).Invoke(app, null);
            // mainCore after InitializeApp: the window's ribbon, the pinned templates, the ribbon's customization, the recent projects,
            // through which a project becomes the current one, the ribbon's update to the commands that have handlers, and the jump list.
            typeof(RentaZo.MainWindow).GetMethod("buildRibbon", hidden).Invoke(mainWindow, null);
            RentaZo.Project.ProjectTemplate.PinnedTemplateManager.Initialize();
            RentaZo.Project.ProjectTemplate.PinnedTemplateManager.Instance.RegisterGallery(mainWindow, (DevExpress.XtraBars.RibbonGalleryBarItem)Control("rgPinnedTemplates"));
            RentaZo.Controls.UIThreadInvokeService.ShowRibbonCustomizationFormDelegate = () =>
            {
                using (var form = new RentaZo.Project.RibbonLayout.RibbonCustomizationForm((DevExpress.XtraBars.Ribbon.RibbonControl)Control("ribbonControl1")))
                    form.ShowDialog(mainWindow);
            };
            typeof(RentaZo.MainWindow).GetMethod("initializeRecentProjects", hidden).Invoke(mainWindow, null);
            RentaZo.ApplicationFramework.CommandManager.Instance.UpdateCommandUIStates();
            try { RentaZo.Project.LogicAndData.JumplistManager.Initialize(); }
            catch (System.Exception ex) when (ex is System.IO.FileNotFoundException || ex is System.TypeLoadException) { }
            return mainWindow;
        }

        /// <summary>
        /// Mono's X11 driver, having scrolled a window, waits on the UI thread for the X server's NoExpose event of that window;
        /// a second thread that pumps messages meanwhile (a job's worker waiting for a nested job, as a local project made from
        /// a template imports its files) can take that event off the shared connection, and the UI thread then waits forever.
        /// While the program runs, each window of the display is sent that event every two seconds from a connection of its
        /// own; the driver drops one that nothing waits for.
        /// </summary>
        private sealed class ScrollWaitNudge : System.IDisposable
        {
            [System.Runtime.InteropServices.DllImport("libX11")] private static extern System.IntPtr XOpenDisplay(System.IntPtr name);
            [System.Runtime.InteropServices.DllImport("libX11")] private static extern int XCloseDisplay(System.IntPtr display);
            [System.Runtime.InteropServices.DllImport("libX11")] private static extern int XFlush(System.IntPtr display);
            [System.Runtime.InteropServices.DllImport("libX11")] private static extern int XFree(System.IntPtr data);
            [System.Runtime.InteropServices.DllImport("libX11")] private static extern System.IntPtr XDefaultRootWindow(System.IntPtr display);
            [System.Runtime.InteropServices.DllImport("libX11")]
            private static extern int XQueryTree(System.IntPtr display, System.IntPtr window, out System.IntPtr root, out System.IntPtr parent, out System.IntPtr children, out int count);
            [System.Runtime.InteropServices.DllImport("libX11")]
            private static extern int XSendEvent(System.IntPtr display, System.IntPtr window, bool propagate, System.IntPtr mask, long[] xevent);

            private const int NoExpose = 14;
            private System.IntPtr display;
            private readonly System.Threading.Timer timer;

            public ScrollWaitNudge()
            {
                if (System.Environment.OSVersion.Platform == System.PlatformID.Unix && (display = XOpenDisplay(System.IntPtr.Zero)) != System.IntPtr.Zero)
                    timer = new System.Threading.Timer(_ =>
                    {
                        lock (this)
                            if (display != System.IntPtr.Zero)
                            {
                                sendBelow(XDefaultRootWindow(display));
                                XFlush(display);
                            }
                    }, null, 2000, 2000);
            }

            private void sendBelow(System.IntPtr window)
            {
                if (XQueryTree(display, window, out _, out _, out System.IntPtr children, out int count) == 0)
                    return;
                var windows = new System.IntPtr[count];
                if (count > 0)
                    System.Runtime.InteropServices.Marshal.Copy(children, windows, 0, count);
                if (children != System.IntPtr.Zero)
                    XFree(children);
                foreach (var child in windows)
                {
                    // An XEvent of 24 words: the type first, the drawable that the driver waits on fifth.
                    var xevent = new long[24];
                    xevent[0] = NoExpose;
                    xevent[4] = (long)child;
                    XSendEvent(display, child, false, System.IntPtr.Zero, xevent);
                    sendBelow(child);
                }
            }

            public void Dispose()
            {
                lock (this)
                {
                    timer?.Dispose();
                    if (display != System.IntPtr.Zero)
                        XCloseDisplay(display);
                    display = System.IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// The installer's step: the deployed default light resources (050's Resources/Defaults, copied to the output) go
        /// where ClientResourceManager reads them, the path joined as the program joins it; the files at its top beside them.
        /// </summary>
        internal static void InstallDefaults()
        {
            string defaults = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                RentaZo.Common.AppDefines.ClientAppDirName + "\\Resources\\Defaults");
            foreach (string typeDir in System.IO.Directory.GetDirectories(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources", "Defaults")))
            {
                string installed = defaults + "\\" + System.IO.Path.GetFileName(typeDir);
                System.IO.Directory.CreateDirectory(installed);
                foreach (string file in System.IO.Directory.GetFiles(typeDir))
                    System.IO.File.Copy(file, System.IO.Path.Combine(installed, System.IO.Path.GetFileName(file)), true);
            }
            // The files at the top of Defaults (the auto-update settings, the Unicode character data) go to the program's folder there.
            string common = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), RentaZo.Common.AppDefines.ClientAppDirName);
            foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Resources", "Defaults")))
                System.IO.File.Copy(file, System.IO.Path.Combine(common, System.IO.Path.GetFileName(file)), true);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
