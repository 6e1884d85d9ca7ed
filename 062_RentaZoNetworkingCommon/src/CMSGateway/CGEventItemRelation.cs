using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>
    /// The item (a CGRelatedItemTypes code and its name) a content-gateway event relates to.
    /// </summary>
    [Serializable]
    public class CGEventItemRelation
    {
        public byte ItemType;
        public string ItemName;
    }
}
