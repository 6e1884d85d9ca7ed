/*
 * Contract the module managers use: Initialize after creation, Cleanup at unload.
 */
namespace RentaZo.Framework
{
    public interface IModule
    {
        bool IsActivated {get;}
        void Initialize();
        void Cleanup();
    }
}
