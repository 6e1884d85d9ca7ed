// Missing from the first commit (no part holds it): written from its caller, AppInitializer (214), which registers
// known types on it; the server's termbase contracts taken together.
namespace RentaZo.Termbase.Common
{
    public interface IServerTermbaseManagerAll : IServerTermbaseManager, IServerTermbaseDirectEditManager, IServerTermbaseImportManager
    {
    }
}
