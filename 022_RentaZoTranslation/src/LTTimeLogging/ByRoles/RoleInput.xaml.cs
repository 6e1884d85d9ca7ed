/*
 * User control for entering time against one role. Its two events forward subscriptions straight
 * to the inner TimeInput, so handlers attach to that control. Whenever the DataContext becomes
 * non-null, the prompt is rebuilt from a resource template, with the role description as its
 * single argument.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.ByRoles
{
    [NonLocalized]
    public partial class RoleInput : UserControl
    {
        public event KeyEventHandler InputValueChanged
        {
            add { TimeInput.InputValueChanged += value; }
            remove { TimeInput.InputValueChanged -= value; }
        }

        public event RoutedEventHandler OnValidationError
        {
            add { TimeInput.OnValidationError += value; }
            remove { TimeInput.OnValidationError -= value; }
        }

        public RoleInput()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // A DataContext being cleared keeps the previous prompt.
            if (DataContext != null)
            {
                LoadMessageText();
            }
        }

        private void LoadMessageText()
        {
            string messageTemplate = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Roles.InputQuery");
            RoleViewModel model = DataContext as RoleViewModel;

            string[] arguments = { model.RoleDescription };

            // The pattern matches brace placeholders such as {0}, and arguments holds only the
            // role description.
            PartialStyleTextBlockHelper.FillPartiallyBold(messageBlock.Inlines, messageTemplate, arguments, "{[0-9]*}");
        }
    }
}
