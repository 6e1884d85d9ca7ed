using System;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Common
{
    /// <summary>
    /// The program-wide service provider: the program builds it once at start-up from its service
    /// collection; until then ServiceProvider is null.
    /// </summary>
    public class MSDependencyContainer
    {
        public static MSDependencyContainer Instance { get; } = new MSDependencyContainer();

        public IServiceProvider ServiceProvider { get; private set; }

        public void BuildContainer(IServiceCollection services)
        {
            ServiceProvider = services.BuildServiceProvider();
        }
    }
}
