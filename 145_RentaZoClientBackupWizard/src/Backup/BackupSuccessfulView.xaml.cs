/*
 * Builds the success page from XAML and, outside the designer, fills its texts through the
 * localizer for this assembly.
 */
#nullable enable

using System.Windows;
using System.Windows.Controls;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    /// <summary>
    /// Interaction logic for BackupSuccessfulView.xaml.
    /// </summary>
    internal partial class BackupSuccessfulView : UserControl
    {
        public BackupSuccessfulView()
        {
            InitializeComponent();
            if (!Controls.WPFDesignHelper.IsDesigning())
            {
                Controls.ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            }
        }
    }
}
