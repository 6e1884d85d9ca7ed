/*  
    TBProjectInfo
    
    Contains meta information for a single TB.
*/

using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;
using RentaZo.Languages;

namespace RentaZo.Termbase.Common
{
    public partial class TBProjectInfo : ResourceProjectInfo
    {
        public const int NotInProjectRankTEX = 1000;
        public const int NotInProjectRankLocal = 1001;
        public const int NotInProjectRankRemote = 1002;
        public const int NoRankInAllLanguagesMode = -1;

        public string Username;
        public string PasswordHash;
        public bool IsPrimary;

        /// <summary>
        /// OptionalField lets formatter-based deserialization accept data written without
        /// TargetLanguage; in that case the field stays null.
        /// </summary>
        [OptionalField]
        public string TargetLanguage;
        public int Rank;
        public bool ExcludeFromQA;

        private TBGlobalInfo tbGlobalInfo = null;
        private TBSettings tbSettings = null;


        public TBGlobalInfo GlobalInfo
        {
            get { return tbGlobalInfo; }
            set { tbGlobalInfo = value; }
        }

        /// <summary>
        /// Returns the same object as GlobalInfo, typed as the base GlobalInfo. XmlIgnore keeps it
        /// from being written to XML a second time.
        /// </summary>
        [XmlIgnore]
        public override RentaZo.Common.ResFx.GlobalInfo GenericGlobalInfo
        {
            get { return tbGlobalInfo; }
        }


        public TBSettings TBSettings
        {
            get { return tbSettings; }
            set { tbSettings = value; }
        }

        /// <summary>
        /// Guid.Empty until set. CreateNewBasedOnGlobalInfo does not set it, so new project infos
        /// start with the empty guid.
        /// </summary>
        private Guid filterGuid = Guid.Empty;

        public Guid FilterGuid
        {
            get { return filterGuid; }
            set { filterGuid = value; }
        }


        public TBProjectInfo()
        {
        }


        /// <summary>
        /// The global info is cloned, so the caller's object and the new project info do not share
        /// it; tbGlobalInfo must not be null. TBSettings stays null and FilterGuid stays empty.
        /// Example: passing only the four required arguments gives Rank 0, IsPrimary false and
        /// ExcludeFromQA false.
        /// </summary>
        public static TBProjectInfo CreateNewBasedOnGlobalInfo( string username, string passwordHash,
            TBGlobalInfo tbGlobalInfo, string targetLanguage, int tbRank = 0, bool isPrimary = false, 
            bool excludeFromQA = false )
        {
            TBProjectInfo newTBProjectInfo = new TBProjectInfo();
                newTBProjectInfo.Username = username;
                newTBProjectInfo.PasswordHash = passwordHash;
                newTBProjectInfo.GlobalInfo = tbGlobalInfo.Clone();
                newTBProjectInfo.Rank = tbRank;
                newTBProjectInfo.IsPrimary = isPrimary;
                newTBProjectInfo.TargetLanguage = targetLanguage;
                newTBProjectInfo.ExcludeFromQA = excludeFromQA;
            return newTBProjectInfo;
        }

        /// <summary>
        /// Global info and settings are cloned when present, so the copy can be edited alone. The
        /// other members are assigned directly, and null global info or settings stay null in the
        /// copy.
        /// </summary>
        public TBProjectInfo Clone()
        {
            TBProjectInfo theClone = new TBProjectInfo();
            theClone.IsPrimary = this.IsPrimary;
            theClone.Rank = this.Rank;
            theClone.PasswordHash = this.PasswordHash;

            if (tbGlobalInfo != null)
                theClone.tbGlobalInfo = tbGlobalInfo.Clone();
            if (this.tbSettings != null)
                theClone.tbSettings = this.tbSettings.Clone();

            theClone.FilterGuid = this.FilterGuid;
            theClone.Username = this.Username;
            theClone.permission = this.permission;
            theClone.TargetLanguage = this.TargetLanguage;
            theClone.ExcludeFromQA = this.ExcludeFromQA;

            return theClone;
        }

        /// <summary>
        /// Reads Name, Type and Guid from GlobalInfo, so GlobalInfo must be set.
        /// </summary>
        public string GetShortDescription()
        {
            string shortDescription = string.Format("Name: {0}, Type: {1}, Guid: {2}",
                this.GlobalInfo.Name, this.GlobalInfo.Type.ToString(), this.GlobalInfo.Guid.ToString());
            return shortDescription;
        }

        /// <summary>
        /// The foreach casts each element to TBProjectInfo, so any other item type throws
        /// InvalidCastException. Every entry starts with CRLF and three spaces, and an empty
        /// sequence gives an empty string. Example: two infos give "\r\n   Name: A, …\r\n   Name:
        /// B, …".
        /// </summary>
        public static string GetShortDescription( IEnumerable tmInfos )
        {
            StringBuilder builder = new StringBuilder();
            foreach (TBProjectInfo tmInfo in tmInfos)
            {
                builder.Append("\r\n   ");
                builder.Append(tmInfo.GetShortDescription());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Taken from the global info rather than stored here, so it follows any replacement of
        /// GlobalInfo and requires GlobalInfo to be set.
        /// </summary>
        public override Guid Guid
        {
            get { return tbGlobalInfo.Guid; }
        }   
    }
}
