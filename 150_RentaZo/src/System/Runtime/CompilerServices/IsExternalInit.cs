namespace System.Runtime.CompilerServices;

/// <summary>
/// Local definition so init-only setters compile on .NET Framework.
/// </summary>
internal static class IsExternalInit;
