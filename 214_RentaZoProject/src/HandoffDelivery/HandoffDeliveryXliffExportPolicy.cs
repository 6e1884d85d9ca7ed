/*
 * Writes XLIFF rows for a delivery package, resetting translation state and commit info on the
 * rows that RequiresTranslationStateReset marks, without changing the document's own rows.
 */
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.Activator.Common;
using System;

namespace RentaZo.Project.HandoffDelivery
{
	public class HandoffDeliveryXliffExportPolicy : XliffExportPolicy
	{
		private readonly string userName;
		private readonly ushort assignmentRole;
		private readonly ushort newTranslationState;

		public HandoffDeliveryXliffExportPolicy(ushort assignmentRole, ushort newTranslationState, string userName, ReadOnlyDocumentCore doc, string projectSourceLangCode, string previewDirectory, string skeletonDirectory, ConfigMetaDataForContextMenu configMetaData, IProgressContext progressContext, Guid projectGuid)
			: base(doc, projectSourceLangCode, previewDirectory, skeletonDirectory, configMetaData, progressContext, projectGuid, null)
		{
			this.assignmentRole = assignmentRole;
			this.newTranslationState = newTranslationState;
			this.userName = userName;
		}

		/// <summary>
		/// newTranslationState is passed as the role state to both helpers, so it must be a value
		/// that IsHigherThanRole accepts.
		/// </summary>
		protected override void doWriteRow(XmlTextWriter xliff, bool isTransUnit, bool writeHistory, TranslationRow row, int segIdx, int endMinorVersion, int startMinorVersion)
		{
			if (!row.Decoration.RequiresTranslationStateReset(assignmentRole, newTranslationState))
			{
				base.doWriteRow(xliff, isTransUnit, writeHistory, row, segIdx, endMinorVersion, startMinorVersion);
				return;
			}

			// The reset works on a comment-free clone of the row's decoration. The original
			// comments are merged back after the reset, and the result is written through a new
			// row built from the same source, target and meta. Both casts require the row to be a
			// TranslationRowImpl.
			var decoration = ((TranslationRowImpl)row).__Decoration.CloneWithoutComments();
			decoration.ResetTranslationStateAndCommitInfo(assignmentRole, newTranslationState, userName);
			decoration.MergeCommentsWithList(((TranslationRowImpl)row).__Decoration.Comments, false);
			base.doWriteRow(xliff, isTransUnit, writeHistory, new TranslationRowImpl(row.Source, row.Target, row.Meta, decoration), segIdx, endMinorVersion, startMinorVersion);
		}
	}
}
