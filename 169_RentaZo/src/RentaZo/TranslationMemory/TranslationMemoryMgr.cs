/*
 * Static entry points for translation memory tasks. They read the global TM list from an XML file
 * under the application data folder and pass create, rename and info updates to
 * TMOperationsHelper. They also merge concordance results and check whether filters or entry
 * properties apply to a local TM. The applicability checks first require non-null, local global
 * info and then consult the TM's directory only when the TM is intact and valid.
 */
using System.IO;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Activator.Common;
using System;
using System.ComponentModel;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory
{
	public static class TranslationMemoryMgr
	{
		#region TmpGetGlobalList
		
		public static TMGlobalInfoCollection TmpGetGlobalList()
		{
			// Outside runtime usage, for example in a designer, no file is read and an empty list
			// is returned.
			if (LicenseManager.UsageMode != LicenseUsageMode.Runtime)
			{
				return new TMGlobalInfoCollection();
			}

			// A missing registry file gives an empty collection.
			if(SafeSaveLoadFileStream.FileExists(tmpGetRegFilePath()))
			{
				return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<TMGlobalInfoCollection>(tmpGetRegFilePath(), true);
			}
			else
			{
				return new TMGlobalInfoCollection();
			}
		}

		private static string tmpGetRegFilePath()
		{
			// Multi-user deployments read the per-user ApplicationData folder, and all other
			// deployments read the CommonApplicationData folder that every user shares.
			string appDir = Environment.GetFolderPath(DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser ? Environment.SpecialFolder.ApplicationData : Environment.SpecialFolder.CommonApplicationData);
			appDir += @"\" + AppDefines.ClientAppDirName + @"\TranslationMemories.xml";
			return appDir;
		}

		#endregion
		#region CreateTM, DeleteTM

		public static Guid CreateTM(TMCreateInfo createInfo)
		{
			// Any existing directory counts as an existing TM, even an empty one, and creation is
			// refused.
			if (Directory.Exists(createInfo.Directory))
            {
				TMOperationsHelper.ThrowTMAlreadyExists();
			}
			
			return TMOperationsHelper.Create(createInfo);
		}

	    public static TemporaryTM CreateTemporaryTM(string langShortName, bool fragments)
	    {
	        // Temporary TMs always allow missing source tags.
	        return new TemporaryTM(langShortName, fragments, TMITagStrictness.AllowMissingSourceTags);
	    }

		#endregion

		#region UpdateInfo, RenameTM

		public static void UpdateInfoInEngine(string directory, TMUpdateInfo updatedInfo)
		{
			if(updatedInfo == null)
			{
				throw new ArgumentNullException(nameof(updatedInfo));
			}
			
			TMOperationsHelper.UpdateInfo(directory, updatedInfo);
		}

		public static TMInfo RenameTM(TMEngineType tmType, string tmName, Guid tmGuid, string directory, string newName)
		{
			// An empty name is rejected with the same ArgumentNullException as null.
			if (String.IsNullOrEmpty(newName)) {
				throw new ArgumentNullException(nameof(newName));
			}
			return TMOperationsHelper.Rename(tmType, tmName, tmGuid, directory, newName);
		}

		#endregion
		#region MergeConcordanceItems, AreFiltersApplicable, ArePropertiesApplicable

		public static ConcordanceItem[] MergeConcordanceItems(List<ConcordanceResult> resultlist, ConcordanceSettings settings, string langShortSrc, string langShortTrg)
		{
			if (resultlist == null)
			{
				// A null list yields an empty array, and otherwise each result's array is merged
				// in list order.
				return new ConcordanceItem[] {};
			}
			List<ConcordanceItem[]> list = new List<ConcordanceItem[]>();
			foreach(var cr in resultlist)
			{
				list.Add(cr.ResultArr);
			}
			return QuerySession.MergeConcordanceResults(list, settings, langShortSrc, langShortTrg);
		}

        public static bool AreFiltersApplicable(TMGlobalInfo globalInfo, List<TMFilter> fList)
        {
            assertGlobalInfoIsLocal(globalInfo);
            // A TM that is not intact or not valid is reported as applicable without asking the
            // engine, but the null and local checks above still throw first.
            if (!globalInfo.IsIntact || !globalInfo.Valid) return true;
        
            return TMOperationsHelper.AreFiltersApplicable(globalInfo.Directory, fList);
        }

        public static bool ArePropertiesApplicable(TMGlobalInfo globalInfo, TMEntryMetadata metadata)
        {
            assertGlobalInfoIsLocal(globalInfo);
            // Null metadata throws even for a damaged TM, because this check runs before the
            // intact check.
            if (metadata == null) throw new ArgumentNullException("metadata");
			if (!globalInfo.IsIntact || !globalInfo.Valid) return true;

            return TMOperationsHelper.ArePropertiesApplicable(globalInfo.Directory, metadata);
        }
        
		private static void assertGlobalInfoIsLocal(TMGlobalInfo globalInfo)
        {
            if (globalInfo == null) throw new ArgumentNullException(nameof(globalInfo));

            // TMs that are not local, such as server TMs, are rejected.
            if (!globalInfo.IsLocal()) throw new ArgumentException("globalInfo does not represent a local TM");
        }

		#endregion
	}
}
