/*
 * Builds the control's element tree, then passes this assembly and the control to ControlLocalizer
 * to set its texts.
 */
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using Bridarix.Utils;

namespace RentaZo.Controls.Dictation.Ui
{
    public partial class GeneralSettingsControl : UserControl
    {
        public GeneralSettingsControl()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
