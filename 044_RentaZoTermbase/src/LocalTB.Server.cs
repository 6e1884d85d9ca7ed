using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;

namespace RentaZo.Termbase
{
	/// <summary>
	/// The older LocalTB's server operations, which 237's ServerTermbaseManager (in no part of the first commit) calls on the
	/// termbases it has loaded: written from those calls, each on the engine's build session (its property, meta, qTerm and
	/// offline-copy operations), committed where the session changes the termbase.
	/// </summary>
	public partial class LocalTB
	{
		private void inBuildSession(Action<BuildSession> action, bool commit)
		{
			BuildSession session = myTermbase.GetBuildSession(LifecycleManagedResourceTag.Unknown);
			try
			{
				action(session);
				if (commit)
				{
					session.Commit();
				}
			}
			finally
			{
				session.TryDispose();
			}
		}

		/// <summary>Changes the termbase's info from a global info (as UpdateInfoEx with its update info).</summary>
		public void UpdateInfoEx(TBGlobalInfo info)
		{
			UpdateInfoEx(new TBUpdateInfo(info));
		}

		/// <summary>Changes the termbase's properties, meta definitions and termbase-level meta values at once.</summary>
		public void UpdateAttributes(TBGlobalInfo tbInfo, TBMetaDefinitionData metaDefs, TBMetaData customMetas)
		{
			inBuildSession(session =>
			{
				if (tbInfo != null)
				{
					session.UpdateInfo(TBGlobalInfo.CreateWithUpdateInfo(myTermbase.Info, new TBUpdateInfo(tbInfo)));
				}
				if (metaDefs != null)
				{
					session.UpdateMetaDefinitions(metaDefs);
				}
				if (customMetas != null)
				{
					session.UpdateCustomMetas(customMetas);
				}
			}, true);
		}

		/// <summary>Makes the termbase a qTerm termbase.</summary>
		public void ConvertToQTerm()
		{
			inBuildSession(session => session.ConvertToQTerm(), true);
		}

		/// <summary>The data a client builds its offline copy from, for the given user and rights.</summary>
		public MemoryStream GetOfflineConstructData(string userName, int userRights)
		{
			string fileName = Path.GetTempFileName();
			try
			{
				inBuildSession(session => session.GetOfflineConstructData(fileName, userName, userRights), false);
				return new MemoryStream(File.ReadAllBytes(fileName));
			}
			finally
			{
				tryDelete(fileName);
			}
		}

		/// <summary>
		/// Takes an offline copy's modifications into the master termbase and returns what the copy has to download. Whether
		/// the copy stays alive is the caller's (it releases it otherwise).
		/// </summary>
		public MemoryStream SynchronizeMaster(MemoryStream modifications, bool keepAliveOfflineCopy, Guid offlineCopyGuid, string userName, int userRights)
		{
			string uploaded = Path.GetTempFileName();
			string toDownload = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(uploaded, modifications != null ? modifications.ToArray() : new byte[0]);
				inBuildSession(session => session.SynchronizeMaster(uploaded, toDownload, offlineCopyGuid, userName, userRights), false);
				return new MemoryStream(File.ReadAllBytes(toDownload));
			}
			finally
			{
				tryDelete(uploaded);
				tryDelete(toDownload);
			}
		}

		public void ReleaseOfflineCopy(Guid offlineCopyGuid)
		{
			inBuildSession(session => session.ReleaseOfflineCopy(offlineCopyGuid), false);
		}

		public void SynchroFinished(Guid offlineCopyGuid, int transactionCode)
		{
			inBuildSession(session => session.SynchroFinished(offlineCopyGuid, transactionCode), false);
		}

		private static void tryDelete(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}
			}
			catch (IOException)
			{
			}
		}
	}
}
