/*
 * Time picker whose template DismissButton, when found, has IsCancel cleared after the template is
 * applied, so the Escape key no longer clicks it.
 */
using System.Windows.Controls;
using ModernWpf.MahApps.Controls;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    class ClosableSimpleTimePicker : SimpleTimePicker
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("DismissButton") is Button dissmisButton)
            {
                dissmisButton.IsCancel = false;
            }
        }
    }
}
