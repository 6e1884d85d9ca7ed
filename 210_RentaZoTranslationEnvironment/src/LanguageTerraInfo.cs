/*
 * Holds the delivery options and sync state of one project linked to the LT service, and
 * translates that service's project statuses into a local enum. GetStatusFromLT converts an
 * incoming service status into a Status value, and StatusString turns Status back into display
 * text by looking up a resource key built from the status name. The class keeps no logic beyond
 * these two conversions; every other member is a plain field or auto-property.
 */
using System;
namespace RentaZo.TranslationEnvironment.Legacy
{
    using Common = RentaZo.Common; // Common.LTService: here RentaZo.TranslationEnvironment.Common (074) would be found first
    public class LTConnectedProjectInfo
    {
        /// <summary>
        /// Out of the three delivery flags, only the exported translation starts enabled. ProjectId
        /// starts as Guid.Empty until a real project is assigned.
        /// </summary>
        public LTConnectedProjectInfo ()
        {
            DeliverBilingual           = false;
            DeliverExportedTranslation = true;
            DeliverSourceDocument      = false;

            ProjectId = Guid.Empty;
        }
        
        public bool DeliverBilingual;
        public bool DeliverExportedTranslation;
        public bool DeliverSourceDocument;
        
        public Guid ProjectId;
        public string ProjectName
        {
            get;
            set;
        }
        
        /// <summary>
        /// Never set by this class, so it holds default(DateTime), which is DateTime.MinValue,
        /// until a sync assigns it.
        /// </summary>
        public DateTime LastSynced
        {
            get;
            set;
        }
        
        public bool SyncSucceeded
        {
            get;
            set;
        }
        
        /// <summary>
        /// The constructor does not set this, so a new instance reports AcceptedAndBilling, the
        /// enum member with value 0, rather than Unknown.
        /// </summary>
        public LTConnectedProjectStatus Status
        {
            get;
            set;
        }
        
        public string StatusString
        {
            get
            {
                string key = "";
                
                switch (Status)
                {
                    case LTConnectedProjectStatus.AcceptedAndBilling:
                        key = "AcceptedAndBilling";
                        break;
                    
                    case LTConnectedProjectStatus.Billed:
                        key = "Billed";
                        break;
                        
                    case LTConnectedProjectStatus.Closed:
                        key = "Closed";
                        break;
                        
                    case LTConnectedProjectStatus.Delivered:
                        key = "Delivered";
                        break;
                        
                    case LTConnectedProjectStatus.Completed:
                        key = "Completed";
                        break;
                        
                    case LTConnectedProjectStatus.InProgress:
                        key = "InProgress";
                        break;
                        
                    case LTConnectedProjectStatus.NotStarted:
                        key = "NotStarted";
                        break;
                        
                    case LTConnectedProjectStatus.Quoting:
                        key = "Quoting";
                        break;
                        
                    // Reached for Unknown and for any integer cast to the enum outside its named
                    // members; it returns fixed literal text without a resource lookup.
                    default:
                        return "Unkown";
                }
                
                // The key is the prefix plus the status name, so Billed looks up
                // "LTProjectStatus.Billed" in the shared resource manager instance.
                return RentaZo.Common.RentaZoResourceManager.Instance.GetString("LTProjectStatus." + key);
            }
        }
        
        /// <summary>
        /// Each named service status maps to the local member with the matching meaning, and any
        /// other value maps to Unknown, so the result is always a named member.
        /// </summary>
        public static LTConnectedProjectStatus GetStatusFromLT (RentaZo.Common.LTService.projectStatus LTStatus)
        {
            switch (LTStatus)
            {
                // Common is the alias declared at the top of the namespace, so these cases name
                // the same type as the fully qualified parameter.
                case Common.LTService.projectStatus.NOT_STARTED:
                    return LTConnectedProjectStatus.NotStarted;
                    
                case Common.LTService.projectStatus.QUOTING:
                    return LTConnectedProjectStatus.Quoting;
                    
                case Common.LTService.projectStatus.IN_PROGRESS:
                    return LTConnectedProjectStatus.InProgress;
                    
                case Common.LTService.projectStatus.COMPLETED:
                    return LTConnectedProjectStatus.Completed;
                    
                case Common.LTService.projectStatus.DELIVERED:
                    return LTConnectedProjectStatus.Delivered;
                    
                case Common.LTService.projectStatus.ACCEPTED_AND_BILLING:
                    return LTConnectedProjectStatus.AcceptedAndBilling;
                    
                case Common.LTService.projectStatus.BILLED:
                    return LTConnectedProjectStatus.Billed;
                    
                case Common.LTService.projectStatus.CLOSED:
                    return LTConnectedProjectStatus.Closed;
                    
                default:
                    return LTConnectedProjectStatus.Unknown;
            }
        }
    }
    
    /// <summary>
    /// Members are numbered in order from 0, giving Unknown the value 8.
    /// </summary>
    public enum LTConnectedProjectStatus
    {
        AcceptedAndBilling = 0,
        Billed,
        Closed,
        Completed,
        Delivered,
        InProgress,
        NotStarted,
        Quoting,
        
        Unknown
    }
}
