/*
 * Checks in the background whether a newer product version exists and classifies what upgrade is
 * offered. One shared instance is created the first time Instance is read. CheckUpgrades stops
 * unless a serial is stored, the deployment is single-user and the strongest licence is not Elm.
 * It then fetches upgrade info on a task, and the continuation sets the version properties and
 * UpgradeAvailable. SkipNewVersion records the current version trio. The continuation clears that
 * record whenever a later check finds different versions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Common.Application;

namespace RentaZo.Project.LogicAndData
{
    public class UpgradeManager
    {
        public static readonly string AutodownloadsUrl = "https://vendor.example/autodownloads";
        public static readonly string GetUpgradeUrl = "https://vendor.example/getupgrade";
        private static UpgradeManager instance;
        public static UpgradeManager Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new UpgradeManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// True only when the licence matching the strongest RentaZo edition returns true from
        /// IsElm; no valid licences or no edition gives false.
        /// </summary>
        private static bool isElm()
        {
            var licInfos = ActivationHandler.GetValidLicenses();

            if (licInfos == null)
            {
                return false;
            }
         
            var strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZo));

            if (strongestEdition == null)
            {
                return false;
            }

            // The licence used is the first RentaZo licence whose edition type equals the
            // strongest edition's type. If none matches, the result is false.
            var licInfo = licInfos.FirstOrDefault((l) => l.LicProduct.ProductType == Product.ProductTypes.RentaZo && l.LicEdition.EditionType == strongestEdition.EditionType);

            if (licInfo != null && licInfo.IsElm())
            {
                return true;
            }

            return false;
        }

        public void CheckUpgrades()
        {
            if (!ActivationHandler.IsSerialStored())
            {
                return;
            }

            if (DeploymentMode.MultiUserDeploymentMode != MultiUserDeploymentModes.None)
            {
                return;
            }

            if (isElm())
            {
                return;
            }

            TaskFactory<string> taskFactory = Task<string>.Factory;
            // The request runs on a thread-pool task, so CheckUpgrades returns at once. The
            // properties are set later by the continuation, on another thread.
            Task<string> task = taskFactory.StartNew(() => getUpgradeInfo());
            // The continuation runs whether the task succeeds, fails or is cancelled;
            // getUpgradeInfoCompleted sorts these out.
            task.ContinueWith((t) => getUpgradeInfoCompleted(t));
        }

        public RentaZoVersion NewestVersion { get; private set; }
        public string NewestVersionName { get; private set; }
        public RentaZoVersion EligibleVersion { get; private set; }
        public string EligibleVersionName { get; private set; }

        public bool IsUpgradeAvailable { get { return UpgradeAvailable != AvailableUpgrade.None; } }
        public AvailableUpgrade UpgradeAvailable { get; private set; }

        private string getUpgradeInfo()
        {
            // Each web request is written to the verbose log only when the log is initialized.
            return UpgradeHelper.GetUpgradeInfo(DefaultUrls.DefaultUpgradeUrl, ActivationHandler.GetLocalData(), 
                (r) => 
                {
                    if (Log.IsInitialized)
                    {
                        Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(r));
                    }
                });
        }
        private void getUpgradeInfoCompleted(Task<string> task)
        {
            // Reset first, so cancel, failure, an empty reply or an unreadable reply all leave no
            // upgrade available. The four version properties keep their earlier values in those
            // cases.
            UpgradeAvailable = AvailableUpgrade.None;
            if (task.IsCanceled)
            {
                return;
            }
            if (task.IsFaulted)
            {
                if (Log.IsInitialized)
                {
                    Log.WriteWarning(task.Exception.Message);
                }
                return;
            }
            if (string.IsNullOrEmpty(task.Result))
            {
                return;
            }
            var thisVer = ActivationHandler.GetMainProductVersion();

            var res = UpgradeHelper.GetUpgradeVersionInfo(task.Result);

            if (res != null)
            {
                NewestVersion = res.NewestVersion;
                NewestVersionName = res.NewestVersionName;
                EligibleVersion = res.EligibleVersion;
                EligibleVersionName = res.EligibleVersionName;
            }
            else
            {
                return;
            }

            // Examples: with current 5.0, newest 5.2 and eligible 5.0, the newest is past what the
            // licence allows, giving NotEligibleNewestVersion. With current 4.0 and the same
            // others, 5.0 is still an upgrade, giving EligibleNewerVersion. With newest and
            // eligible both 5.2, the result is EligibleNewestVersion.
            if (NewestVersion.IsVersionEqualOrLess(thisVer))
            {
                UpgradeAvailable = AvailableUpgrade.None;
            }
            else if (NewestVersion.IsVersionGreaterThan(EligibleVersion))
            {
                if (EligibleVersion.IsVersionEqualOrLess(thisVer))
                {
                    UpgradeAvailable = AvailableUpgrade.NotEligibleNewestVersion;
                }
                else
                {
                    UpgradeAvailable = AvailableUpgrade.EligibleNewerVersion;
                }
            }
            else
            {
                UpgradeAvailable = AvailableUpgrade.EligibleNewestVersion;
            }

            AutoUpdateSettings settings = AutoUpdateSettings.ReadFromFile();
            // A stored skip holds only for the exact trio of newest, eligible and current
            // versions, compared without build numbers. If any one differs, the skip flag is
            // cleared and saved, so the warning returns. A change in build number alone keeps the
            // skip.
            if (IsUpgradeAvailable && settings.SkipUpgradeWarning && !string.IsNullOrEmpty(settings.SkippedNewVersion) && !string.IsNullOrEmpty(settings.SkippedEligibleVersion) && !string.IsNullOrEmpty(settings.SkippedCurrentVersion))
            {
                if (NewestVersion.ToStringNoBuild() != settings.SkippedNewVersion || EligibleVersion.ToStringNoBuild() != settings.SkippedEligibleVersion || thisVer.ToStringNoBuild() != settings.SkippedCurrentVersion)
                {
                    settings.SkipUpgradeWarning = false;
                    AutoUpdateSettings.SaveToFile(settings);
                }
            }
        }

        public void SkipNewVersion()
        {
            // With nothing on offer there is no version to skip, so the settings file is left
            // alone.
            if (!IsUpgradeAvailable)
            {
                return;
            }

            AutoUpdateSettings settings = AutoUpdateSettings.ReadFromFile();
            var thisVer = ActivationHandler.GetMainProductVersion();

            // These three strings are what the next check compares against. They use the same
            // no-build form so that the comparison there can match.
            settings.SkippedNewVersion = NewestVersion.ToStringNoBuild();
            settings.SkippedEligibleVersion = EligibleVersion.ToStringNoBuild();
            settings.SkippedCurrentVersion = thisVer.ToStringNoBuild();
            settings.SkipUpgradeWarning = true;

            AutoUpdateSettings.SaveToFile(settings);
        }
    }
}
