using System;
using System.Data;
using System.Text;
using System.ServiceModel.Security;

using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Threading;

using RentaZo.TranslationEnvironment;
using RentaZo.Termbase.Common;
using RentaZo.Controls;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Security;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

namespace RentaZo.Termbase
{
    /// <summary>
    /// Class that contains helper functions for initializing Direct TB access.
    /// </summary>
    public static class TBDirectAccessHelper
    {
        /// <summary>
        /// Unintialize a TB direct access handler.
        /// </summary>
        private static void uninitHandler(TBGlobalInfo tbInfo, IDisposable handler)
        {
            // A null handler means initialization failed, so no resource release is reported for
            // it.
            if (handler != null)
            {
                // Dispose handler.
                try { handler.Dispose(); }
                catch {}

                // Balances the ReportResourceUse(..., true) made when the edit, export or import
                // handler was created.
                HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, false);
            }
        }

        /// <summary>
        /// Initialize the TB direct edit handeler.
        /// </summary>
        /// <param name="tbInfo">The TB info.</param>
        /// <param name="tbDirectEditHandler">The tb direct edit handler.</param>
        /// <returns>True on success.</returns>
        public static bool InitTBDirectEditHandler(TBGlobalInfo tbInfo, out ITBDirectEditHandler tbDirectEditHandler)
        {
            tbDirectEditHandler = null;

            try
            {
                if (tbInfo.IsLocal())
                {
                    // An empty user name in the entry info falls back to the Windows login name.
                    string currUserName = ProjectTBManager.Instance.EntryInfo.UserName != "" ? ProjectTBManager.Instance.EntryInfo.UserName : SystemInformation.UserName;
                    // Only a ResourceType.Local database is opened as existing; other local types
                    // open with false.
                    bool openExisting = (tbInfo.Type == ResourceType.Local);
                    tbDirectEditHandler = new LocalTBDirectEditHandler(TBFunctions.GetTB(tbInfo.Guid), tbInfo.Guid, true, currUserName, openExisting, false);
                }
                else
                {
                    // Language Terminal databases cannot be edited directly, so they are rejected
                    // before any server call.
                    if (tbInfo.TBType == TBType.LanguageTerminal) throw new NotSupportedException("This operation is not supported for Language Terminal resources.");

                    try
                    {
                        // Denied access only matters for the registration refresh, so direct edit
                        // continues without it.
                        ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);
                    }
                    catch (SecurityAccessDeniedException)
                    {
                        // No access. Not a problem with dirext edit.
                    }
                    // Only WCF servers are supported; older servers end in the
                    // NotSupportedException below.
                    if (ClientSessionManager.Instance.ServerSupportsWCF(tbInfo.Url))
                    {
                        IServerTermbaseDirectEditManager tbManager = RemotingObjectFactory.GetServerTermbaseDirectEditManager(tbInfo.Url, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
                        tbDirectEditHandler = new RemoteTBDirectEditHandler(tbInfo.Url, tbInfo.Guid, tbManager, true);
                    }
                    else
                    {
                        // NEW-5.5: Removed remoting support, because terminal is referencing GUI assembly... 
                        throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Special case for exclusion
                if (ex is ExclusionException || ex is TBExclusionException || (ex is TBIdentifiedException && ex.InnerException is TBExclusionException))
                {
                    string message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ExclusionError");
                    string caption = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Caption");
                    MessageBoxEx.ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.InitFailed", false);

                // The out handler may still be null here; callers must check the return value
                // before using it.
                return false;
            }

            // As with the export and import paths, resource use is reported for an edit handler,
            // and UnInitTBDirectEditHandler reports the release through uninitHandler.
            HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
            return true;
        }

        /// <summary>
        /// Unintialize the TB direct edit handeler.
        /// </summary>
        public static void UnInitTBDirectEditHandler(TBGlobalInfo tbInfo, ref ITBDirectEditHandler tbDirectEditHandler)
        {
            uninitHandler(tbInfo, tbDirectEditHandler);
            // The caller's reference is cleared so a second uninit call does nothing.
            tbDirectEditHandler = null;
        }

        /// <summary>
        /// Initialize the TB export handeler.
        /// </summary>
        /// <param name="tbInfo">The TB info.</param>
        /// <param name="tbExportHandler">The tb export handler.</param>
        /// <param name="handleExceptions">Report exceptions instead of rethrowing them.</param>
        /// <returns>True on success.</returns>
        public static bool InitTBExportHandler(
            TBGlobalInfo tbInfo,
            out ITBExportHandler tbExportHandler,
            bool handleExceptions)
        {
            tbExportHandler = null;

            try
            {
                if (tbInfo.IsLocal())
                {
                    string currUserName = ProjectTBManager.Instance.EntryInfo.UserName != "" ? ProjectTBManager.Instance.EntryInfo.UserName : SystemInformation.UserName;
                    // The handler is created as an export handler, with the edit flag false and
                    // opening the existing database.
                    tbExportHandler = new LocalTBDirectEditHandler(TBFunctions.GetTB(tbInfo.Guid), tbInfo.Guid, false, currUserName, true, true);
                }
                else
                {
                    if (tbInfo.TBType == TBType.LanguageTerminal) throw new NotSupportedException("This operation is not supported for Language Terminal resources.");

                    // Unlike direct edit, a SecurityAccessDeniedException here fails the whole
                    // initialization.
                    ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);
                    if (ClientSessionManager.Instance.ServerSupportsWCF(tbInfo.Url))
                    {
                        IServerTermbaseExportManager tbManager = RemotingObjectFactory.GetServerTermbaseExportManager(tbInfo.Url, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
                        tbExportHandler = new RemoteTBExportHandler(tbInfo.Url, tbInfo.Guid, tbManager);
                    }
                    else
                    {
                        // NEW-5.5: Removed remoting support, because terminal is referencing GUI assembly... 
                        throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                    }
                }

                // This is only reached once a handler exists, so only successful inits are counted
                // as in use.
                HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
            }
            catch (Exception ex)
            {
                // This is silent mode (used by script execution). Just let the exception bubble
                // There is a possibility that the handler is not initialize, but it is ok, as the
                // exception will be reported by the script caller routine.
                if (!handleExceptions) throw ex;

                // Exclusion uses an export-specific message, with the application name as caption.
                if (ex is ExclusionException || ex is TBExclusionException || (ex is TBIdentifiedException && ex.InnerException is TBExclusionException))
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVExportExclusion.Text"),
                        AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.InitFailed", false);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Unintialize the TB export handeler.
        /// </summary>
        public static void UnInitTBExportHandler(TBGlobalInfo tbInfo, ref ITBExportHandler tbExportHandler)
        {
            uninitHandler(tbInfo, tbExportHandler);
            tbExportHandler = null;
        }

        /// <summary>
        /// Initialize the TB import handeler.
        /// </summary>
        /// <param name="tbInfo">The TB info.</param>
        /// <param name="tbImportHandler">The tb import handler.</param>
        /// <param name="handleExceptions">Report exceptions instead of rethrowing them.</param>
        /// <returns>True on success.</returns>
        public static bool InitTBImportHandler(
           TBGlobalInfo tbInfo,
           out ITBImportHandler tbImportHandler,
           bool handleExceptions)
        {
            tbImportHandler = null;

            try
            {
                if (tbInfo.IsLocal())
                {
                    string currUserName = ProjectTBManager.Instance.EntryInfo.UserName != "" ? ProjectTBManager.Instance.EntryInfo.UserName : SystemInformation.UserName;
                    // Local imports get the same user name fallback as direct edit.
                    tbImportHandler = new LocalTBImportHandler(TBFunctions.GetTB(tbInfo.Guid), currUserName);
                }
                else
                {
                    if (tbInfo.TBType == TBType.LanguageTerminal) throw new NotSupportedException("This operation is not supported for Language Terminal resources.");

                    ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);
                    if (ClientSessionManager.Instance.ServerSupportsWCF(tbInfo.Url))
                    {
                        IServerTermbaseImportManager tbManager = RemotingObjectFactory.GetServerTermbaseImportManager(tbInfo.Url, RentaZo.Common.Remoting.RemotingGuiBehavior.Modal);
                        tbImportHandler = new RemoteTBImportHandler(tbInfo.Url, tbInfo.Guid, tbManager);
                    }
                    else
                    {
                        // NEW-5.5: Removed remoting support, because terminal is referencing GUI assembly... 
                        throw new NotSupportedException("Used only by pre 6.5 client/server communication.");
                    }
                }

                // This must be paired with UnInitTBImportHandler so the resource use is released.
                HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
            }
            catch (Exception ex)
            {
                // This is silent mode (used by script execution). Just let the exception bubble
                // There is a possibility that the handler is not initialize, but it is ok, as the
                // exception will be reported by the script caller routine.
                if (!handleExceptions) throw ex;

                // Read-only is checked before exclusion so a read-only database gets its own
                // warning.
                if (ex is TBReadOnlyException)
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVImportReadOnly.Text"),
                        AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else if (ex is ExclusionException || ex is TBExclusionException || (ex is TBIdentifiedException && ex.InnerException is TBExclusionException))
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVImportExclusion.Text"),
                        AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.InitFailed", false);
                // When handleExceptions is true, every failure is reported to the user and turned
                // into false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unintialize the TB import handeler.
        /// </summary>
        public static void UnInitTBImportHandler(TBGlobalInfo tbInfo, ref ITBImportHandler tbImportHandler)
        {
            uninitHandler(tbInfo, tbImportHandler);
            // The caller's reference is cleared so a second uninit call does nothing.
            tbImportHandler = null;
        }
    }
}
