/*
 * Describes one custom-code run: a script name, a command or tool id, an argument string, a
 * timeout and a file name filter; AutomatedActionsClientData groups these per trigger.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CustomCodeExecutionSettings
    {
        [DataMember] public readonly string ScriptName;
        [DataMember] public readonly string CommandOrToolId;
        [DataMember] public readonly string CommandLineArguments;
        /// <summary>
        /// Stored as a plain int with no range check; this class does not fix its unit.
        /// </summary>
        [DataMember] public readonly int Timeout;
        [DataMember] public readonly string FileNameFilter;

        public CustomCodeExecutionSettings(string scriptName, string commandOrToolId, string commandLineArguments, int timeout, string fileNameFilter)
        {
            ScriptName = scriptName;
            CommandOrToolId = commandOrToolId;
            CommandLineArguments = commandLineArguments;
            Timeout = timeout;
            FileNameFilter = fileNameFilter;
        }
    }
}
