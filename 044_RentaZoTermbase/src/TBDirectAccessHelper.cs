/*
 * Opens and closes handlers for direct editing, export and import of a termbase that is either
 * local or on a server. Each Init method first registers a local termbase with TermbaseManager,
 * then asks for its project info. For a local termbase it builds a handler around the LocalTB data
 * object. For a remote one it updates the remote registration and wraps a handler the server
 * creates. Init failures are shown to the user and return false. Each UnInit method disposes the
 * handler, unregisters a local termbase and clears the caller's reference.
 */
using TBCompositException = RentaZo.Common.Application.TBIdentifiedException;
using Bridarix.Utils.Threading;
using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
using TBExclusionException = RentaZo.TBEngineWrapper.TBExclusionException;
using TBReadOnlyException = RentaZo.Termbase.Common.TBReadOnlyException;
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Common.Remoting;
using RentaZo.TBEngineWrapper;
using RentaZo.Common.Application;

namespace RentaZo.Termbase.Legacy
{
	public static class TBDirectAccessHelper
	{
		/// <summary>
		/// Dispose errors are swallowed so that the resource-use release and the local
		/// unregistration still run. A null handler skips disposal and the release report, but a
		/// local tbInfo is still removed from TermbaseManager.
		/// </summary>
		private static void uninitHandler(TBGlobalInfo tbInfo, IDisposable handler)
		{
			if (handler != null)
			{
				try
				{
					handler.Dispose();
				}
				catch
				{ }

				RentaZo.Common.ResFx.HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, false);
			}

			if (tbInfo != null && tbInfo.IsLocal())
				TermbaseManager.Instance.RemoveAsNotProject(tbInfo);
		}

		/// <summary>
		/// The fifth constructor argument is true only when Type is LocalTB, so a local cache copy
		/// gets false.
		/// </summary>
		public static bool InitTBDirectEditHandler(TBGlobalInfo tbInfo, out ITBDirectEditHandler tbDirectEditHandler)
		{
			tbDirectEditHandler = null;
			try
			{
				if (tbInfo.IsLocal())
				{
					// this will create the TBProjectInfo inside the TermbaseManager
					TermbaseManager.Instance.AddAsNotProject(tbInfo);
				}

				// For a local termbase this relies on the AddAsNotProject call above; without it
				// the project info would not yet exist.
				TBProjectInfo projectInfo = TermbaseManager.Instance.GetProjectInfo(tbInfo);

				if (tbInfo.IsLocal())
				{
					// Only an empty string falls back to the Windows login name; a null UserName
					// is passed through unchanged.
					string userName = TermbaseManager.Instance.EntryInfo.UserName != "" ? 
										TermbaseManager.Instance.EntryInfo.UserName : 
										SystemInformation.UserName;

					tbDirectEditHandler = new LocalTBDirectEditHandler((LocalTB)projectInfo.DataObject, projectInfo.Guid, true, userName, tbInfo.Type == RentaZo.Common.ResFx.ResourceType.LocalTB, false);
				}
				else
				{
					//Lock it for prolonged use.
					TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);

					//create the remote objects
					IServerTermbaseManager tbManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), tbInfo.Url, "ServerTermbaseManager");
					// The server-side handler is created first. If the client wrapper's
					// constructor throws, that handler is disposed before rethrowing, so it is not
					// left open on the server.
					ITBDirectEditHandler serverDirectEditHandler = tbManager.CreateDirectEditHandler(tbInfo);
					try
					{
						tbDirectEditHandler = new RemoteTBDirectEditHandler(tbInfo.Url, serverDirectEditHandler, true);
					}
					catch
					{
						serverDirectEditHandler.Dispose();
						throw;
					}
				}
			}
			catch (Exception e)
			{
				// Exclusion is recognised in three forms: ExclusionException, the engine's
				// TBExclusionException, or a TBIdentifiedException wrapping the latter. Any other
				// exception goes to ExceptionHandler with the generic init-failed text.
				if (e is ExclusionException
					|| e is RentaZo.TBEngineWrapper.TBExclusionException
					|| e is RentaZo.Common.Application.TBIdentifiedException && e.InnerException is RentaZo.TBEngineWrapper.TBExclusionException)
				{
					string message = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ExclusionError");
					string caption = RentaZoResourceManager.Instance.GetString("TBDirectEdit.Caption");
					MessageBoxEx.ShowInvokeMainForm(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					ExceptionHandler.Instance.WrapAndProcess(e, RentaZoResourceManager.Instance.GetString("Common.InitFailed"), false);
				}

				return false;
			}

			return true;
		}

		public static void UnInitTBDirectEditHandler(TBGlobalInfo tbInfo, ref ITBDirectEditHandler tbDirectEditHandler)
		{
			uninitHandler(tbInfo, tbDirectEditHandler);
			tbDirectEditHandler = null;
		}

		/// <summary>
		/// With handleExceptions false, any exception propagates to the caller instead of producing
		/// a message box and a false return.
		/// </summary>
		public static bool InitTBExportHandler(TBGlobalInfo tbInfo, out ITBExportHandler tbExportHandler, bool handleExceptions)
		{
			tbExportHandler = null;
			try
			{
				if (tbInfo.IsLocal())
				{
					// this will create the TBProjectInfo inside the TermbaseManager
					TermbaseManager.Instance.AddAsNotProject(tbInfo);
				}

				TBProjectInfo projectInfo = TermbaseManager.Instance.GetProjectInfo(tbInfo);

				if (tbInfo.IsLocal())
				{
					string userName = TermbaseManager.Instance.EntryInfo.UserName != "" ? TermbaseManager.Instance.EntryInfo.UserName : SystemInformation.UserName;

					// Export uses the same LocalTBDirectEditHandler class as direct editing, with
					// a different flag combination.
					tbExportHandler = new LocalTBDirectEditHandler((LocalTB)projectInfo.DataObject, projectInfo.Guid, false, userName, true, true);
				}
				else
				{
					//Lock it for prolonged use.
					TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);

					//create the remote objects
					IServerTermbaseManager tbManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), tbInfo.Url, "ServerTermbaseManager");
					ITBExportHandler serverExportHandler = tbManager.CreateExportHandler(tbInfo);
					try
					{
						tbExportHandler = new RemoteTBExportHandler(tbInfo.Url, serverExportHandler);
					}
					catch
					{
						serverExportHandler.Dispose();
						throw;
					}
				}
				// Heavy resource use is reported only after the handler exists;
				// UnInitTBExportHandler reports its release through uninitHandler.
				RentaZo.Common.ResFx.HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
			}
			catch (Exception e)
			{
				if (!handleExceptions)
					throw e;

				if (e is ExclusionException 
				|| e is TBExclusionException
				|| e is TBCompositException && e.InnerException is TBExclusionException)
				{
					MessageBoxEx.ShowInvokeMainForm(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVExportExclusion.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					ExceptionHandler.Instance.WrapAndProcess(e, RentaZoResourceManager.Instance.GetString("Common.InitFailed"), false);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// No registration, resource report or exception handling happens here; the caller supplies
		/// the LocalTB and the user name.
		/// </summary>
		public static ITBExportHandler InitLocalTBExportHandler(Guid guid, LocalTB localTB, string userName)
		{
			return new LocalTBDirectEditHandler(localTB, guid, false, userName, false, true);
		}

		public static void UnInitTBExportHandler(TBGlobalInfo tbInfo, ref ITBExportHandler tbExportHandler)
		{
			uninitHandler(tbInfo, tbExportHandler);
			tbExportHandler = null;
		}

		public static bool InitTBImportHandler(TBGlobalInfo tbInfo, out ITBImportHandler tbImportHandler, bool handleExceptions)
		{
			tbImportHandler = null;
			try
			{
				if (tbInfo.IsLocal())
				{
					// this will create the TBProjectInfo inside the TermbaseManager
					TermbaseManager.Instance.AddAsNotProject(tbInfo);
				}

				TBProjectInfo projectInfo = TermbaseManager.Instance.GetProjectInfo(tbInfo);

				if (tbInfo.IsLocal())
				{
					string userName = TermbaseManager.Instance.EntryInfo.UserName != "" ? TermbaseManager.Instance.EntryInfo.UserName : SystemInformation.UserName;

					// Local import uses the dedicated LocalTBImportHandler rather than the
					// direct-edit handler.
					tbImportHandler = new LocalTBImportHandler((LocalTB)projectInfo.DataObject, userName);
				}
				else
				{
					//Lock it for prolonged use.
					TermbaseManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbInfo.Guid }, false, false);

					//create the remote objects
					IServerTermbaseManager tbManager = (IServerTermbaseManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), tbInfo.Url, "ServerTermbaseManager");
					ITBImportHandler serverImportHandler = tbManager.CreateImportHandler(tbInfo);
					try
					{
						tbImportHandler = new RemoteTBImportHandler(tbInfo.Url, serverImportHandler);
					}
					catch
					{
						serverImportHandler.Dispose();
						throw;
					}
				}
				RentaZo.Common.ResFx.HeavyResourceUsageStatus.Instance.ReportResourceUse(tbInfo.Guid, true);
			}
			catch (Exception e)
			{
				if (!handleExceptions)
					throw e;

				// Read-only is tested before exclusion, so a read-only termbase always gets the
				// read-only message.
				if (e is TBReadOnlyException)
				{
					MessageBoxEx.ShowInvokeMainForm(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVImportReadOnly.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else if (e is ExclusionException 
						|| e is TBExclusionException 
						|| e is TBCompositException && e.InnerException is TBExclusionException)
				{
					MessageBoxEx.ShowInvokeMainForm(RentaZoResourceManager.Instance.GetString("TermBase.TBGlobalSettingsControl.CSVImportExclusion.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				else
				{
					ExceptionHandler.Instance.WrapAndProcess(e, RentaZoResourceManager.Instance.GetString("Common.InitFailed"), false);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Passing the handler by ref lets this method null the caller's variable after disposal.
		/// </summary>
		public static void UnInitTBImportHandler(TBGlobalInfo tbInfo, ref ITBImportHandler tbImportHandler)
		{
			uninitHandler(tbInfo, tbImportHandler);
			tbImportHandler = null;
		}
	}
}
