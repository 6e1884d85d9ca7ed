/*
 * Extends the engine contracts with a reported maximum degree of parallelism.
 */
using System;

namespace RentaZo.MTInterfaces
{
    public interface IParallelEngine : IEngine2, IEngineCommon, IDisposable
    {
        int MaxDegreeOfParallelism { get; }
    }
}
