/*
 * Extension helpers that encode the handoff rules. IsHigherThanRole ranks Proofread above
 * Reviewer1Confirmed above ManuallyConfirmed. The other helpers use it to decide which rows get
 * the ContentFromHandoffPackage and ReadOnlyToHandoffPackage reasons, and which get their state
 * and commit info reset. The Requires* predicates are checked before the matching Set or Reset
 * call, both by the export policies and by the ImportTask overloads here.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.HandoffDelivery
{
	public static class HandoffHelper
	{
		/// <summary>
		/// For example, state Reviewer1Confirmed against role ManuallyConfirmed gives true. Against
		/// role Proofread nothing is higher, so the result is false. Any other role value throws
		/// ArgumentException.
		/// </summary>
		public static bool IsHigherThanRole(this ushort translationState, ushort translationStateForRole)
		{
			switch (translationStateForRole)
			{
				case (ushort) TranslationStates.Reviewer1Confirmed:
					return translationState == (ushort) TranslationStates.Proofread;
				case (ushort) TranslationStates.ManuallyConfirmed:
					return translationState == (ushort) TranslationStates.Proofread || translationState == (ushort) TranslationStates.Reviewer1Confirmed;
				default:
					if (translationStateForRole == (ushort) TranslationStates.Proofread)
						return false;

					throw new ArgumentException("Invalid translation state for role", nameof(translationStateForRole));
			}
		}

		/// <summary>
		/// A row at or below the role always loses ContentFromHandoffPackage. A row above it gains
		/// that reason only when contentFromPackage is true; otherwise it is left unchanged.
		/// </summary>
		public static void SetReadOnlyReasonsOnImport(this RowDecorationImpl decoration, ushort translationStateForRole, bool contentFromPackage)
		{
			if (!decoration.TranslationState.IsHigherThanRole(translationStateForRole))
			{
				decoration.RemoveReadOnlyReason((byte)ReadOnlyReasons.ContentFromHandoffPackage);
				return;
			}
			if (contentFromPackage)
			{
				decoration.AddReadOnlyReason((byte)ReadOnlyReasons.ContentFromHandoffPackage);
			}
		}

		public static void SetReadOnlyReasonsOnImport(this ImportTask importTask, ushort translationStateForRole)
		{
			foreach (var file in importTask.Content.Rows)
			{
				file.TranslationRow.__Decoration.SetReadOnlyReasonsOnImport(translationStateForRole, true);
			}
		}

		public static bool RequiresReadOnlyReasonsModified(this RowDecoration decoration, ushort translationStateForRole)
		{
			return decoration.TranslationState.IsHigherThanRole(translationStateForRole) || decoration.ReadOnlyReasons.Contains((byte)ReadOnlyReasons.ContentFromHandoffPackage);
		}

		/// <summary>
		/// The check for an existing ContentFromHandoffPackage must run before that reason is added
		/// or removed below. For example, reasons {ContentFromHandoffPackage} with a state not
		/// above the role end as {ReadOnlyToHandoffPackage}.
		/// </summary>
		public static void SetReadOnlyReasonsOnHandoff(this RowDecoration decoration, ushort translationStateForRole)
		{
			if (decoration.ReadOnlyReasons.Contains((byte)ReadOnlyReasons.ContentFromHandoffPackage))
				decoration.ReadOnlyReasons.Add((byte)ReadOnlyReasons.ReadOnlyToHandoffPackage);

			if (decoration.TranslationState.IsHigherThanRole(translationStateForRole))
				decoration.ReadOnlyReasons.Add((byte)ReadOnlyReasons.ContentFromHandoffPackage);
			else
				decoration.ReadOnlyReasons.Remove((byte)ReadOnlyReasons.ContentFromHandoffPackage);
		}

		/// <summary>
		/// Rows that already carry either handoff reason are never reset. Otherwise a reset is
		/// needed when the state is above the role, or when any confirmed commit has a numerically
		/// higher role than assignedRole.
		/// </summary>
		public static bool RequiresTranslationStateReset(this RowDecoration decoration, ushort assignedRole, ushort translationStateForRole)
		{
			if (decoration.ReadOnlyReasons.Contains((byte)ReadOnlyReasons.ContentFromHandoffPackage) ||
				decoration.ReadOnlyReasons.Contains((byte)ReadOnlyReasons.ReadOnlyToHandoffPackage))
				return false;
			return decoration.TranslationState.IsHigherThanRole(translationStateForRole) || decoration.CommitInfo.Any(ci => ci.IsConfirmed && ci.Role > assignedRole);
		}

		/// <summary>
		/// All user commit info is replaced by one new confirmation for assignedRole. The state is
		/// lowered to the role's state only when it is above it: Proofread becomes
		/// Reviewer1Confirmed, while a lower state stays as it is.
		/// </summary>
		public static void ResetTranslationStateAndCommitInfo(this RowDecorationImpl decoration, ushort assignedRole, ushort translationStateForRole, string userName)
		{
			decoration.ClearUserCommitInfo();

			if (decoration.TranslationState.IsHigherThanRole(translationStateForRole))
				decoration.TranslationState = translationStateForRole;
			var commitInfo = new UserConfirmInfo(assignedRole, userName, TimeStamp.UtcNow, decoration.MatchRate, 0);
			decoration.SetUserCommitInfo(commitInfo, true);
		}

		public static void ResetTranslationStateAndCommitInfo(this ImportTask importTask, ushort assignedRole, ushort translationStateForRole, string userName)
		{
			foreach (var file in importTask.Content.Rows)
			{
				var decoration = file.TranslationRow.__Decoration;
				if (decoration.RequiresTranslationStateReset(assignedRole, translationStateForRole))
					decoration.ResetTranslationStateAndCommitInfo(assignedRole, translationStateForRole, userName);
			}
		}

		public static IEnumerable<Guid> GetRemovedDocuments(this HandoffPackageInfo packageInfo)
		{
			// NOTE: for delivery packages we are imitating the logic for normal document deletion so we need to retain the existing document GUIDs while adding the new ones
			if (packageInfo.ServerHandoffPackageInfo != null)
			{
				// Except also drops duplicates. For example, DocumentsToRemove {A, B} with a
				// server document change for B gives {A}.
				return packageInfo.DocumentsToRemove.Except(packageInfo.ServerHandoffPackageInfo.DocumentChanges.Select(docChange => docChange.DocumentId));
			}

			return packageInfo.DocumentsToRemove;
		}
	}
}
