/*
 * Dashboard document whose status strip is filled on construction with the shared dashboard status
 * bar items.
 */
using RentaZo.ApplicationFramework;
using System.Linq;

namespace RentaZo.Project
{
  public class TProDashboardDocument : DashboardDocument
  {
    public TProDashboardDocument() => this.SetStatusStripItems(DashboardStatusBarHandler.Instance.StatusBarItems.ToArray());
  }
}
