using System;

namespace RentaZo.EngineWrapper
{
    /// <summary>
    /// Disposes the object it holds when it is disposed: what the C++/CLI wrapper's scoped pointer did (an activity scope held
    /// for the length of a call). Internal: the termbase wrapper (180) has its own.
    /// </summary>
    internal sealed class using_ptr<TType> : IDisposable where TType : IDisposable
    {
        private readonly TType m_Obj;

        public using_ptr(TType obj)
        {
            m_Obj = obj;
        }

        public void Dispose() => m_Obj?.Dispose();
    }
}
