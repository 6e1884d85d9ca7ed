namespace RentaZo
{
    /// <summary>
    /// The IME mode a new edit box starts in (IMEStateHelper.GetCurrentIMEContext): native input on, or alphanumeric.
    /// </summary>
    public class ImeContext
    {
        public ImeContext(bool isNative)
        {
            IsNative = isNative;
        }

        public bool IsNative { get; }
    }
}
