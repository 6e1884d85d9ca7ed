// Stand-in for the TaskScheduler package's task definition types (Microsoft.Win32.TaskScheduler),
// written from its callers (150's ScheduledBackupConfigStore, 185's TSAutoUpdateConfigPage). The
// definition is what the store keeps for a task (DataContract XML); nothing runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>What a task does (actions), when (triggers) and how (settings, principal).</summary>
    [DataContract(Namespace = "")]
    public sealed class TaskDefinition
    {
        [DataMember] private string data;
        [DataMember] private RegistrationInfo registrationInfo = new RegistrationInfo();
        [DataMember] private TaskPrincipal principal = new TaskPrincipal();
        [DataMember] private TaskSettings settings = new TaskSettings();
        [DataMember] private List<Trigger> triggers = new List<Trigger>();
        [DataMember] private List<ExecAction> actions = new List<ExecAction>();

        internal TaskDefinition()
        {
        }

        /// <summary>Free text kept with the task for its owner.</summary>
        public string Data { get => data; set => data = value; }

        public RegistrationInfo RegistrationInfo => registrationInfo;

        public TaskPrincipal Principal => principal;

        public TaskSettings Settings => settings;

        public TriggerCollection Triggers => new TriggerCollection(triggers);

        public ActionCollection Actions => new ActionCollection(actions);

        private static DataContractSerializer Serializer => new DataContractSerializer(typeof(TaskDefinition));

        internal static TaskDefinition Load(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (TaskDefinition)Serializer.ReadObject(stream);
            }
        }

        internal void Save(string file)
        {
            using (var stream = File.Create(file))
            {
                Serializer.WriteObject(stream, this);
            }
        }
    }

    [DataContract(Namespace = "")]
    public sealed class RegistrationInfo
    {
        internal RegistrationInfo()
        {
        }

        [DataMember] public string Author { get; set; }

        [DataMember] public string Description { get; set; }
    }

    /// <summary>The account a task runs as.</summary>
    [DataContract(Namespace = "")]
    public sealed class TaskPrincipal
    {
        internal TaskPrincipal()
        {
        }

        [DataMember] internal string UserId { get; set; }

        [DataMember] public TaskLogonType LogonType { get; set; }
    }

    [DataContract(Namespace = "")]
    public sealed class TaskSettings
    {
        internal TaskSettings()
        {
        }

        [DataMember] public bool Enabled { get; set; } = true;

        [DataMember] public bool DisallowStartIfOnBatteries { get; set; } = true;

        [DataMember] public bool StopIfGoingOnBatteries { get; set; } = true;

        [DataMember] public bool RunOnlyIfLoggedOn { get; set; }

        [DataMember] public bool RunOnlyIfNetworkAvailable { get; set; }

        [DataMember] public TaskInstancesPolicy MultipleInstances { get; set; }
    }

    /// <summary>Starts a program with arguments.</summary>
    [DataContract(Namespace = "")]
    public sealed class ExecAction
    {
        [DataMember] private string path;
        [DataMember] private string arguments;
        [DataMember] private string workingDirectory;

        public ExecAction(string path, string arguments = null, string workingDirectory = null)
        {
            this.path = path;
            this.arguments = arguments;
            this.workingDirectory = workingDirectory;
        }
    }

    /// <summary>The actions of a definition.</summary>
    public sealed class ActionCollection : IEnumerable<ExecAction>
    {
        private readonly List<ExecAction> items;

        internal ActionCollection(List<ExecAction> items)
        {
            this.items = items;
        }

        public ExecAction Add(ExecAction action)
        {
            items.Add(action);
            return action;
        }

        public ExecAction Add(string path, string arguments) => Add(new ExecAction(path, arguments));

        public void Clear() => items.Clear();

        public IEnumerator<ExecAction> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The triggers of a definition.</summary>
    public sealed class TriggerCollection : IEnumerable<Trigger>
    {
        private readonly List<Trigger> items;

        internal TriggerCollection(List<Trigger> items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public TTrigger Add<TTrigger>(TTrigger trigger) where TTrigger : Trigger
        {
            items.Add(trigger);
            return trigger;
        }

        public void Clear() => items.Clear();

        public IEnumerator<Trigger> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
