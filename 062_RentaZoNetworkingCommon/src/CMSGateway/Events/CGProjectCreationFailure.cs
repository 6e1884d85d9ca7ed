/*
 * Describes one project-creation failure and decides whether a given client version can understand
 * its failure type.
 */
using RentaZo.Common;
using RentaZo.Activator.Common;
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGProjectCreationFailure
	{
		public readonly CGProjectCreationFailureTypes FailureType;

		public readonly string RelatedItemName;

		public readonly string RelatedItemCategory;

		public CGProjectCreationFailure(CGProjectCreationFailureTypes failureType, string relatedItemName, string relatedItemCategory)
		{
			FailureType = failureType;
			RelatedItemName = relatedItemName;
			RelatedItemCategory = relatedItemCategory;
		}

		/// <summary>
		/// Only four meta-mismatch types and two others depend on the client version. Every other
		/// failure type returns true for any client.
		/// </summary>
		public bool KnownByClientVersion(RentaZoVersion clientVersion)
		{
			switch (FailureType)
			{
			// Known only when the client version is at least the MissingTBLangsInTemplates
			// minimum.
			case CGProjectCreationFailureTypes.TBMissingLangProblem:
				return clientVersion.IsVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates);
			// This case checks from the requirement side, with IsMinimumRequirementMetBy, instead
			// of calling a method on the client version.
			case CGProjectCreationFailureTypes.PackageWorkflowNotSupported:
				return ServerMinVersions.UserFriendlyPackageWorkflowErrorInContentConnectedProjects.IsMinimumRequirementMetBy(clientVersion);
			default:
				// For example, DifferentSubjectMetaInOrder is known only by clients at or above
				// CMSGatewayImprovedMetaHandling. An unrelated type short-circuits to true.
				return (FailureType != CGProjectCreationFailureTypes.DifferentProjectMetaInOrder && FailureType != CGProjectCreationFailureTypes.DifferentClientMetaInOrder && FailureType != CGProjectCreationFailureTypes.DifferentDomainMetaInOrder && FailureType != CGProjectCreationFailureTypes.DifferentSubjectMetaInOrder) || clientVersion.IsVersionMinimum(ServerMinVersions.CMSGatewayImprovedMetaHandling);
			}
		}
	}
}
