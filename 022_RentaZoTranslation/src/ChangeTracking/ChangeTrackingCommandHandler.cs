namespace RentaZo.Translation.ChangeTracking
{
	using System;
	using CoreStructures;
	using Common;
	using Controls;
	using Controls.Editing;
	using Controls.EditBox;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// <para>
	/// Defines the default behavior of change tracking commands within an <see cref="IChangeTrackerControl"/>.
	/// This class can be inherited in order to modify the behavior of specific change tracking commands.
	/// </para><para>
	/// Each method of the handler represents a change tracking command. If you inherit this class,
	/// you must specify which command you want to handle and what the new behavior will be.
	/// </para>
	/// </summary>
	public class ChangeTrackingCommandHandler : IChangeTrackingCommandHandler
	{
		private readonly IChangeTrackerControl ctControl;

		/// <summary>
		/// Specifies the <see cref="IChangeTrackerControl"/> the handler will work with.
		/// </summary>
		/// <param name="ctControl">An <see cref="IChangeTrackerControl"/> which will be modified by the handler.</param>
		public ChangeTrackingCommandHandler(IChangeTrackerControl ctControl)
		{
			this.ctControl = ctControl;
		}

		/// <summary>
		/// The command will change the tracking state of the active CTControl.
		/// </summary>
		public void ToggleChangeTracking()
		{
			// Only On and Off toggle. Any other state, such as AlwaysOn or NotAllowed, throws.
			var state = ctControl.ChangeTrackingEnabledState;
			switch (state)
			{
				case ChangeTrackingEnabledStates.On:
					ctControl.ChangeTrackingEnabledState = ChangeTrackingEnabledStates.Off;
					break;
				case ChangeTrackingEnabledStates.Off:
					ctControl.ChangeTrackingEnabledState = ChangeTrackingEnabledStates.On;
					break;
				default:
					throw new InvalidOperationException("TrackChanges cannot be modified because it's not allowed.");
			}
		}

		/// <summary>
		/// The command will change the change tracking view state of the active CTControl.
		/// </summary>
		/// <param name="state">The new change tracking view state.</param>
		public void SetViewState(TrackChangesViewStates state)
		{
			if (!ctControl.CanModifyChangeTrackingView)
				throw new InvalidOperationException("TrackChanges view state cannot be modified.");

			ctControl.ChangeTrackingViewState = state;
		}

		/// <summary>
		/// With selected rows, acts on the range. Otherwise acts on the active edit box only, and
		/// does nothing if none is active, it is read-only, or it has nothing to accept.
		/// </summary>
		public void Accept()
		{
			if (ctControl.HasSelectedRows)
				ctControl.AcceptRange();
			else
				acceptInActiveEditBox();
		}

		public void AcceptAll()
        {
			ctControl.AcceptAll();
        }

		private void acceptInActiveEditBox()
		{
			var editBox = ((IEditableControlEx)ctControl).ActiveEditBox;
			if (editBox == null)
				return;

			if (!editBox.ReadOnly && editBox.CanAcceptReject())
				editBox.Accept();
		}

		/// <summary>
		/// The search for the next change starts from where the caret is left after accepting.
		/// </summary>
		public void AcceptAndMove()
		{
			Accept();
			MoveNext();
		}

		public void Reject()
		{
			if (ctControl.HasSelectedRows)
				ctControl.RejectRange();
			else
				rejectInActiveEditBox();
		}

        public void RejectAll()
        {
			ctControl.RejectAll();
        }

        private void rejectInActiveEditBox()
		{
			var editBox = ((IEditableControlEx)ctControl).ActiveEditBox;
			if (editBox == null)
				return;

			if (!editBox.ReadOnly && editBox.CanAcceptReject())
				editBox.Reject();
		}

		public void RejectAndMove()
		{
			Reject();
			MoveNext();
		}

		public void MoveNext()
		{
			moveNext(new MoveNextStrategy(ctControl));
		}

		public void MovePrev()
		{
			moveNext(new MovePrevStrategy(ctControl));
		}

		/// <summary>
		/// Searches rows from the active one in the strategy's direction and wraps once. Does
		/// nothing when no row is active. The loop runs RowCount + 1 times so the starting row is
		/// revisited after wrapping. Example: 3 rows, active row 1, moving next checks rows 1, 2,
		/// 0, then 1 again.
		/// </summary>
		private void moveNext(MoveNextChangeStrategy strategy)
		{
			var oldRow = ctControl.ActiveRowIndex;
			if (oldRow < 0)
				return;

			var goingToLoop = false;

			for (var step = 0; step <= strategy.RowCount; step++)
			{
				if (ctControl.RowHasInsertionsDeletions(strategy.CurrentRowIndex, SourceOrTarget.Target))
				{
					// On the first pass the start row is not re-jumped, so the search continues
					// from the current caret. After a wrap it is jumped to, which resets the caret
					// to home or end and reaches changes on the other side of it.
					if (oldRow != strategy.CurrentRowIndex || goingToLoop)
						strategy.JumpToRow(strategy.CurrentRowIndex, SourceOrTarget.Target);

					if (strategy.FindNextChange(((ISegmentPairSourceControlEx)ctControl).EbTarget))
						return;
				}
				// After wrapping, reaching the start row again ends the search, since that row was
				// just searched.
				if (goingToLoop && strategy.CurrentRowIndex == oldRow)
					return;

				// Once a wrap has happened, goingToLoop stays true.
				goingToLoop |= strategy.Step();
			}
		}

		/// <summary>
		/// NotAllowed wins over AlwaysOn, AlwaysOn wins over any disabled state, and otherwise the
		/// result is On. An empty sequence yields NotAllowed.
		/// </summary>
		public static ChangeTrackingEnabledStates GetDefaultEnabledState(IEnumerable<ChangeTrackingEnabledStates> embeddedStates)
		{
			if (!embeddedStates.Any())
				return ChangeTrackingEnabledStates.AlwaysOff;

			var hasAlwaysOff = false;
			var hasAlwaysOn = false;
			var hasOff = false;

			foreach (var state in embeddedStates)
			{
				hasOff |= !state.IsChangeTrackingEnabled();
				hasAlwaysOff |= state == ChangeTrackingEnabledStates.AlwaysOff;
				hasAlwaysOn |= state == ChangeTrackingEnabledStates.AlwaysOn;
			}

			return getDefaultChangeTrackingEnabledState(hasAlwaysOff, hasAlwaysOn, hasOff);
		}

		private static ChangeTrackingEnabledStates getDefaultChangeTrackingEnabledState(bool hasAlwaysOff, bool hasAlwaysOn, bool hasOff)
		{
			if (hasAlwaysOff) // if there is at least one "AlwaysOff", then the final state must be "AlwaysOff"
				return ChangeTrackingEnabledStates.AlwaysOff;
			if (hasAlwaysOn) // if there is no "AlwaysOff", but there is at least one "AlwaysOn", then the final state must be "AlwaysOn"
				return ChangeTrackingEnabledStates.AlwaysOn;
			if (hasOff) // if there is no "AlwaysOff" or "AlwaysOn", but there is at least one "Off", then the final state must be "Off"
				return ChangeTrackingEnabledStates.Off;
			return ChangeTrackingEnabledStates.On;
		}
	}

	/// <summary>
	/// Direction-specific stepping over rows, starting at the active row. Step returns true only
	/// when the index wraps around.
	/// </summary>
	internal abstract class MoveNextChangeStrategy
	{
		protected int currentRowIndex;
		protected bool wrappedAround;
		protected readonly IChangeTrackerControl ctControl;

		public int RowCount => ctControl.RowCount;
		public int CurrentRowIndex => currentRowIndex;

		public MoveNextChangeStrategy(IChangeTrackerControl ctControl)
		{
			this.ctControl = ctControl;
			currentRowIndex = ctControl.ActiveRowIndex;
		}

		public abstract bool Step();

		public abstract bool FindNextChange(IEditBox editBox);

		public abstract void JumpToRow(int rowIndex, SourceOrTarget side);
	}

	internal class MoveNextStrategy : MoveNextChangeStrategy
	{

		public MoveNextStrategy(IChangeTrackerControl ctControl) : base(ctControl)
		{

		}

		public override bool Step()
		{
			// With RowCount 3, index 2 becomes 0 and reports a wrap.
			currentRowIndex++;
			if (currentRowIndex == RowCount)
			{
				currentRowIndex = 0;
				return true;
			}
			return false;
		}

		public override bool FindNextChange(IEditBox editBox)
		{
			return editBox.SelectNextChange();
		}

		public override void JumpToRow(int rowIndex, SourceOrTarget side)
		{
			// Caret at the start so SelectNextChange finds the row's first change.
			ctControl.JumpToSegment(rowIndex, side);
			((IEditableControlEx)ctControl).ActiveEditBox.SetCaretHome();
		}
	}

	internal class MovePrevStrategy : MoveNextChangeStrategy
	{
		public MovePrevStrategy(IChangeTrackerControl ctControl) : base(ctControl)
		{
		}

		public override bool Step()
		{
			// Index 0 becomes RowCount - 1 and reports a wrap.
			currentRowIndex--;

			if (currentRowIndex < 0)
			{
				currentRowIndex = RowCount - 1;
				return true;
			}

			return false;
		}

		public override bool FindNextChange(IEditBox editBox)
		{
			return editBox.SelectPrevChange();
		}

		public override void JumpToRow(int rowIndex, SourceOrTarget side)
		{
			// Caret at the end so SelectPrevChange finds the row's last change.
			ctControl.JumpToSegment(rowIndex, side);
			((IEditableControlEx)ctControl).ActiveEditBox.SetCaretEnd();
		}

		
	}
}
