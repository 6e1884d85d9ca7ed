using System;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// This class contains the Content Source connection configuration information that is asked from the ServerProject and is returned
	/// Whenever a Connection is registered or if an error or a question is occured, the ServerProject might ask for more information, for
	/// Example, if there is a need to login on the CS with credentials that are new or changed since last time
	/// 
	/// Make any changes to this class with extreme care, as it is uploaded (serialized and deserialzed) on every Project Upload
	/// </summary>
	[Serializable]
	public class ContentSourceConnectionInfo
	{
		/// <summary>
		/// Every property here is part of the form that is uploaded with each project. Renaming or
		/// retyping one breaks reading data stored earlier.
		/// </summary>
		public Guid ConnectionGuid { get; set; }

		public string ConnectorPrefix { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public bool IsActive { get; set; }

		public string SourceLanguage { get; set; }

		/// <summary>
		/// Holds all target languages as a single string.
		/// </summary>
		public string TargetLanguages { get; set; }
	}
}
