namespace Bridarix.Utils
{
	/// <summary>
	/// A project's general metadata (project, client, subject, domain) that TM filters and hit ranking
	/// compare entries with.
	/// </summary>
	public class GeneralMetaValues
	{
		public string ProjectID { get; }

		public string ClientID { get; }

		public string Subject { get; }

		public string Domain { get; }

		public GeneralMetaValues(string projectID, string clientID, string subject, string domain)
		{
			ProjectID = projectID;
			ClientID = clientID;
			Subject = subject;
			Domain = domain;
		}
	}
}
