/*
 * Describes one place a topic can belong to, either a generic forum or a primary relation as given
 * by Type. It also carries the source and target language codes that place offers.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class GenericForumOrPrimaryRelation
    {
        [DataMember]
        public ForumType Type { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public Guid Guid { get; private set; }

        /// <summary>
        /// Both language arrays are stored by reference, not copied. A caller that later changes
        /// the array also changes this object's data.
        /// </summary>
        [DataMember]
        public string[] SourceLangs { get; private set; }

        [DataMember]
        public string[] TargetLangs { get; private set; }

        public GenericForumOrPrimaryRelation(ForumType type, string name, Guid guid, string[] sourceLangs, string[] targetLangs)
        {
            this.Type = type;
            this.Name = name;
            this.Guid = guid;
            this.SourceLangs = sourceLangs;
            this.TargetLangs = targetLangs;
        }
    }
}
