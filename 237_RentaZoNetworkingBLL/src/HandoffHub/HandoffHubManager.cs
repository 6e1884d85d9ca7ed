/*
 * A single MarshalByRefObject instance that builds handoff packages for a server project and
 * serves package files to project admins. CreateHandoff reads the project's details and gathers
 * its distinct assigned users and target languages. It then runs a handoff create job through
 * evaluation and finalization and hands the job to the client job manager. The listing methods
 * query the data layer for the calling session's user inside a transaction-and-connection scope.
 * GetFileSize and both GetFileBytes methods check the Admin right and resolve the name inside the
 * project's handoff packages folder before opening the file, so a file can be read in chunks by
 * offset.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Common.Job;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using System.IO;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.HandoffHub;
using RentaZo.Security;
using RentaZo.Security.Server;
using System.Security.Cryptography;
using Language = RentaZo.Languages.Language; // the older RentaZo.Common.Language

namespace RentaZo.Networking.BLL.HandoffHub
{
	public class HandoffHubManager : MarshalByRefObject, IHandoffHubManager
	{
		private const string sourceForLog = "Handoff hub manager";

		/// <summary>
		/// Set only by CreateInstance; Instance throws ApplicationException until CreateInstance
		/// has run.
		/// </summary>
		private static HandoffHubManager _instance;

		private string ProjectDataPath { get { return ServerConfig.Instance.ProjectDataPath; } }

		/// <summary>
		/// A null lease means remoting never expires this object, so it stays reachable for as long
		/// as the process runs.
		/// </summary>
		public override object InitializeLifetimeService() { return null; }

		public static HandoffHubManager Instance
		{
			get
			{
				if(_instance == null)
					throw new ApplicationException("HandoffHubManager singleton instance not created.");
				return _instance;
			}
		}

		/// <summary>
		/// Each call replaces the stored instance, so a caller that kept an earlier one holds a
		/// different object from the one Instance returns.
		/// </summary>
		public static HandoffHubManager CreateInstance()
		{
			_instance = new HandoffHubManager();
			return _instance;
		}

		public void CreateHandoff(Guid projectGuid)
		{
			ServerProjectDetailedInfo spdi = ServerProjectManager.Instance.GetProjectDetailedInfo(projectGuid);

			//Get users
			List<string> users = new List<string>();
			// Names are compared with the list's default case-sensitive equality, so each distinct
			// non-empty translator or reviewer name is added once. For example, "Ann" on two
			// documents is added once, but "Ann" and "ann" are both kept.
			foreach(ServerProjectTranslationDocInfo sptdi in spdi.ServerProjectTranslationDocs)
			{
				if(!string.IsNullOrEmpty(sptdi.TranslatorName) && !users.Contains(sptdi.TranslatorName))
					users.Add(sptdi.TranslatorName);

				if(!string.IsNullOrEmpty(sptdi.Reviewer1Name) && !users.Contains(sptdi.Reviewer1Name))
					users.Add(sptdi.Reviewer1Name);

				if(!string.IsNullOrEmpty(sptdi.Reviewer2Name) && !users.Contains(sptdi.Reviewer2Name))
					users.Add(sptdi.Reviewer2Name);
			}

			//Get languages
			List<Language> langs = new List<Language>();
			foreach(string langCode in spdi.ServerProjectInfo.TargetLangCodes)
				langs.Add(new Language(langCode));

			//Get a ProjectDoceControl equivalent
			HandoffHubServerProjectDocument doc = new HandoffHubServerProjectDocument(spdi);

			//Make package...
			HandoffHubHandoffCreateJob jb = new HandoffHubHandoffCreateJob(doc);
			// Role 0 is used both here and in the configuration lookup below, so evaluation and
			// finalization work on the same role; the deadline is the moment of the call.
			jb.Evaluate(new HandoffPackageConfiguration() { Deadline = DateTime.Now, Languages = langs.ToArray(), Role = 0, Users = users.ToArray() });
			// Without a stored role-0 configuration, the job is finalized with fixed defaults:
			// join/split off, and local TMs/TBs, previews and skeletons included.
			if(doc.HandoffInfo == null || doc.HandoffInfo.GetGeneralHandoffConfigForRole(0) == null)
			{
				jb.FinalizeWithConfig(new HandoffConfiguration() { AllowJoinSplitIfPossible = false, IncludeLocalTMTBs = true, IncludePreviews = true, IncludeSkeletons = true, PackagesBaseName = "vmi" });
			}
			else
			{
				jb.FinalizeWithConfig(doc.HandoffInfo.GetGeneralHandoffConfigForRole(0));
			}

			// Registration comes last, once the job is fully configured.
			ClientJobManager.Instance.RegisterLocalJob(jb, false);
		}

		public List<BaseHandoffPackageInfo> ListBasePackagesOfCallingUser(Guid projectGuid)
		{
			// The scope is disposed when the method returns, after the data layer has built the
			// list for the session's user SID.
			using(new TransactionAndConnectionScope())
			{
				return HandoffHubDAL.ListBasePackages(projectGuid, Session.Current.UserSid);
			}
		}

		public List<HandoffOnServerInfo> ListMissingHandoffPackagesOfCallingUser(Guid projectGuid, byte userRole)
		{
			using(new TransactionAndConnectionScope())
			{
				return HandoffHubDAL.ListNotDownloadedHandoffs(projectGuid, Session.Current.UserSid, userRole);
			}
		}

		/// <summary>
		/// Builds the path from the configured project data path and the project name, then
		/// compares the fully resolved paths case-insensitively. A name such as "..\\..\\other.txt"
		/// resolves outside the packages folder and throws UnauthorizedAccessException.
		/// </summary>
		private string GetHandoffPackageFilePath(ServerProjectInfo projInfo, string fileName)
		{
			string packagesDir = ProjectDataPath + projInfo.Name + "\\Handoff Packages\\";
			string fileFullPath = packagesDir + fileName;
			string packagesDirFull = Path.GetFullPath(packagesDir);
			if(!Path.GetFullPath(fileFullPath).StartsWith(packagesDirFull, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException("The requested file is not located in the handoff packages folder.");
			return fileFullPath;
		}

		public long GetFileSize(Guid serverProjectGuid, string fileName)
		{
			ServerProjectInfo projInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
			// The project is looked up first, but nothing on disk is touched until the Admin right
			// check passes.
			ServerProjectManager.AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
			string fileFullPath = GetHandoffPackageFilePath(projInfo, fileName);
			FileInfo fileInfo = new FileInfo(fileFullPath);
			return fileInfo.Length;
		}

		public int GetFileBytes(Guid serverProjectGuid, string fileName, ref byte[] buffer, long offset, int count)
		{
			ServerProjectInfo projInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
			ServerProjectManager.AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
			string fileFullPath = GetHandoffPackageFilePath(projInfo, fileName);

			FileStream fs = null;

			try
			{
				fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
				// Read returns the number of bytes actually read, which can be less than count
				// near the end of the file; the caller's buffer must hold at least count bytes.
				fs.Seek(offset, SeekOrigin.Begin);
				int read = fs.Read(buffer, 0, count);
				fs.Close();
				return read;
			}
			finally
			{
				// Also closes the stream when Seek or Read throws.
				if(fs != null)
					fs.Close();
			}
		}

		public int GetFileBytes2(Guid serverProjectGuid, string fileName, out byte[] buffer, long offset, int count)
		{
			ServerProjectInfo projInfo = ServerProjectDAL.GetServerProject(serverProjectGuid);
			ServerProjectManager.AssertRight(serverProjectGuid, ServerProjectPCR.Permissions.Admin);
			buffer = null;
			string fileFullPath = GetHandoffPackageFilePath(projInfo, fileName);

			FileStream fs = null;

			try
			{
				// A fresh 32768-byte array on each call, returned through the out parameter; it
				// stays null if the path check throws.
				buffer = new byte[32768];
				fs = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read);
				fs.Seek(offset, SeekOrigin.Begin);
				int read = fs.Read(buffer, 0, count);
				fs.Close();
				return read;
			}
			finally
			{
				if(fs != null)
					fs.Close();
			}
		}
	}
}
