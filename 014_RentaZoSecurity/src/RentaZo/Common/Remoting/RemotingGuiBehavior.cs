namespace RentaZo.Common.Remoting
{
    /// <summary>
    /// Controls whether remoting shows UI on errors: always, never, or not for connection errors.
    /// </summary>
    public enum RemotingGuiBehavior
    {
        Normal,
        Default = Normal,

        NoGuiOnError,
        Nose = NoGuiOnError,
        None = NoGuiOnError,

        NoGuiOnConnectError,
        // 209's TBFunctions.UpdateProperties.
        Ignore = NoGuiOnError
    }
}
