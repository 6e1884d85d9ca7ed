// Stand-in for ModernWpfUI's TypedEventHandler (not served by any registry).
namespace ModernWpf
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
