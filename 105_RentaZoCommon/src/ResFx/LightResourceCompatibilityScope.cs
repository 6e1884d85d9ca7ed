/*
 * Sets a per-thread Current scope carrying a target version for the life of a using block; Dispose
 * resets it to null rather than restoring an enclosing scope, so nested scopes leave none active
 * after the inner one ends.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Common.ResFx
{
    public class LightResourceCompatibilityScope : IDisposable
    {
        [ThreadStatic] public static Scope Current = null;

        public LightResourceCompatibilityScope(RentaZoVersion targetVersion)
        {
            Current = new Scope(targetVersion);
        }

        public void Dispose()
        {
            Current = null;
        }

        public class Scope
        {
            public readonly RentaZoVersion TargetVersion;

            public Scope(RentaZoVersion targetVersion)
            {
                this.TargetVersion = targetVersion;
            }
        }
    }
}
