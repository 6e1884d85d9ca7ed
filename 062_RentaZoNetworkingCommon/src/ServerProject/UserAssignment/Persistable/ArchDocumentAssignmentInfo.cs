/*
 * Converts document assignment objects into flat archive copies that XmlSerializer can write and
 * read, and rebuilds them again. Each concrete Arch subclass takes its live counterpart in a
 * constructor, where the base constructor copies the shared role, deadline and ICR config id, and
 * ConvertBack creates a new live object from the stored fields. Nested user and group headers go
 * through ArchHeaderInfo, bidders go through ArchBiddingUser, and enum values are kept as strings
 * that ConvertBack must parse. If a stored status string cannot be parsed, ConvertBack throws.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;


namespace RentaZo.Networking.Common.ServerProject.UserAssignment.Persistable
{
    /// <summary>
    /// Each subclass has to be listed here so that XmlSerializer accepts it where the base type is
    /// declared; a subclass left off this list cannot be serialized through a base-typed member.
    /// </summary>
    [XmlInclude(typeof(ArchNoUserAssignmentInfo))]
    [XmlInclude(typeof(ArchBiddingDocumentAssignmentDetailsInfo))]
    [XmlInclude(typeof(ArchChaotsourcingDocumentAssignmentDetailsInfo))]
    [XmlInclude(typeof(ArchSingleUserRoleAssignmentDetailsInfo))]
    [XmlInclude(typeof(ArchSubvendorAssignmentDetailsInfo ))]
    public abstract class ArchDocumentAssignmentInfo
    {
        public UInt16 RoleId;
        public DateTime Deadline;
        
        [System.Runtime.Serialization.OptionalField]
        public Guid? IcrConfigId;


        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// reading, and then fills the public fields from the XML.
        /// </summary>
        public ArchDocumentAssignmentInfo()
        {
        }
        
        public ArchDocumentAssignmentInfo(DocumentAssignmentInfo info)
        {
            RoleId = info.RoleId;
            // SpecifyKind only relabels the value as UTC and does not shift the clock time, so a
            // local deadline of 14:00 is stored as 14:00 marked UTC.
            Deadline = DateTime.SpecifyKind(info.Deadline, DateTimeKind.Utc);
            IcrConfigId = info.IcrConfigId;
        }

        /// <summary>
        /// Each subclass returns its own live type and copies the base fields back along with its
        /// own data.
        /// </summary>
        public abstract DocumentAssignmentInfo ConvertBack();
    }

    /// <summary>
    /// Holds either a group header or a user header in the same ID, Name and Delivered fields, and
    /// nothing records which one it is. The reader has to use the property that matches the
    /// constructor that filled it.
    /// </summary>
    public class ArchHeaderInfo
    {
        public Guid ID;
        public string Name;
        public DateTime? Delivered;


        public ArchHeaderInfo()
        {
        }

        public ArchHeaderInfo(GroupHeaderInfo headerInfo)
        {
            ID = headerInfo.GroupGuid;
            Name = headerInfo.GroupName;
            Delivered = headerInfo.Delivered;
        }

        public ArchHeaderInfo(UserHeaderInfo headerInfo)
        {
            ID = headerInfo.UserGuid;
            Name = headerInfo.UserName;
            Delivered = headerInfo.Delivered;
        }

        /// <summary>
        /// Each read builds a new header from the current fields, so changes made to the returned
        /// object are not written back here.
        /// </summary>
        public GroupHeaderInfo GroupHeaderInfo
        {
            get
            {
                return new GroupHeaderInfo(ID, Name, Delivered);
            }
        }

        public UserHeaderInfo UserHeaderInfo
        {
            get
            {
                return new UserHeaderInfo()
                {
                    UserGuid = ID,
                    UserName = Name,
                    Delivered = Delivered
                };
            }
        }
    }

    public class ArchNoUserAssignmentInfo : ArchDocumentAssignmentInfo
    {
        public ArchNoUserAssignmentInfo()
        {

        }
        
        public ArchNoUserAssignmentInfo(NoUserAssignmentInfo info)
            : base(info)
        {
        }
        
        public override DocumentAssignmentInfo ConvertBack()
        {
            return new NoUserAssignmentInfo()
            {
                RoleId = RoleId,
                Deadline = Deadline,
                IcrConfigId = IcrConfigId
            };
        }
    }

    public class ArchSingleUserRoleAssignmentDetailsInfo : ArchDocumentAssignmentInfo
    {
        public ArchHeaderInfo UserInfo;

        public ArchSingleUserRoleAssignmentDetailsInfo()
        {
        }
        
        public ArchSingleUserRoleAssignmentDetailsInfo(SingleUserRoleAssignmentDetailsInfo info)
            : base(info)
        {
            UserInfo = new ArchHeaderInfo(info.User);
        }
    
        public override DocumentAssignmentInfo ConvertBack()
        {
            return new SingleUserRoleAssignmentDetailsInfo()
            {
                RoleId = RoleId,
                Deadline = Deadline,
                IcrConfigId = IcrConfigId,
                User = UserInfo.UserHeaderInfo
            };
        }
    }

    public class ArchSubvendorAssignmentDetailsInfo : ArchDocumentAssignmentInfo
    {
        public ArchHeaderInfo GroupInfo;

        public ArchSubvendorAssignmentDetailsInfo()
        {
        }

        public ArchSubvendorAssignmentDetailsInfo(SubvendorAssignmentDetailsInfo info)
            : base(info)
        {
            GroupInfo = new ArchHeaderInfo(info.Group);
        }

        public override DocumentAssignmentInfo ConvertBack()
        {
            // Unlike the other subclasses, this one passes role, deadline and group header through
            // the constructor and sets only IcrConfigId afterwards.
            return new SubvendorAssignmentDetailsInfo(RoleId, Deadline, GroupInfo.GroupHeaderInfo)
            {
                IcrConfigId = IcrConfigId
            };
        }
    }

    public class ArchBiddingDocumentAssignmentDetailsInfo : ArchDocumentAssignmentInfo
    {
        public Guid BiddingGuid;
        public string BiddingStatus;
        public DateTime BiddingDeadline;
        public ArchHeaderInfo UserOrGroupInfo;
        public System.Collections.Generic.List<ArchBiddingUser> BiddingUsers;

        public ArchBiddingDocumentAssignmentDetailsInfo()
        {            
        }

        public ArchBiddingDocumentAssignmentDetailsInfo(BiddingDocumentAssignmentDetailsInfo info)
            : base(info)
        {
            BiddingGuid = info.BiddingGuid;
            // The enum is stored as a string and parsed back by the TryDeseralize call in
            // ConvertBack.
            BiddingStatus = EnumFutureCompatibleSerialization.Serialize(info.BiddingStatus);
            BiddingDeadline = DateTime.SpecifyKind(info.BiddingDeadline, DateTimeKind.Utc);            
            UserOrGroupInfo = new ArchHeaderInfo(info.AssignedUser);
            // Select throws ArgumentNullException on a null source, so info.BiddingUsers must be
            // set; each bidder is copied into a new ArchBiddingUser.
            BiddingUsers = info.BiddingUsers.Select(biddingUser => new ArchBiddingUser(biddingUser)).ToList();
        }

        public override DocumentAssignmentInfo ConvertBack()
        {
            BiddingStatus biddingStatusEnumValue;
            // A string that does not parse into a BiddingStatus value stops the whole conversion
            // with an exception instead of falling back to a default.
            if (!EnumFutureCompatibleSerialization.TryDeseralize<BiddingStatus>(BiddingStatus, out biddingStatusEnumValue))
            {
                throw new Exception("Encountered unknown BiddingStatus.");
            }
            
            // BiddingUsers must not be null here, because the Select that converts each bidder
            // back would throw.
            return new BiddingDocumentAssignmentDetailsInfo()
            {
                RoleId = RoleId,
                Deadline = Deadline,
                IcrConfigId = IcrConfigId,
                BiddingGuid = BiddingGuid,
                BiddingStatus = biddingStatusEnumValue,
                BiddingDeadline = BiddingDeadline,
                AssignedUser = UserOrGroupInfo.UserHeaderInfo,
                BiddingUsers = BiddingUsers.Select(biddingUser => biddingUser.ConvertBack()).ToArray()
            };
        }
    }

    public class ArchBiddingUser
    {
        public Guid UserGuid;
        public string Status;

        public ArchBiddingUser()
        {            
        }

        public ArchBiddingUser(BiddingUser biddingUser)
        {
            UserGuid = biddingUser.UserGuid;
            Status = EnumFutureCompatibleSerialization.Serialize(biddingUser.Status);
        }

        public BiddingUser ConvertBack()
        {
            BiddingUserStatus biddingUserStatusEnumValue;
            // As with the bidding status, an unparseable user status aborts the conversion by
            // throwing.
            if (!EnumFutureCompatibleSerialization.TryDeseralize<BiddingUserStatus>(Status, out biddingUserStatusEnumValue))
            {
                throw new Exception("Encountered unknown BiddingUserStatus.");
            }
            return new BiddingUser() {UserGuid = UserGuid, Status = biddingUserStatusEnumValue};
        }
    }

    public class ArchChaotsourcingDocumentAssignmentDetailsInfo : ArchDocumentAssignmentInfo
    {
        public System.Collections.Generic.List<Guid> UserGuids;

        public ArchChaotsourcingDocumentAssignmentDetailsInfo()
        {
        }
        
        public ArchChaotsourcingDocumentAssignmentDetailsInfo(ChaotsourcingDocumentAssignmentDetailsInfo info)
            : base(info)
        {
            // ToList copies the ids into a new list, so later changes to the source array do not
            // alter the archived list.
            UserGuids = info.UserGuids.ToList();
        }

        public override DocumentAssignmentInfo ConvertBack()
        {
            return new ChaotsourcingDocumentAssignmentDetailsInfo()
            {
                RoleId = RoleId,
                Deadline = Deadline,
                IcrConfigId = IcrConfigId,
                UserGuids = UserGuids.ToArray()
            };
        }
    }
}
