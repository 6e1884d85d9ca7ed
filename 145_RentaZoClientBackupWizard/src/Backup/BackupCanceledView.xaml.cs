/*
 * Builds the control's XAML content and then, only at run time and never in the designer, applies
 * localized texts from this assembly.
 */
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    partial class BackupCanceledView : UserControl
    {
        public BackupCanceledView()
        {
            InitializeComponent();

            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            }
        }
    }
}
