/*
 * Empty report class: a parameterless constructor and no state.
 */
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.Reports
{
    public class EditDistanceReport
    {
        public EditDistanceReport()
        {
        }
    }
}
