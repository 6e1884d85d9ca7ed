/*
 * Wraps a PowerPoint application COM object so callers use wrapper types and wrapper enums instead
 * of interop types. Enum properties convert by numeric cast through the extension methods. Each
 * read of Presentations wraps a freshly fetched collection. Quit and ReleaseComObject are separate
 * steps: PowerPointComAppHolder calls Quit only in some cases but always releases.
 */
using Bridarix.Utils;
using MsPPT9.Interop;
using System;
using System.Runtime.InteropServices;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class ApplicationClassWrapper
    {
        private readonly ApplicationClass applicationClass;

        /// <summary>
        /// Starts a new application COM object rather than wrapping an existing one.
        /// </summary>
        public ApplicationClassWrapper()
        {
            applicationClass = new ApplicationClass();
        }

        public ApplicationClassWrapper(ApplicationClass applicationClass)
        {
            this.applicationClass = applicationClass;
        }

        public string Version
        {
            get { return applicationClass.Version; }
        }

        public MsoFeatureInstallWrapper FeatureInstall
        {
            get
            {
                return applicationClass.FeatureInstall.ToWrapper();
            }
            set
            {
                applicationClass.FeatureInstall = value.ToOriginal();
            }
        }

        public PresentationsWrapper Presentations
        {
            get { return new PresentationsWrapper(applicationClass.Presentations); }
        }

        public void Quit()
        {
            applicationClass.Quit();
        }

        public void ReleaseComObject()
        {
            Marshal.ReleaseComObject(applicationClass);
        }
    }
}
