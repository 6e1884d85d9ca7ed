namespace System.Runtime.CompilerServices
{
	// Polyfill: lets init-only setters (TMCreateInfo) compile for net48.
	internal static class IsExternalInit
	{
	}
}
