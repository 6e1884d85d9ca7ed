/*
 * Holds a JWTStore that callers set, remove or try to read, and exposes a LastUsed time.
 */
using System;

namespace RentaZo.Common.LanguageTerminal
{
    public interface IJWTContainer
    {
        void RemoveToken();

        void SetToken(JWTStore jwtStore);

        bool TryGetToken(out JWTStore jwtStore);

        DateTime LastUsed { get; }
    }
}
