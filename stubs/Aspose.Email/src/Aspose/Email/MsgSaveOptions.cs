// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Email
{
    /// <summary>Saves an Outlook .msg file (Unicode).</summary>
    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType saveType)
        {
            SaveType = saveType;
        }

        internal MailMessageSaveType SaveType { get; }

        /// <summary>Keeps the message's sent date; otherwise the time of saving is written.</summary>
        public bool PreserveOriginalDates { get; set; }

        /// <summary>A signature is not carried by the .msg writer, so this changes nothing.</summary>
        public bool PreserveSignature { get; set; }
    }
}
