using System;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Filter for listing server projects; null or empty members do not filter.
	/// </summary>
	[Serializable]
	public class ServerProjectListFilter
	{
		public string SourceLanguageCode;
		public string TargetLanguageCode;
		public string Domain;
		public string Subject;
		public string Client;
		public string Project;
		public DateTime? TimeClosed;
		public bool OnlyClosed;
		public string Text;
		public DateTime? LastChangedBefore;
		public string NameOrDescription;
	}
}
