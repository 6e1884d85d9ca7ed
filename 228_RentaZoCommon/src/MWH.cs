using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Common
{
    /// <summary>
    /// Basic facade; tries to return the matching platform dependent implementation.
    /// </summary>
    public class MWH
    {
        static IMouseWheelHook instance = null;

        public static IMouseWheelHook Instance
        {
            get
            {
                // Lazily created on first access; any load failure is logged and replaced by a
                // no-op hook, so callers always get an instance.
                if (instance == null) {
                    try {
                        instance = loadDll(Is64BitOS.YesOrNo);
                    } catch (Exception ex) {
                        Log.WriteError("Failed to load mouse wheel hook from platform-dependent DLL, falling back to dummy", ex);
                        instance = new DummyMWH();
                    }
                }
                
                return instance;
            }
        }

        /// <summary>
        /// Lets callers check without triggering the load.
        /// </summary>
        public static bool HasInstance
        {
            get { return instance != null; }
        }

        public static void Uninstall()
        {
            if (instance != null) {
                instance.Dispose();
                instance = null;
            }
        }

        static IMouseWheelHook loadDll(bool is64BitOS)
        {
            // First trying to load assembly from explicit path in order to be able to load files from a directory given with backslashes.
            // Assemby.Load method will not find the DLLs in this case
            string executionFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Remove(0, 6);
            // The 32-bit DLL name is used whatever is64BitOS says.
            string dllName = "RentaZo.MWH32.dll";

            string filePath = Path.Combine(executionFolder, dllName);

            Assembly assembly = Assembly.LoadFrom(filePath);
            Type type = assembly.GetType("RentaZo.MWH.MouseWheelHook");
            MethodInfo method = type.GetMethod("Create");

            // Create is invoked as a static method with no arguments.
            return (IMouseWheelHook)method.Invoke(null, null);
        }

        /// <summary>
        /// Fallback that never raises MouseWheel.
        /// </summary>
        class DummyMWH : IMouseWheelHook
        {
            public event MouseEventHandler MouseWheel;

            public void Dispose()
            { }
        }
    }
}
