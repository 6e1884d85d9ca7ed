namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// Reply of GetUserInfo: the user's groups and the id of the active one.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class UserData
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public UserGroup[] userGroups { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string activeGroup { get; set; }
    }
}
