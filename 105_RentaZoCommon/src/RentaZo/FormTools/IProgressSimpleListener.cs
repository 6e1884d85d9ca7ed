namespace RentaZo.FormTools
{
    /// <summary>
    /// What listens to a simple progress (AsyncProcessingBase); no caller reaches it through this interface.
    /// </summary>
    public interface IProgressSimpleListener
    {
    }
}
