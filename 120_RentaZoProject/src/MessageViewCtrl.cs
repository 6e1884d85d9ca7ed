/*
 * Renders one notification e-mail as HTML from the "notif_view_message" template. EmitHtml fills
 * the snippet variables for subject, send status, To list and CC list, then expands the template.
 * EmitSubSnippet supplies the HTML-encoded message body for the "msgbody" part. EmitAttSnippet
 * returns CSS class names that depend on whether any CC recipient exists. The e-mail is fixed at
 * construction, and every method reads only from it.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Security;
using RentaZo.Controls;
using System;
using System.Net;
using System.Windows.Forms;

namespace RentaZo.Project
{
    class MessageViewCtrl : HtmlControl
    {
        readonly EMailHistoryInfo email;

        public MessageViewCtrl(EMailHistoryInfo email)
            : base("notif_view_message")
        {
            this.email = email;
        }

        protected override string EmitHtml()
        {
            snippetVars["subject"] = email.Subject;

            // Sent shows SendDate in its default ToString format, InQueue and MissingEMail get
            // their own texts, and Unsendable or any other status shows the generic "not sent"
            // text.
            switch (email.Status)
            {
                case EMailMessageStatus.InQueue:
                    {
                        snippetVars["senddate"] = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.InQueue");
                    }
                    break;
                case EMailMessageStatus.MissingEMail:
                    {
                        snippetVars["senddate"] = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSentMissingEMail");
                    }
                    break;
                case EMailMessageStatus.Sent:
                    {
                        snippetVars["senddate"] = email.SendDate.Value.ToString();
                    }
                    break;
                case EMailMessageStatus.Unsendable:
                default:
                    {
                        snippetVars["senddate"] = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSent");
                    }
                    break;
            }

            string s = "";
            // Joins non-CC recipients with ", ", appending " <address>" only when one is present:
            // one recipient with an address and one without give "u1 <a@x>, u2".
            foreach (RecipientInfo r in email.Recipients)
            {
                if (!r.IsCC)
                {
                    if (s != "")
                       s += ", ";
                   s += r.UserName +  (string.IsNullOrEmpty(r.EMailAddress) ? string.Empty : " <" + r.EMailAddress + ">");
                }
            }
            snippetVars["recipients"] = s;

            string scc = "";
            // Same formatting as the To list but for CC recipients; with no CC recipients the
            // variable is an empty string.
            foreach (RecipientInfo r in email.Recipients)
            {
                if (r.IsCC)
                {
                    if (scc != "")
                        scc += ", ";
                    scc += r.UserName + (string.IsNullOrEmpty(r.EMailAddress) ? string.Empty : " <" + r.EMailAddress + ">");
                }
            }
            snippetVars["ccrecipients"] = scc;
            
            string res = "";
            
            res += GetSnippet("notif_view_message");

            return res;
        }

        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "msgbody")
            {
                // Encoding comes before the replacements, so only the inserted breaks become
                // markup; a null message renders as empty. "\r\n" is replaced first so a Windows
                // line ending yields one break, not two.
                string logmsg = WebUtility.HtmlEncode(email.Message ?? string.Empty);
                logmsg = logmsg.Replace("\r\n", "<br / >");
                logmsg = logmsg.Replace("\n", "<br / >");
                logmsg = logmsg.Replace("\r", "<br / >");
                return logmsg;
            }
            return base.EmitSubSnippet(subPartName);
        }

        protected override string EmitAttSnippet(string attName)
        {
            string val = "";
            // Scans every recipient to decide which row ends the header block.
            bool ccexist = false;
            foreach (RecipientInfo r in email.Recipients)
            {
                if (r.IsCC)
                {
                    ccexist = true;
                }
            }
            // With CC recipients, the To row gets no class and the CC row gets "last"; without
            // them, the To row gets "last" and the CC row "hidden". Any other attribute name
            // yields an empty string.
            if (attName == "toclass")
            {
                val = (ccexist) ? "" : "last";
            }
            else if (attName == "cclass")
            {
                val = (ccexist) ? "last" : "hidden";
            }
            return val;
        }     
    }
}
