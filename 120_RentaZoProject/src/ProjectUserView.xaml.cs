/*
 * Localizes the project user view once it is built, unless the designer is running, and puts
 * keyboard focus in the user name box each time the handled element becomes visible.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project
    {
    /// <summary>
    /// Interaction logic for ProjectUserView.xaml
    /// </summary>
    internal partial class ProjectUserView : UserControl
        {
        public ProjectUserView()
            {
            InitializeComponent();

            // The localizer is skipped at design time.
            if (WPFDesignHelper.IsDesigning())
                {
                return;
                }

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }

        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
            if ((bool) e.NewValue)
                {
                tbUserName.Focus();
                }
            }
        }
    }
