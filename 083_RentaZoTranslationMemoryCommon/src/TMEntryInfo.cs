/*
 * Carries the subject, domain, client and project ids, user name and custom field values that
 * TMEntry's constructors copy into an entry.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    public class TMEntryInfo
    {
		public string Subject;
		public string Domain;
		public string ClientID;		
		public string ProjectID;
		public string UserName;
		public TMEntryMetadata CustomFieldValues;

        public TMEntryInfo(string subject, string domain, string clientid, string projectid, string username, TMEntryMetadata customFieldValues)
		{
			this.Subject = subject;
			this.Domain = domain;
			this.ClientID = clientid;
			this.ProjectID = projectid;
			this.UserName = username;
            // CustomFieldValues is never null after either constructor, and the parameterless one
            // also sets every string to empty rather than null.
            this.CustomFieldValues = customFieldValues ?? new TMEntryMetadata();
		}

        public TMEntryInfo()
        {
            this.Subject = string.Empty;
            this.Domain = string.Empty;
            this.ClientID = string.Empty;
            this.ProjectID = string.Empty;
            this.UserName = string.Empty;
            this.CustomFieldValues = new TMEntryMetadata();
        }
	}
}
