/*
 * Result of saving a row, held as raw bytes, together with any discussion changes.
 */
using RentaZo.Networking.Common.Discussion;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class SaveRowResponse
	{
		/// <summary>
		/// OptionalField lets older data that lacks this flag still deserialize, with the flag left
		/// false.
		/// </summary>
		[OptionalField]
		public bool FallenBackFromFastSave;
		public byte[] SaveRowResult;
		public DocumentDiscussionChanges DocumentDiscussionChanges;
	}
}
