using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>Parameters of ListTopicsOfPrimaryRelation.</summary>
    [Serializable]
    public class ListTopicsOfPrimaryRelationParam
    {
    }
}
