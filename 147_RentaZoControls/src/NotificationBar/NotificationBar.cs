using Bridarix.Utils.GUI.CommonControls;
using Bridarix.Utils;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.NotificationBar
{
    /// <summary>
    /// A 30 pixel high strip: text labels start at x = 20, and buttons start 20 pixels after the
    /// end of the text.
    /// </summary>
    public class NotificationBar : UserControl
    {
        private int textInitialLocationX = 20;
        private int textLocationX;
        private NotificationButton[] buttons;
        private NotificationText text;

        /// <summary>
        /// Конфигурационное свойство, задает кнопкам в NotificationBar цвет и обработчик нажатия. 
        /// </summary>
        /// <param name="buttons">Кнопки, которыми должен быть "заполнен" notification</param>
        public NotificationButton[] Buttons
        {
            set
            {
                // Null or empty arrays are ignored, and the previous buttons stay.
                if (value == null || value.Length <= 0)
                    return;
                if (this.buttons != null)
                {
                    foreach (NotificationButton oldButton in this.buttons)
                        this.Controls.Remove(oldButton.Button);
                }
                this.buttons = value;
                this.updateButtons();
            }
        }


        /// <summary>
        /// Конфигурационное свойство, присоединяет label, который может быть выделен жирным или являться ссылкой
        /// </summary>
        /// <param name="text">Лейбл с текстом, обычным, жирным или ссылкой на сайт</param>
        public NotificationText NotificationText
        {
            set
            {
                if (value == null)
                    return;
                if (this.text != null)
                {
                    this.Controls.Remove(text.LinkLabel);
                    this.Controls.Remove(text.BoldLabel);
                    this.Controls.Remove(text.RegularLabel);
                }
                this.text = value;
                // Layout starts again at x = 20 each time text is assigned. Labels go link, bold,
                // regular, with 4, 4 and 5 pixel gaps.
                textLocationX = textInitialLocationX;
                if (text.LinkLabel != null)
                {
                    this.Controls.Add(text.LinkLabel);
                    // Labels are centered vertically against the current Height, so Height must be
                    // set before the text is assigned.
                    text.LinkLabel.Location = new Point(textLocationX, (Height - text.LinkLabel.Height) / 2);
                    textLocationX += text.LinkLabel.Width + 4;
                }
                if(text.BoldLabel != null)
                {
                    this.Controls.Add(text.BoldLabel);
                    text.BoldLabel.Location = new Point(textLocationX, (Height - text.BoldLabel.Height) / 2);
                    textLocationX += text.BoldLabel.Width + 4;
                }
                if(text.RegularLabel != null)
                {
                    this.Controls.Add(text.RegularLabel);
                    text.RegularLabel.Location = new Point(textLocationX, (Height - text.RegularLabel.Height) / 2);
                    textLocationX += text.RegularLabel.Width + 5;
                }
                // Buttons assigned earlier were placed after the old end of the text; this moves
                // them after the new one.
                updateButtons();
            }
        }

        private IContainer components = null;

        /// <summary>
        /// NotificationBar constructor
        /// </summary>
        public NotificationBar()
        {
            InitializeComponent();
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AutoSize = true;
            Height = 30;
            textLocationX = textInitialLocationX;
        }

        /// <summary>
        /// Paint method overloading
        /// </summary>
        /// <param name="e">PaintEventArgs as usual</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after base painting and covers the whole client area. The labels are
            // transparent, so this color shows behind them.
            SolidBrush notificationBrush = new SolidBrush(Color.FromArgb(255, 255, 229, 153));
            e.Graphics.FillRectangle(notificationBrush, ClientRectangle);
            notificationBrush.Dispose();
        }

        /// <summary>
        /// Вывод кнопок и их параметров. Располагает кнопки в notificationBar начиная с конца текста.
        /// </summary>
        private void updateButtons()
        {
            if (buttons == null)
                return;

            int buttonLocationX = textLocationX + 20;
            // With Height 30, the buttons are 21 high and start at y = 4.
            int buttonItemHeight = (int)(Height * 0.7);
            int buttonItemVAlign = (Height - buttonItemHeight) / 2;
            for(int i = 0; i < buttons.Length; i++)
            {
                Controls.Add(buttons[i].Button);
                buttons[i].Button.Location = new Point(buttonLocationX, buttonItemVAlign);
                buttons[i].Button.Height = buttonItemHeight;
                // Each button is placed 10 pixels after the right edge of the previous one. For
                // example, widths 105 and 90 starting from x = 200 give x = 200 and x = 315.
                buttonLocationX += buttons[i].Button.Width + 10;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if 
        /// managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
