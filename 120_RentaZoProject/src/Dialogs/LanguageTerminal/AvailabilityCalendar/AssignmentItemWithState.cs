/*
 * Pairs an assignment with its task apply state: every other value goes straight to the
 * AssignmentItem base constructor, and the state is kept in a readonly field set once at
 * construction.
 */
namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
  using System;

  using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;
  using RentaZo.Project.ProjectOperations.UserTasks;

  public class AssignmentItemWithState : AssignmentItem
  {
    public readonly TaskApplyState UserTaskState;

    public AssignmentItemWithState(
      Guid userId,
      string userName,
      Guid documentOrSliceGuid,
      ushort role,
      DateTime deadline,
      Guid spGuid,
      string spName,
      DateTime spStart,
      TaskApplyState userTaskState)
      : base(userId, userName, documentOrSliceGuid, role, deadline, spGuid, spName, spStart)
    {
      this.UserTaskState = userTaskState;
    }
  }
}
