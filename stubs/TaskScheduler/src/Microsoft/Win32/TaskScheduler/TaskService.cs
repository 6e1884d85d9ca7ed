// Stand-in for the TaskScheduler package's TaskService, TaskFolder, Task and TaskCollection
// (Microsoft.Win32.TaskScheduler), written from its callers (150's ScheduledBackupConfigStore,
// 185's TSAutoUpdateConfigPage) for systems without the Windows Task Scheduler service. A
// registered task is a file "<name>.xml" holding its definition, in folders mirroring the task
// path, under <ApplicationData>/TaskScheduler/Tasks. Nothing here runs a task: there is no timer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>The task store of the current user.</summary>
    public sealed class TaskService : IDisposable
    {
        private static TaskService instance;

        public static TaskService Instance => instance ?? (instance = new TaskService());

        /// <summary>The store keeps the whole version 2 definition (principal, settings, data).</summary>
        public Version HighestSupportedVersion => new Version(1, 2);

        public TaskFolder RootFolder => new TaskFolder(@"\");

        internal static string StoreDir =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskScheduler", "Tasks");

        /// <summary>Null when no task was ever registered under the folder.</summary>
        public TaskFolder GetFolder(string folderName)
        {
            return Directory.Exists(TaskFolder.ToDir(folderName)) ? new TaskFolder(folderName) : null;
        }

        /// <summary>Null when no task is registered at the path.</summary>
        public Task GetTask(string taskPath)
        {
            string file = TaskFolder.ToDir(taskPath) + ".xml";
            return File.Exists(file) ? new Task(file, TaskDefinition.Load(file)) : null;
        }

        public TaskDefinition NewTask() => new TaskDefinition();

        public void Dispose()
        {
        }
    }

    /// <summary>A folder of registered tasks.</summary>
    public sealed class TaskFolder
    {
        private readonly string path;

        internal TaskFolder(string path)
        {
            this.path = path;
        }

        /// <summary>The folder of a task path: "\a\b" is StoreDir/a/b.</summary>
        internal static string ToDir(string taskPath)
        {
            string[] parts = taskPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Aggregate(TaskService.StoreDir, Path.Combine);
        }

        /// <summary>A path starting with '\' is from the root, any other from this folder.</summary>
        private string FullPath(string taskPath) => taskPath.StartsWith(@"\") ? taskPath : path.TrimEnd('\\') + @"\" + taskPath;

        public TaskCollection Tasks => GetTasks(null);

        /// <summary>The tasks of this folder (not of its sub-folders) whose name matches.</summary>
        public TaskCollection GetTasks(Regex filter)
        {
            string dir = ToDir(path);
            IEnumerable<string> files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
            return new TaskCollection(files
                .Where(f => filter == null || filter.IsMatch(Path.GetFileNameWithoutExtension(f)))
                .Select(f => new Task(f, TaskDefinition.Load(f)))
                .ToList());
        }

        public void DeleteTask(string name, bool exceptionOnNotExists)
        {
            string file = ToDir(FullPath(name)) + ".xml";
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            else if (exceptionOnNotExists)
            {
                throw new FileNotFoundException("The task does not exist.", name);
            }
        }

        /// <summary>Creates the task's folders as needed; a task already at the path is replaced.</summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            string file = ToDir(FullPath(path)) + ".xml";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            definition.Save(file);
            return new Task(file, TaskDefinition.Load(file));
        }

        /// <summary>As the two-argument form, the task running as the given account and logon type.</summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId,
            string password, TaskLogonType logonType, string sddl)
        {
            definition.Principal.UserId = userId;
            definition.Principal.LogonType = logonType;
            return RegisterTaskDefinition(path, definition);
        }
    }

    /// <summary>Registered tasks, as read when the collection was made.</summary>
    public sealed class TaskCollection : IEnumerable<Task>
    {
        private readonly List<Task> tasks;

        internal TaskCollection(List<Task> tasks)
        {
            this.tasks = tasks;
        }

        public int Count => tasks.Count;

        public IEnumerator<Task> GetEnumerator() => tasks.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A registered task: its definition as read from the store.</summary>
    public sealed class Task
    {
        private readonly string file;

        internal Task(string file, TaskDefinition definition)
        {
            this.file = file;
            Definition = definition;
        }

        public TaskDefinition Definition { get; }

        public bool Enabled => Definition.Settings.Enabled;

        /// <summary>The earliest coming start over the triggers; DateTime.MinValue when disabled or none is coming.</summary>
        public DateTime NextRunTime
        {
            get
            {
                if (!Enabled)
                {
                    return DateTime.MinValue;
                }

                DateTime now = DateTime.Now;
                return Definition.Triggers.Select(t => t.NextRunAfter(now)).Where(t => t != DateTime.MinValue)
                    .DefaultIfEmpty(DateTime.MinValue).Min();
            }
        }

        /// <summary>Writes the changed definition back to the store.</summary>
        public void RegisterChanges()
        {
            Definition.Save(file);
        }
    }
}
