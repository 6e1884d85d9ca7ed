using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.CommonControls.RegexAssistant;
using RentaZo.Utils.Gui;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using IRentazoTelemetryLogger = RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger;
using RentaZo.CommonControls.Telemetry;

namespace RentaZo.CommonControls.RegexAssistant
{
    [NonLocalized]
    public class RegexSupportedTextBox : TextBox
    {
        private const int HeightSmall = 20;
        private const int HeightNormal = HeightSmall + 4;
        private const int HeightLarge = HeightNormal + 2;
        private const int HeightXLarge = HeightLarge + 4;
        private PictureBox btn;
        private bool isRegexActive;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        public string LocationKey { get; set; }
        public RegexSupportedTextBox Sibling { get; private set; }
        public bool IsReplaceField { get; private set; }
        public Action<string[]> InsertAction { get; set; }
        public Action ActivatedAction { get; set; }

        public RegexSupportedTextBox()
        {
            LocationKey = string.Empty;
        }

        public RegexSupportedTextBox(string location)
        {
            LocationKey = location;
        }

        public bool IsRegexActive
        {
            get => isRegexActive;
            set
            {
                if (!isRegexActive && value)
                {
                    AddRXButton();
                }
                else if (isRegexActive && !value && btn != null)
                {
                    Controls.Remove(btn);
                    var removedImage = btn.Image;
                    btn.Dispose();
                    removedImage?.Dispose();
                    btn = null;
                    clearInsertLocation();
                }
                isRegexActive = value;
            }
        }

        public bool Multiline
	    {
            get { return base.Multiline; }
            set { base.Multiline = value; }
	    }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (btn != null)
            {
                SetRXButtonSizeAndLocation();
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0030: // WM_SETFONT
                    base.WndProc(ref m);

                    if (btn != null)
                    {
                        // Send EM_SETMARGINS (0xD3) to right-side margin (2)
                        // Add size of widget plus 3 px margin
                        int rightMargin = btn.Width + 3;
                        IntPtr lp = (IntPtr)(rightMargin << 16);
                        SendMessage(Handle, 0x00D3, (IntPtr)2, lp);
                    }
                    break;
                case 0x0302: // WM_PASTE
                    var text = Clipboard.GetDataObject()?.GetData(typeof(string))?.ToString();
                    if (text != null)
                        Paste(Multiline ? text : Regex.Replace(text, "[\\r\\n]", string.Empty));
                    break;
                default:
                    base.WndProc(ref m);
                    break;

            }
        }

        private void AddRXButton()
        {
            btn = new PictureBox();
            SetRXButtonSizeAndLocation();
            btn.Anchor = AnchorStyles.Right;
            btn.Dock = Multiline ? DockStyle.None : DockStyle.Right;
            btn.ForeColor = System.Drawing.Color.Black;
            btn.Cursor = CursorsEx.Hand;
            btn.Click += OnRegexButtonClick;
            Controls.Add(btn);
        }

        private void SetRXButtonSizeAndLocation()
        {
            int size;
            if (Height <= HeightSmall)
                size = HeightSmall;
            else if (Height <= HeightNormal + 1)
                size = HeightNormal;
            else if (Height <= HeightXLarge)
                size = HeightLarge;
            else
                size = HeightXLarge;

            if(Multiline)
            {
                size = HeightSmall;
                float dpiX;
                using (var graphics = CreateGraphics())
                    dpiX = graphics.DpiX;
                if (dpiX > 120)
                    size = HeightLarge;
                else if (dpiX > 96)
                    size = HeightNormal; 
            }

            if (size - 4 > ClientSize.Height)
                size = ClientSize.Height + 4;
            if ((ClientSize.Height % 2) + (size % 2) == 1)
                size--;
            btn.Size = new Size(size - 2, size - 4);
            if (Multiline)
            {
                btn.Location = new Point(Width - btn.Width - 4, 0);
            }
            var imageResourceName = "RentaZo.CommonControls.RegexAssistant.Resources." + (size <= HeightSmall ? "regex-small-icon" : "regex-icon") + ".png";
            var previousImage = btn.Image;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(imageResourceName))
            using (var image = Image.FromStream(stream))
                btn.Image = new Bitmap(image);
            previousImage?.Dispose();
            btn.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public void SetReplaceSibling(RegexSupportedTextBox replacWithTextBox)
        {
            Sibling = replacWithTextBox;
            IsReplaceField = false;
            if (Sibling != null)
            {
                replacWithTextBox.Sibling = this;
                replacWithTextBox.IsReplaceField = true;
            }
        }

        public event EventHandler RegexButtonClicked;

        private void OnRegexButtonClick(object sender, EventArgs e)
        {
            RegexButtonClicked?.Invoke(sender, e);
            TelemetryLogger?.TrackEvent(new RegexAssistantDialogOpenedEvent()
            {
                Location = LocationKey
            });
            setInsertLocation();
        }

        /// <summary>
        /// The regex assistant is WPF's: its calls are methods of their own, run only while the box is regex-active (the
        /// only boxes that hand it an insert location), so that the box compiles and runs where WPF is not (Mono's JIT
        /// loads the types a method names when it compiles it).
        /// </summary>
        private void setInsertLocation()
        {
            RegexAssistantDialogService.Instance.SetInsertLocation(LocationKey, InsertAction ?? OnRegexAssistantInsertAction, ActivatedAction ?? OnRegexAssistantActivatedAction);
        }

        private void clearInsertLocation()
        {
            RegexAssistantDialogService.Instance.ClearInsertLocation(LocationKey);
        }
        
        private void OnRegexAssistantInsertAction(string[] texts)
        {
            InvokeHelper.AsyncInvoke(this, () =>
            {
                if (Sibling == null)
                {
                    SetTextIfNotDisabled(texts[0]);
                    return;
                }

                if (texts[1] == null)
                {
                    if(IsReplaceField)
                        Sibling.SetTextIfNotDisabled(texts[0]);
                    else
                        SetTextIfNotDisabled(texts[0]);
                    return;
                }
                SetTextIfNotDisabled(Sibling.IsReplaceField ? texts[0] : texts[1]);
                Sibling.SetTextIfNotDisabled(Sibling.IsReplaceField ? texts[1] : texts[0]);
            });
        }

        private void OnRegexAssistantActivatedAction()
        {
            InvokeHelper.AsyncInvoke(this, () =>
            {
                if (!Visible)
                    RegexAssistantDialogService.Instance.ClearInsertLocation(LocationKey);
            });
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (IsRegexActive)
            {
                setInsertLocation();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (isRegexActive)
                clearInsertLocation();
            base.Dispose(disposing);
        }

        public void SetTextIfNotDisabled(string text)
        {
            if (Enabled && Visible)
                Text = Multiline ? text : Regex.Replace(text, "[\\r\\n]", string.Empty);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (!Enabled && isRegexActive)
                clearInsertLocation();
        }
    }
}
