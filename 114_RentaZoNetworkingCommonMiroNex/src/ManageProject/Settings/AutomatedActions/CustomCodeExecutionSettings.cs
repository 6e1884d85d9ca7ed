/*
 * Five values describing one custom-code run, fixed at construction; it takes no scope, has no
 * base class and is held by MidProjectExecuteCustomCodeSettings. Nothing is validated, so a null
 * name or a zero or negative Timeout is stored unchanged.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class CustomCodeExecutionSettings
	{
		[DataMember]
		public string ScriptName { get; private set; }

		[DataMember]
		public string CommandOrToolId { get; private set; }

		[DataMember]
		public string CommandLineArguments { get; private set; }

		[DataMember]
		public int Timeout { get; private set; }

		[DataMember]
		public string FileNameFilter { get; private set; }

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
