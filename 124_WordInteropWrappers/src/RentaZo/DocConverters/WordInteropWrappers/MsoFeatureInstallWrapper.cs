/*
 * Feature-install settings, numbered so a plain cast maps them onto Office's enum.
 */
namespace RentaZo.DocConverters.WordInteropWrappers;

public enum MsoFeatureInstallWrapper
{
    msoFeatureInstallNone = 0,
    msoFeatureInstallOnDemand = 1,
    msoFeatureInstallOnDemandWithUI = 2
}
