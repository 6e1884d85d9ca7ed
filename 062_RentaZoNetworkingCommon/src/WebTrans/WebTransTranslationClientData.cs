/*
 * Data the client needs for translation: project headers as raw bytes, users, a deliver-visible
 * flag, discussion changes and server project info.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Discussion;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class WebTransTranslationClientData
	{
		public byte[] ProjectHeadersRaw;
		public List<User> Users;
		public bool DeliverVisible;
		public DocumentDiscussionChanges DiscussionChanges;
		public ServerProjectInfo ServerProjectInfo;
		/// <summary>
		/// These two OptionalField members let data serialized without them still deserialize,
		/// leaving them null.
		/// </summary>
		[OptionalField]
		public DocumentBiddingInfo[] DocumentBiddingInformation;
		[OptionalField]
		public ChangeTrackingDocumentSettings ChangeTrackingSettings;
	}
}
