/*
 * Holds the dialog's caption, message, details and button texts as bindable strings. Each setter
 * goes through ViewModelBase.Set, which stores the value and raises PropertyChanged only when the
 * value differs from the current one, taking the property name from the lambda.
 */
using System;
using GalaSoft.MvvmLight;

namespace RentaZo.Controls.WPF.Common
{
    public class DetailedMessageDialogViewModel : ViewModelBase
    {
        private String buttonCancelText;

        public String ButtonCancelText
        {
            get { return buttonCancelText; }
            set { Set(() => this.ButtonCancelText, ref this.buttonCancelText, value); }
        }
        private String buttonOkText;

        public String ButtonOkText
        {
            get { return buttonOkText; }
            set { Set(() => this.ButtonOkText, ref this.buttonOkText, value); }
        }

        private String details;

        /// <summary>
        /// DetailedMessageDialog also reads this directly when its details expander opens, to
        /// measure the extra height.
        /// </summary>
        public String Details
        {
            get { return details; }
            set { Set(() => this.Details, ref this.details, value); }
        }

        private String message;

        public String Message
        {
            get { return message; }
            set { Set(() => this.Message, ref this.message, value); }
        }

        private String caption;

        public String Caption
        {
            get { return caption; }
            set { Set(() => this.Caption, ref this.caption, value); }
        }
    }
}
