using RentaZo.Common.Interfaces;

namespace RentaZo.Common
{
    /// <summary>
    /// Application whose current project is a RentaZo project.
    /// </summary>
    public interface IRentaZoApp : IApplication
    {
        IRentaZoProject CurrentProject { get; }
    }
}
