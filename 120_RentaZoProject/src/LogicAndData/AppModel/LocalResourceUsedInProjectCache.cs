/*
 * Keeps, for each project, the sets of resource GUIDs it references (TMs, TBs, corpora and Muses)
 * and answers queries with their union across all projects. The per-project map is built on the
 * first query by loading every registered project's file from disk. The union is rebuilt only
 * after it has been cleared. Each query first folds in the currently open project's in-memory
 * info. Update and Remove calls change one project's entry once the map exists, and clear the
 * union only when that entry's contents really change. Every public member takes the same lock
 * that guards singleton creation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils.Utils;

#pragma warning disable VSTHRD030

namespace RentaZo.Project.LogicAndData.AppModel
{
    public class LocalResourceUsedInProjectCache : RentaZo.Controls._AppFx_.AppSerives_.IHeavyResourceUsageProvider
    {
        /// <summary>
        /// Created lazily by Instance with double-checked locking on syncRoot; the same lock also
        /// serializes all reads and writes of the cache fields.
        /// </summary>
        private static LocalResourceUsedInProjectCache instance;
        private static readonly object syncRoot = new object();

        public static LocalResourceUsedInProjectCache Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new LocalResourceUsedInProjectCache();
                        }
                    }
                }
                return instance;
            }
        }

        private LocalResourceUsedInProjectCache()
        {
        }

        /// <summary>
        /// Stays null until the first query loads it from project files. Until then,
        /// updateResourceInfos ignores updates, so they take effect only through that file load.
        /// </summary>
        private Dictionary<Guid, ProjectResources> resourcesByProject;

        /// <summary>
        /// Union of all per-project sets; null means stale, and refreshResources rebuilds it on the
        /// next query.
        /// </summary>
        private ProjectResources allUsedResources;

        public HashSet<Guid> GetTMsUsedInProjects()
        {
            lock (syncRoot)
            {
                refreshResources();
                // A copy is returned so callers can enumerate or modify it outside the lock
                // without touching the cached set.
                return new HashSet<Guid>(allUsedResources.TMs);
            }
        }

        public HashSet<Guid> GetTBsUsedInProjects()
        {
            lock (syncRoot)
            {
                refreshResources();
                return new HashSet<Guid>(allUsedResources.TBs);
            }
        }

        public HashSet<Guid> GetCorporaUsedInProjects()
        {
            lock (syncRoot)
            {
                refreshResources();
                return new HashSet<Guid>(allUsedResources.Corpora);
            }
        }

        public HashSet<Guid> GetMusesUsedInProjects()
        {
            lock (syncRoot)
            {
                refreshResources();
                return new HashSet<Guid>(allUsedResources.Muses);
            }
        }

        public void UpdateResourceInfos(ProjectInfo project)
        {
            lock (syncRoot)
            {
                var resources = getResourcesFromProjectInfo(project);
                updateResourceInfos(project.CoreInfo.ID, resources);
            }
        }

        public void UpdateResourceInfos(ProjectAdminInfoBlock projectInfo)
        {
            lock (syncRoot)
            {
                var resources = getResourcesFromProject(projectInfo);
                updateResourceInfos(projectInfo.CoreInfo.ID, resources);
            }
        }

        /// <summary>
        /// Clears the union when a known project's resources differ from the stored ones, or when a
        /// new project brings at least one resource. A new project with null or empty resources
        /// cannot change the union, so it is stored without clearing. The entry is stored even when
        /// resources is null, for example after a failed file load.
        /// </summary>
        private void updateResourceInfos(Guid projectGuid, ProjectResources resources)
        {
            if (resourcesByProject == null)
            {
                return;
            }

            if (resourcesByProject.TryGetValue(projectGuid, out var oldResources))
            {
                if (!compare(oldResources, resources))
                {
                    invalidate();
                }
            }
            else if (resources?.Any() == true)
            {
                invalidate();
            }

            resourcesByProject[projectGuid] = resources;
        }

        /// <summary>
        /// Treats null and a set with no GUIDs in any category as equal, so a project going from
        /// null to empty does not force a rebuild.
        /// </summary>
        private bool compare(ProjectResources x, ProjectResources y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            bool xIsEmpty = x == null || !x.Any();
            bool yIsEmpty = y == null || !y.Any();
            if (xIsEmpty && yIsEmpty)
            {
                return true;
            }

            if (xIsEmpty || yIsEmpty)
            {
                return false;
            }

            // SequenceEqual compares in enumeration order, so two sets with the same GUIDs in a
            // different order count as unequal; that only leads to a rebuild of the union.
            return x.TMs.SequenceEqual(y.TMs)
                && x.TBs.SequenceEqual(y.TBs)
                && x.Corpora.SequenceEqual(y.Corpora)
                && x.Muses.SequenceEqual(y.Muses);
        }

        /// <summary>
        /// Removing an entry that held no resources leaves the union valid, so only a non-empty
        /// removal clears it.
        /// </summary>
        public void Remove(Guid project)
        {
            lock (syncRoot)
            {
                if (resourcesByProject != null && resourcesByProject.TryGetValue(project, out var resources))
                {
                    resourcesByProject.Remove(project);
                    if (resources?.Any() == true)
                    {
                        invalidate();
                    }
                }
            }
        }

        private void invalidate()
        {
            allUsedResources = null;
        }

        /// <summary>
        /// Called under the lock by every Get method; it first syncs the open project, then
        /// rebuilds the union only if it was cleared.
        /// </summary>
        private void refreshResources()
        {
#pragma warning disable CS0618 // Típus vagy tagmező elavult
            // On the very first query the map is still null, so this update is dropped and the
            // open project's data comes from its file; later queries use the in-memory
            // ProjectInfo.
            var currentProject = RentaZo.Application.ClientApplication.Instance.CurrentProjectDocument;
#pragma warning restore CS0618 // Típus vagy tagmező elavult

            if (currentProject != null)
            {
                var resources = getResourcesFromProjectInfo(currentProject.ProjectInfo);
                updateResourceInfos(currentProject.ProjectGuid, resources);
            }

            if (allUsedResources != null)
            {
                return;
            }

            if (resourcesByProject == null)
            {
                // Loaded once; afterwards the map is kept current only through updates and
                // removals.
                resourcesByProject = getResourcesFromProjectFiles();
            }

            HashSet<Guid> tms = new HashSet<Guid>();
            HashSet<Guid> tbs = new HashSet<Guid>();
            HashSet<Guid> corpora = new HashSet<Guid>();
            HashSet<Guid> muses = new HashSet<Guid>();

            foreach (var kv in resourcesByProject)
            {
                // Null entries can come from UpdateResourceInfos(ProjectAdminInfoBlock) when the
                // project file is missing or fails to load.
                if (kv.Value != null)
                {
                    tms.AddRange(kv.Value.TMs);
                    tbs.AddRange(kv.Value.TBs);
                    corpora.AddRange(kv.Value.Corpora);
                    muses.AddRange(kv.Value.Muses);
                }
            }

            allUsedResources = new ProjectResources
            {
                TMs = tms,
                TBs = tbs,
                Corpora = corpora,
                Muses = muses,
            };
        }

        /// <summary>
        /// Returns null when no project file exists or loading throws; the failure is logged as a
        /// warning and not rethrown.
        /// </summary>
        private ProjectResources getResourcesFromProject(ProjectAdminInfoBlock projectInfoBlock)
        {
            string projectPath = getProjectPath(projectInfoBlock);

            if (string.IsNullOrEmpty(projectPath))
            {
                return null;
            }

            try
            {
                ProjectInfo projectInfo = ProjectDocument.LoadProjectInfo(projectPath);
                return getResourcesFromProjectInfo(projectInfo);
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteWarning("Failed to load projectfile (" + projectPath + ")", ex);
                return null;
            }
        }

        private ProjectResources getResourcesFromProjectInfo(ProjectInfo projectInfo)
        {
            return new ProjectResources
            {
                TBs = projectInfo.TBProjectInfos.GetGuids().ToHashSet(),
                TMs = projectInfo.TMProjectInfos.GetGuids().ToHashSet(),
                Corpora = projectInfo.RDProjectInfos.GetGuids().ToHashSet(),
                Muses = projectInfo.MuseProjectInfos.MuseGuids.ToHashSet(),
            };
        }

        private Dictionary<Guid, ProjectResources> getResourcesFromProjectFiles()
        {
            var result = new Dictionary<Guid, ProjectResources>();

            // Projects whose file cannot be found or loaded get no entry here.
            foreach (var project in ProjectRegisty.projectList)
            {
                var resources = getResourcesFromProject(project);
                if (resources != null)
                {
                    result[project.CoreInfo.ID] = resources;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries the current file path for the folder first, then the older path built from folder
        /// and project name; returns an empty string if neither file exists.
        /// </summary>
        private string getProjectPath(ProjectAdminInfoBlock project)
        {
            string path = ProjectDocument.GetProjectFilePath(project.ProjectFolderFullPath);

            if (File.Exists(path))
            {
                return path;
            }

            string oldPath = ProjectDocument.GetOldProjectFilePath(project.ProjectFolderFullPath, project.CoreInfo.Name);

            if (File.Exists(oldPath))
            {
                return oldPath;
            }

            return string.Empty;
        }
       
        /// <summary>
        /// All four sets start empty, so Any and the union loop work on a freshly built instance.
        /// </summary>
        private class ProjectResources
        {
            public HashSet<Guid> TMs { get; set; } = new HashSet<Guid>();
            public HashSet<Guid> TBs { get; set; } = new HashSet<Guid>();
            public HashSet<Guid> Corpora { get; set; } = new HashSet<Guid>();
            public HashSet<Guid> Muses { get; set; } = new HashSet<Guid>();

            public bool Any()
            {
                return TMs.Any() || TBs.Any() || Corpora.Any() || Muses.Any();
            }
        }
    }
}
