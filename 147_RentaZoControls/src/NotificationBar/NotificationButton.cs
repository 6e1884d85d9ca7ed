/*
 * Wraps a ColoredButton with its caption, click action and role, and colors it by role once, when
 * constructed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.NotificationBar
{
    public class NotificationButton
    {
        public ColoredButton Button { get; private set; }
        public Roles Role { get; private set; }

        public enum Roles
        {
            Default,
            Accept,
            Change,
            Reject
        }

        /// <summary>
        /// Constructor для NotificationButton.
        /// </summary>
        /// <param name="text">Текст, который отображается на кнопке</param>
        /// <param name="eventHandler">Обработчик события, который срабатывает при нажатии кнопки</param>
        /// <param name="role">Роль кнопки, по которой выбирается её цвет</param>
        public NotificationButton(string text, Action eventHandler, Roles role = Roles.Default)
        {
            // A null caption is refused; an empty one is allowed.
            if (text == null)
                throw new ArgumentNullException("text");
            Button = new ColoredButton();
            Button.Text = text;
            // Grows the button 30 pixels wider and 5 pixels taller than its default size.
            Button.Size = new Size(Button.Width + 30, Button.Height + 5);
            // Role must be set before colorButton runs, since colorButton reads it.
            Role = role;
            // The lambda adapts the parameterless Action to the Click event; with a null handler
            // the button gets no click subscription.
            if (eventHandler != null)
                Button.Click += (sender, e) => eventHandler();
            colorButton();
        }

        /// <summary>
        /// Accept, Change and Reject get white text on their own backgrounds; Default uses Reject's
        /// background but black text.
        /// </summary>
        private void colorButton()
        {
            switch (Role)
            {
                case Roles.Accept:
                    Button.BackColor = Color.FromArgb(255, 0, 158, 15);
                    Button.ForeColor = Color.FromArgb(255, 255, 255, 255);
                    break;

                case Roles.Change:
                    Button.BackColor = Color.FromArgb(255, 180, 95, 6);
                    Button.ForeColor = Color.FromArgb(255, 255, 255, 255);
                    break;

                case Roles.Reject:
                    Button.BackColor = Color.FromArgb(255, 204, 0, 0);
                    Button.ForeColor = Color.FromArgb(255, 255, 255, 255);
                    break;

                default:
                    Button.BackColor = Color.FromArgb(255, 204, 0, 0);
                    Button.ForeColor = Color.FromArgb(255, 0, 0, 0);
                    break;
            }
        }
    }
}
