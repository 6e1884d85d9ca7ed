using RentaZo.DocConverterFramework.Sdk;
using System;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// This scope only tracks whether it has been disposed. The ongoing flag stays true and is
    /// never cleared by the code shown.
    /// </summary>
    internal class KeyOptionChangeScope : IDisposable
    {
        private bool disposedValue;
        private bool isKeyOptionChangeOngoing = true;

        public bool IsKeyOptionChangeOngoing { get => isKeyOptionChangeOngoing; }

        // To detect redundant calls
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
