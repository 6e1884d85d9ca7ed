/*
 * Finds, for each document, the minor version that each of three roles delivered most recently.
 * GetDeliveredMinors opens the document through the data provider. For the translator and both
 * reviewers it checks the workflow status, gets the assigned users from the derived class and
 * scans the minor history for a matching server delivery. A document with major version -1 is
 * never opened and is returned with all roles null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Translation;

namespace RentaZo.Project.Reports
{
	public abstract class FindDeliveredMinorsBase<TDocInfo>
			where TDocInfo : IDocumentInfo
	{
		/// <summary>
		/// These role and status codes are passed as raw values to WorkflowStatusHelper and to the
		/// derived getAssignedUsers.
		/// </summary>
		private const ushort TranslatorRole = 1000;
		private const ushort Reviewer1Role = 2000;
		private const ushort Reviewer2Role = 3000;
		private const ushort DeliverableStatus = 7000;

		public interface IFindDeliveredMinorsDataProvider
		{
			IDocumentAccessor OpenDocument( Guid documentGuid );
			string GetUserName( Guid userGuid );
		}

		protected readonly IFindDeliveredMinorsDataProvider dataProvider;

		public FindDeliveredMinorsBase( IFindDeliveredMinorsDataProvider dataProvider )
		{
			if ( dataProvider == null )
				throw new ArgumentNullException( "dataProvider" );
			this.dataProvider = dataProvider;
		}

		public ReadOnlyCollection<DocumentDeliveredMinors> ListDeliveredMinors( IEnumerable<TDocInfo> documents )
		{
			return EnumerateDeliveredMinors( documents ).ToList().AsReadOnly();
		}

		/// <summary>
		/// Lazy: each document is opened only when its item is enumerated, so provider errors
		/// surface during iteration. ListDeliveredMinors forces the whole sequence at once.
		/// </summary>
		public IEnumerable<DocumentDeliveredMinors> EnumerateDeliveredMinors( IEnumerable<TDocInfo> documents )
		{
			foreach ( var doc in documents )
				yield return GetDeliveredMinors( doc );
		}

		public DocumentDeliveredMinors GetDeliveredMinors( TDocInfo docInfo )
		{
			if ( docInfo.MajorVersion == -1 )
				return new DocumentDeliveredMinors( createDocDescriptor( docInfo ) );

			// The accessor is disposed in the finally block whether or not reading deliveries
			// throws, and only if it implements IDisposable.
			var doc = dataProvider.OpenDocument( docInfo.DocumentGuid );
			try
			{
				var reportLine = new DocumentDeliveredMinors( createDocDescriptor( docInfo ) );
				getMinorsForDeliveries( docInfo, doc, reportLine );
				return reportLine;
			}
			finally
			{
				( doc as IDisposable )?.Dispose();
			}
		}

		protected abstract UserNameAndId[] getAssignedUsers( TDocInfo docInfo, ushort role );

		protected abstract IDocumentDescriptorForChangeTrackedExport createDocDescriptor( TDocInfo docInfo );

		protected abstract ushort getWorkflowStatus( TDocInfo docInfo );

		private void getMinorsForDeliveries( TDocInfo docInfo, IDocumentAccessor doc, DocumentDeliveredMinors minors )
		{
			minors.Translator = getUserAndDeliveryForRole( docInfo, doc, TranslatorRole );
			minors.Reviewer1 = getUserAndDeliveryForRole( docInfo, doc, Reviewer1Role );
			minors.Reviewer2 = getUserAndDeliveryForRole( docInfo, doc, Reviewer2Role );
		}

		/// <summary>
		/// A role counts only if the document's status is DeliverableStatus or one that
		/// IsWorkflowStatusForFollowingUserRole accepts for this role, and a delivery by an
		/// assigned user is then found. Null assigned users or no matching minor give null.
		/// </summary>
		private DeliveryByRole getUserAndDeliveryForRole( TDocInfo docInfo, IDocumentAccessor doc, ushort role )
		{
			bool looksAsDelivered =
				getWorkflowStatus( docInfo ) == DeliverableStatus ||
				WorkflowStatusHelper.IsWorkflowStatusForFollowingUserRole( getWorkflowStatus( docInfo ), role );

			if ( looksAsDelivered )
			{
				var usersAsUserNameAndId = getAssignedUsers( docInfo, role );

				if ( usersAsUserNameAndId != null )
				{
					int minor = getMinorForUserDelivered( doc, role, usersAsUserNameAndId.Select( u => u.UserName ).ToArray() );
					if ( minor != -1 )
						return new DeliveryByRole( usersAsUserNameAndId, minor );
				}
			}
			return null;
		}

		/// <summary>
		/// Walks from the current minor down to 0 and returns the first match, so the newest one
		/// wins: if minors 5 and 3 both qualify, 5 is returned. A minor qualifies if it was made by
		/// a server delivery, its old status matches the role ignoring PM, its new status is
		/// DeliverableStatus or a following one, and one of the given user names created it.
		/// Returns -1 if none qualifies.
		/// </summary>
		private int getMinorForUserDelivered( IDocumentAccessor doc, ushort role, string[] usernames )
		{
			for ( int minor = doc.DocVersion.CurrentMinorVersion ; minor >= 0 ; minor-- )
			{
				var minorInfo = doc.DocVersion.GetMinorVersionInfo( minor );
				// The cast to MinorVersionDetailsServerDelivery is reached only after the
				// CreateReason check succeeds, because && short-circuits.
				if ( minorInfo.CreateReason == MinorCreationReason.ServerDelivery &&
					WorkflowStatusHelper.IsSameAsUserRoleIgnorePM( ( (MinorVersionDetailsServerDelivery)minorInfo.Details ).OldWorkflowStatus, role ) )
				{
					var details = (MinorVersionDetailsServerDelivery)minorInfo.Details;
					if ( details.NewWorkflowStatus == DeliverableStatus ||
						WorkflowStatusHelper.IsWorkflowStatusForFollowingUserRole( details.NewWorkflowStatus, role ) )
					{
						// Users are matched by exact user name, not by guid.
						if ( usernames.Contains( minorInfo.CreatorUser ) )
						{
							return minor;
						}
					}
				}
			}
			return -1;
		}
	}
}
