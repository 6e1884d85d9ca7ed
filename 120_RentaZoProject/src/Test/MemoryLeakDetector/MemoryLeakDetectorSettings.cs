using System;
using System.Collections.Generic;

using RentaZo.Utils.Gui;
using Bridarix.Utils.Security;

namespace RentaZo.Project.Test.MemoryLeakDetector
{
    /// <summary>
    /// Settings of the resource leak detector.
    /// </summary>
    [Serializable]
    public class MemoryLeakDetectorSettings
    {
        /// <summary>
        /// Path to rentazo.exe.
        /// </summary>
        public string ApplicationPath;

        public string LogFolder;

        /// <summary>
        /// The GUID of the environment in which the question dialogs of openning and closing
        /// the test project will be shown.
        /// </summary>
        public string EnvironmentId;

        /// <summary>
        /// Path of the test project.
        /// </summary>
        public string TestProjectPath;

        /// <summary>
        /// Specifies how many times should the detector open and close the test project.
        /// </summary>
        public int OpenCloseCycleCount;

        /// <summary>
        /// An amount of leaked memory by which the detector takes the program has leaked.
        /// </summary>
        public int LeakThreshold;

        /// <summary>
        /// Settings of the e-mail service used to send notifications.
        /// </summary>
        public EMailSmtpConfiguration EMailSettings;

        /// <summary>
        /// Recipients of the notification.
        /// </summary>
        public List<string> Recipients;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryLeakDetectorSettings"/> class.
        /// </summary>
        public MemoryLeakDetectorSettings()
        {
            // The collections start non-null so callers can add to them at once.
            EMailSettings = new EMailSmtpConfiguration();
            Recipients = new List<string>();
            OpenCloseCycleCount = 3;
            LeakThreshold = 20;
        }
    }

    [Serializable]
    public class EMailSmtpConfiguration
    {
        public int Port = 25;
        public string SenderName;
        public string SenderAddress;
        public string ServerURL;
        public bool Authentication;
        public string UserName;
        public string PasswordEncrypted;
        public bool SSL;

        /// <summary>
        /// Only PasswordEncrypted is written to XML, so the plain password never appears in the
        /// serialized settings.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Password
        {
            get
            {
                // Without a stored value the getter returns null and does not call Decrypt.
                if (!String.IsNullOrEmpty(this.PasswordEncrypted))
                    return DPAPIHelper.Decrypt(this.PasswordEncrypted, DPAPIHelper.Store.CurrentUser);
                return null;
            }
            set { this.PasswordEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.CurrentUser); }
        }

        public bool IsDefaultPortSet
        {
            // && binds tighter than ||. The result is true only for 465 with SSL or 25 without it,
            // so SSL with port 25 gives false.
            get { return (SSL && Port == 465 || !SSL && Port == 25); }
        }
        public string FromAddress {
          get { return String.Format("\"{0}\" <{1}>",
		        String.IsNullOrEmpty(this.SenderName) ? "rentaZo" : this.SenderName,
		        String.IsNullOrEmpty(this.SenderAddress) ? "noreply@mailer.example" : this.SenderAddress); }
        }
    }
}
