// Stand-in for the Office shared type library (Microsoft.Office.Core): enum MsoFeatureInstall.
namespace Microsoft.Office.Core
{
    /// <summary>The callers only cast to and from it by number; members are added as callers name them.</summary>
    public enum MsoFeatureInstall
    {
    }
}
