/*
 * Host-facing engine that hands out lookup sessions sharing one SlateDesktopCode and one options
 * object. Storing translations is not supported, and properties set by the host are ignored.
 */
using System;
using System.Drawing;
using System.Reflection;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.SlateDesktop
{
    public class SlateDesktopEngine : EngineBase
    {
        private readonly SlateDesktopCode implementation;
        private readonly SlateDesktopOptions options;

        internal SlateDesktopEngine(SlateDesktopCode implementation, SlateDesktopOptions options)
        {
            this.options = options;
            this.implementation = implementation;
        }

        public override ISession CreateLookupSession()
        {
            // Every session shares the engine's implementation, so its static cache and lock span
            // all sessions.
            return new SlateDesktopSession(implementation, options);
        }

        public override ISessionForStoringTranslations CreateStoreTranslationSession()
        {
            // Always throws; the director reports StoringTranslationSupported as false.
            throw new NotImplementedException();
        }

        public override void SetProperty(string name, string value)
        {
        }

        public override Image SmallIcon
        {
            // Each read loads a new Image from the embedded PNG resource.
            get { return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.SlateDesktop.SlateDesktopSmallIcon.png")); }
        }

        public override bool SupportsFuzzyCorrection
        {
            get { return false; }
        }

        public override void Dispose()
        {
            this.dispose(true);
        }

        private void dispose(bool disposing)
        {
        }
    }
}
