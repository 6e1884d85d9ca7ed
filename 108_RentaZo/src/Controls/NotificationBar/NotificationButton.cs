/*
 * Wraps a ColoredButton for NotificationBar, fixing its text, size, click action and a colour
 * scheme chosen by role at construction. Role has a private setter and colours are applied once,
 * so the role cannot change afterwards.
 */
using System;
using System.Drawing;
using RentaZo.Controls.CommonControls;

namespace RentaZo.Controls.NotificationBar
{
    public class NotificationButton
    {
        #region enums
        public enum Roles { Default, Accept, Change, Reject }
        #endregion enums

        #region properties
        public ColoredButton Button
        {
            get;
            private set;
        }

        public Roles Role
        {
            get;
            private set;
        }
        #endregion properties

        #region constructor
        public NotificationButton(string text, Action eventHandler, Roles role = Roles.Default)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            Button = new ColoredButton();
            
            Button.Text = text;
            // Grows the button's default size by 30 pixels wide and 5 tall to pad the text.
            Button.Size = new System.Drawing.Size(
                Button.Width + 30, Button.Height + 5
            );
            Role = role;
            // A null handler leaves the button with no click action; the lambda drops the sender
            // and event arguments.
            if (eventHandler != null)
                Button.Click += (sender, e) =>
                {
                    eventHandler.Invoke();
                };
            
            colorButton();
        }
        #endregion constructor

        #region private methods
        /// <summary>
        /// Accept, Change and Reject use white text on distinct backgrounds; Default and any
        /// unlisted value share Reject's background but with black text.
        /// </summary>
        void colorButton()
        {
            switch (Role)
            {
                case Roles.Accept:
                    Button.BackColor = Color.FromArgb(0xff, 0x00, 0x9e, 0x0f);
                    Button.ForeColor = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
                    break;
                case Roles.Change:
                    Button.BackColor = Color.FromArgb(0xff, 0xb4, 0x5f, 0x06);
                    Button.ForeColor = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
                    break;
                case Roles.Reject:
                    Button.BackColor = Color.FromArgb(0xff, 0xcc, 0x00, 0x00);
                    Button.ForeColor = Color.FromArgb(0xff, 0xff, 0xff, 0xff);
                    break;
                default:
                    Button.BackColor = Color.FromArgb(0xff, 0xcc, 0x00, 0x00);
                    Button.ForeColor = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
                    break;
            }
        }
        #endregion private methods
    }
}
