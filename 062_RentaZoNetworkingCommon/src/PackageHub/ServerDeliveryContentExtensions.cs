/*
 * Turns server delivery results into localized error messages and defines the serializable records
 * that hold server handoff history. ParseResult checks the overall DeliveryResult first and looks
 * at each document's result only when the whole delivery succeeded. Both steps use the private
 * overloads, which map result codes to resource strings or null. ServerHandoffInfo pairs a package
 * collection with a collection of per-delivery records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ProtoBuf;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.PackageHub
{
	public static class ServerDeliveryContentExtensions
	{
		/// <summary>
		/// Returns null for Success and for any code without a mapped message, so callers must
		/// handle null.
		/// </summary>
		public static String GetContentErrorMessage(this ServerDeliveryContent serverDeliveryContent)
		{
			return getResultErrorMessageOrNull( serverDeliveryContent.Result );
		}

		/// <summary>
		/// The message has the document name filled in, or is null when the document result has no
		/// mapped message.
		/// </summary>
		public static String GetDocumentErrorMessage(this ServerDeliveryContentDocument serverDeliveryContentDocument)
		{
			return getResultErrorMessageOrNull( serverDeliveryContentDocument );
		}

		/// <summary>
		/// Writes errors into jobInfo and returns nothing; an overall failure returns before the
		/// document loop, so per-document errors are logged only for a successful delivery.
		/// </summary>
		public static void ParseResult(this ServerDeliveryContent serverDeliveryContent, JobInfo jobInfo)
		{
			if( serverDeliveryContent.Result != DeliveryResult.Success )
			{
				// For a failure code the switch does not list, the message passed here is null.
				jobInfo.LogError( getResultErrorMessageOrNull( serverDeliveryContent.Result ) );
				return;
			}

			foreach( ServerDeliveryContentDocument deliveryContentDocument in serverDeliveryContent.Documents )
			{
				String serverDeliveryContentDocumentErrorMsg = getResultErrorMessageOrNull( deliveryContentDocument );

				// Documents whose result falls to the default case yield null and are skipped
				// rather than logged.
				if( !String.IsNullOrEmpty( serverDeliveryContentDocumentErrorMsg ) )
					jobInfo.LogError( serverDeliveryContentDocumentErrorMsg );
			}
		}

		/// <summary>
		/// Maps a DeliveryResult to its resource string; Success and unlisted codes fall through to
		/// null.
		/// </summary>
		private static string getResultErrorMessageOrNull(DeliveryResult result)
		{
			switch( result )
			{
				case DeliveryResult.FailedInvalidPackage:
					return RentaZoResourceManager.Instance.GetString("DeliverDocuments.Handoff.ServerResult.FailedInvalidPackage");

				case DeliveryResult.FailedPartialDelivery:
					return RentaZoResourceManager.Instance.GetString( "DeliverDocuments.Handoff.ServerResult.FailedPartialDelivery" );

				case DeliveryResult.FailedWrongProject:
					return RentaZoResourceManager.Instance.GetString( "DeliverDocuments.Handoff.ServerResult.FailedWrongProject" );

				case DeliveryResult.Success:
				default:
					break;
			}

			return null;
		}

		/// <summary>
		/// Loads a format string for the document's result and passes DocumentName as the single
		/// format argument; any other result returns null.
		/// </summary>
		private static String getResultErrorMessageOrNull(ServerDeliveryContentDocument document)
		{
			switch( document.Result )
			{
				case ServerDeliveryDocumentResult.InvalidContent:
					return string.Format(RentaZoResourceManager.Instance.GetString( "DeliverDocuments.Handoff.ServerResult.InvalidContent" ), document.DocumentName);

				case ServerDeliveryDocumentResult.NoLongerAssigned:
					return string.Format(RentaZoResourceManager.Instance.GetString( "DeliverDocuments.Handoff.ServerResult.NoLongerAssigned" ), document.DocumentName);

				default:
					break;
			}

			return null;
		}
	}

	/// <summary>
	/// One delivery record whose readonly fields are set once in the constructor and never change
	/// afterward.
	/// </summary>
	[Serializable]
	public class ServerDeliveryInfo
	{
		public readonly Guid UserGuid;
		public readonly String UserName;
		public readonly Bridarix.Utils.TimeStamp Delivered;

		public readonly int SequenceNumber;

		public readonly ServerDeliveryContent Content;

		public ServerDeliveryInfo(Guid userGuid, String userName, Bridarix.Utils.TimeStamp delivered, int sequenceNumber
			, ServerDeliveryContent content)
		{
			UserGuid = userGuid;
			UserName = userName;
			Delivered = delivered;
			SequenceNumber = sequenceNumber;
			Content = content;
		}
	}

	/// <summary>
	/// Serializable list of delivery records; the second constructor copies the given sequence in
	/// order, and AddRange throws ArgumentNullException for a null sequence.
	/// </summary>
	[Serializable]
	public class ServerDeliveryInfoCollection : List<ServerDeliveryInfo>
	{
		public ServerDeliveryInfoCollection()
		{
		}

		public ServerDeliveryInfoCollection(IEnumerable<ServerDeliveryInfo> deliveryPackageInfo)
		{
			this.AddRange( deliveryPackageInfo );
		}
	}

	/// <summary>
	/// The parameterless constructor starts both collections empty, while the other stores the
	/// given references as passed, including null.
	/// </summary>
	[Serializable]
	public class ServerHandoffInfo
	{
		public readonly ServerPackageInfoCollection Packages;
		public readonly ServerDeliveryInfoCollection Deliveries;

		public ServerHandoffInfo()
		{
			Packages = new ServerPackageInfoCollection();
			Deliveries = new ServerDeliveryInfoCollection();
		}

		public ServerHandoffInfo(ServerPackageInfoCollection packages, ServerDeliveryInfoCollection deliveries)
		{
			Packages = packages;
			Deliveries = deliveries;
		}
	}
}
