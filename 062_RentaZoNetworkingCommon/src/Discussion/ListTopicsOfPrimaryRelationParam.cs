using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of ListTopicsOfPrimaryRelation.</summary>
    [Serializable]
    public class ListTopicsOfPrimaryRelationParam
    {
        // Registered with the protobuf model under these names (167).
        public PrimaryRelationReference RelationRef { get; set; }

    }
}
