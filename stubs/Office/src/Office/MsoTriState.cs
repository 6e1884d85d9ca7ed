// Stand-in for the Office shared type library (Office interop): enum MsoTriState.
namespace Office
{
    /// <summary>The callers only cast to and from it by number; members are added as callers name them.</summary>
    public enum MsoTriState
    {
    }
}
