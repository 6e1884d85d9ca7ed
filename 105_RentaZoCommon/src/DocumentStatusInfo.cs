namespace RentaZo.Common
{
    /// <summary>
    /// What the current user may do with the document a segment status belongs to.
    /// </summary>
    public class DocumentStatusInfo
    {
        public bool DocumentIsReadonly;
        public bool UserIsProofreader;

        public DocumentStatusInfo Clone()
        {
            return (DocumentStatusInfo)MemberwiseClone();
        }
    }
}
