/*
 * Models one calendar day's capacity: the hours available for work, the hours taken by tasks in
 * the Applied, Pending and Tentative states, and the hours reserved on top. A day built with no
 * hours or non-positive hours is a rest day. The hour properties that read availableHours require
 * IsWorkingDay, because reading .Value on a null throws InvalidOperationException. SetWorkingHours
 * fills the task totals, Reserve adds to the reservation, and ClearReserved zeroes both.
 */
namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
  using System;
  using System.Collections.Generic;

  using RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data;

  public class DailyCapacity
  {
    private readonly double? availableHours;
    private Dictionary<TaskApplyState, double> taskHours;
    private double reservedHours;
    private double? appliedTaskHours;
    private double? pendingTaskHours;
    private double? tentativeTaskHours;
    private double totalTaskHours;

    public DailyCapacity(double? availableHours)
    {
      // Values below double.Epsilon, including 0 and negatives, are treated the same as null.
      if (!availableHours.HasValue || availableHours.Value < double.Epsilon)
      {
        this.availableHours = null;
      }
      else
      {
        this.availableHours = availableHours.Value;
      }

      this.reservedHours = 0;
    }

    /// <summary>
    /// Only the three listed states are read and summed; other keys are ignored, and a missing
    /// state leaves its property null rather than 0.
    /// </summary>
    public void SetWorkingHours(Dictionary<TaskApplyState, double> taskHours)
    {
      this.taskHours = taskHours;

      double inputValue, totalTaskHours = 0;
      if (this.taskHours.TryGetValue(TaskApplyState.Applied, out inputValue))
      {
        this.appliedTaskHours = inputValue;
        totalTaskHours += inputValue;
      }
      else
      {
        this.appliedTaskHours = null;
      }

      if (this.taskHours.TryGetValue(TaskApplyState.Pending, out inputValue))
      {
        this.pendingTaskHours = inputValue;
        totalTaskHours += inputValue;
      }
      else
      {
        this.pendingTaskHours = null;
      }

      if (this.taskHours.TryGetValue(TaskApplyState.Tentative, out inputValue))
      {
        this.tentativeTaskHours = inputValue;
        totalTaskHours += inputValue;
      }
      else
      {
        this.tentativeTaskHours = null;
      }

      this.totalTaskHours = totalTaskHours;
    }

    public double AvailableHours
    {
      get
      {
        return this.availableHours.Value;
      }
    }

    public bool IsWorkingDay
    {
      get
      {
        return this.availableHours != null;
      }
    }

    /// <summary>
    /// With 8 hours available and Applied 5 plus Pending 4, the total is 9, so FreeHours gives 0,
    /// ExtraHours gives 1 and TotalTaskHours caps at 8.
    /// </summary>
    public double FreeHours
    {
      get
      {
        double freeHours = this.availableHours.Value - this.totalTaskHours;
        return Math.Max(freeHours, 0);
      }
    }

    public double ExtraHours
    {
      get
      {
        double extraHours = this.totalTaskHours - this.availableHours.Value;
        return Math.Max(extraHours, 0);
      }
    }

    public double ReservedHours
    {
      get
      {
        return this.reservedHours;
      }
    }

    /// <summary>
    /// Depends only on reservations, not on task hours: 8 available with 3 reserved leaves 5.
    /// </summary>
    public double ReservableHours
    {
      get
      {
        return Math.Max(this.availableHours.Value - this.reservedHours, 0);
      }
    }

    public double TotalTaskHours
    {
      get
      {
        return Math.Min(this.availableHours.Value, this.totalTaskHours);
      }
    }

    public double? AppliedTaskHours
    {
      get
      {
        return this.appliedTaskHours;
      }
    }

    public double? PendingTaskHours
    {
      get
      {
        return this.pendingTaskHours;
      }
    }

    public double? TentativeTaskHours
    {
      get
      {
        return this.tentativeTaskHours;
      }
    }

    public bool IsScheduledDay { get; private set; }

    public void Reserve(double workingHours)
    {
      if (!this.IsWorkingDay)
      {
        throw new Exception("Cannot reserve on rest days");
      }

      // Amounts add up without a cap, so reservations can exceed the available hours, in which
      // case ReservableHours reports 0.
      this.reservedHours += workingHours;
    }

    /// <summary>
    /// Also drops the task totals set by SetWorkingHours, which stay empty until it is called
    /// again.
    /// </summary>
    public void ClearReserved(bool isScheduledDay)
    {
      this.reservedHours = 0;
      this.appliedTaskHours = null;
      this.pendingTaskHours = null;
      this.tentativeTaskHours = null;
      this.totalTaskHours = 0;
      this.IsScheduledDay = isScheduledDay;
    }
  }
}
