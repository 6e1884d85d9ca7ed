using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>A termbase a topic is about.</summary>
    [Serializable]
    public class TermbaseReference : PrimaryRelationReference
    {
        public TermbaseReference(Guid tbGuid)
        {
            TbGuid = tbGuid;
        }

        public Guid TbGuid { get; set; }
    }
}
