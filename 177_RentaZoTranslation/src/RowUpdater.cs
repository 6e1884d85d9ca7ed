/*
 * Applies one matched input row to one document row and reports whether anything changed. The
 * constructor fixes a content behavior and a status behavior, which must agree. UpdateRow compares
 * the segments, writes the target when it differs, handles comments per the content behavior, and
 * in Full mode also writes the source and decoration. If anything changed, it then sets the
 * translation state unless the status comes from the input.
 */
using System.Linq;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Translation
{
	class RowUpdater
	{
		public enum ContentUpdateBehavior
		{
			Target = 0, TargetAndAddNewComment, Full
		}

		public enum RowStatusBehavior
		{
			ChangeToEdited = 0, ChangeToMachineTranslated, FromInput
		}



		readonly ContentUpdateBehavior contentUpdateBehavior;
		readonly RowStatusBehavior rowStatusBehavior;

		#region Construction and Initialization

		public RowUpdater(ContentUpdateBehavior contentUpdateBehavior, RowStatusBehavior rowStatusBehavior)
		{
			this.contentUpdateBehavior = contentUpdateBehavior;
			this.rowStatusBehavior = rowStatusBehavior;

			// FromInput and Full are only allowed together. For example, (Target, FromInput)
			// throws here and (Full, ChangeToEdited) throws below.
			if (rowStatusBehavior == RowStatusBehavior.FromInput && contentUpdateBehavior != ContentUpdateBehavior.Full)
			{
				throw new System.ArgumentException("RowStatusBehavior.FromInput and ContentUpdateBehavior.Full must go hand-in-hand");
			}

			if (rowStatusBehavior != RowStatusBehavior.FromInput && contentUpdateBehavior == ContentUpdateBehavior.Full)
			{
				throw new System.ArgumentException("RowStatusBehavior.FromInput and ContentUpdateBehavior.Full must go hand-in-hand");
			}
		}

		#endregion

		public bool UpdateRow(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder, RowByRowUpdater.ITagTransformationBehaviors itagTransformBehavior)
		{
			bool hasTargetChanged = false;
			bool hasCommentsChanged = false;
			bool hasSourceChanged = false;
			bool hasDecorationChanged = false;

			Segment docSource, docTarget, inputSource, inputTarget;

			// Stripping only affects the copies used for comparison; SetTarget and SetSource below
			// still write the unstripped inputRow segments. So a difference only in marker
			// formatting counts as no change, while a real change keeps its formatting.
			if (itagTransformBehavior == RowByRowUpdater.ITagTransformationBehaviors.StripFormatting)
			{
				inputSource = inputRow.Source.CloneAndRemoveAllCharFormatsFromMarkers();
				inputTarget = inputRow.Target.CloneAndRemoveAllCharFormatsFromMarkers();

				docSource = document[docRowIX].Source.CloneAndRemoveAllCharFormatsFromMarkers();
				docTarget = document[docRowIX].Target.CloneAndRemoveAllCharFormatsFromMarkers();
			}
			else
			{
				inputSource = inputRow.Source;
				inputTarget = inputRow.Target;

				docSource = document[docRowIX].Source;
				docTarget = document[docRowIX].Target;
			}

			if (!docTarget.Equals(inputTarget))
			{
				hasTargetChanged = true;
				document.SetTarget(docRowIX, inputRow.Target);
			}

			// Full mode takes neither comment branch here; it relies on UpdateDecoration below.
			if (contentUpdateBehavior == ContentUpdateBehavior.Target)
			{
				if (document[docRowIX].Decoration.CommentsHaveChanged(inputRow.Decoration))
				{
					hasCommentsChanged = true;
					document.MergeComments(docRowIX, inputRow.Decoration.Comments);
				}
			}
			else if (contentUpdateBehavior == ContentUpdateBehavior.TargetAndAddNewComment)
			{
				// Add new comments
				foreach (Comment updaterComment in inputRow.Decoration.Comments)
				{
					// Matching is by comment text alone with an invariant-culture comparison, so a
					// comment with the same text but a different creator is not added again.
					if (!document[docRowIX].Decoration.Comments.Any(c => (c.Text.Equals(updaterComment.Text, System.StringComparison.InvariantCulture))))
					{
						hasCommentsChanged = true;
						document.AddComment(docRowIX, new Comment(updaterComment.Text, updaterComment.CreatorUser, TimeStamp.UtcNow, 0, updaterComment.Origin, CommentAppliesTo.Target));
					}

				}
			}

			if (contentUpdateBehavior == ContentUpdateBehavior.Full && !docSource.Equals(inputSource))
			{
				hasSourceChanged = true;
				document.SetSource(docRowIX, inputRow.Source, false, null);
			}

			if (contentUpdateBehavior == ContentUpdateBehavior.Full)
			{
				hasDecorationChanged = document.UpdateDecoration(docRowIX, inputRow.Decoration, false, null);
			}

			bool isUpdated = hasTargetChanged || hasCommentsChanged || hasSourceChanged || hasDecorationChanged;


			// FromInput sets no state here, since that mode always comes with Full, where the
			// decoration is taken from the input.
			if (isUpdated && rowStatusBehavior != RowStatusBehavior.FromInput)
			{
				if (rowStatusBehavior == RowStatusBehavior.ChangeToEdited)
				{
					document.SetTranslationStateNotConfirmed(docRowIX, RentaZo.CoreStructures.TranslationStates.PartiallyEdited);
				}
				else if (rowStatusBehavior == RowStatusBehavior.ChangeToMachineTranslated)
				{
					document.SetTranslationStateNotConfirmed(docRowIX, RentaZo.CoreStructures.TranslationStates.MachineTranslated);
				}
			}
			// The caller uses this result to add change marks, count updated rows and optionally
			// reset the last-modified data.
			return isUpdated;
		}
	}
}
