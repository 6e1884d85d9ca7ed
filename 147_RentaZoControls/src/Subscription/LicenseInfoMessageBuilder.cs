/*
 * Picks the single license message to show by checking the valid licenses in a fixed priority
 * order and returning at the first match: an active subscription, a perpetual Professional or
 * Translator license for the running major and minor version, a working CAL, an unexpired ELM
 * license, then an expired subscription. Only the subscription messages carry the expiry date as
 * content, and only the expired one is flagged as an error. When nothing matches, an empty message
 * is returned whose ShowAnyInfo is false.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;

namespace RentaZo.Controls.Subscription
{
    /// <summary>
    /// Build the license info message based on the status of the avaible licenses
    /// </summary>
    public class LicenseInfoMessageBuilder
    {
        /// <summary>
        /// Renders dates as four-digit year, month and day, each followed by a dot.
        /// </summary>
        private const string _dateTimeFormat = "yyyy.MM.dd.";

        
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly RentaZoResourceManager _rentaZoResourceManager;

        /// <summary>
        /// Build a license info message
        /// </summary>
        /// <param name="dateTimeProvider">The Date time provider</param>
        /// <param name="rentaZoResourceManager">The resource manager</param>
        public LicenseInfoMessageBuilder(IDateTimeProvider dateTimeProvider, RentaZoResourceManager rentaZoResourceManager)
        {
            _dateTimeProvider = dateTimeProvider;
            _rentaZoResourceManager = rentaZoResourceManager;
        }


        /// <summary>
        /// Create the license info message based on the status of the license
        /// </summary>
        public LicenseInfoMessage CreateLicenseInfoMessage()
        {
            // Read once so that every expiry check in this call compares against the same instant.
            var todayAtUtc = _dateTimeProvider.GetUtcNow();
            var rentaZoVersion = ActivationHandler.GetMainProductVersion();
            var validLicenses = ActivationHandler.GetValidLicenses();

            // Takes the subscription with the latest expiry, so an older expired subscription
            // cannot hide a newer one; the same license is reused for the expired-subscription
            // message further down.
            var subscriptionLicense = validLicenses
                .Where(l => l.IsSubscription)
                .OrderByDescending(s => s.LicExpiry)
                .FirstOrDefault();
            if (subscriptionLicense != null)
            {
                // Grace days extend the active period: with 5 grace days the subscription still
                // counts as active until 5 days after its expiry, inclusive.
                if (todayAtUtc <= subscriptionLicense.LicExpiry.Value.AddDays(subscriptionLicense.GracePeriodDays))
                {
                    return new LicenseInfoMessage
                    {
                        LicenseInfoContent = subscriptionLicense.LicExpiry?.ToString(_dateTimeFormat),
                        LicenseInfoLabel = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseInfoLabel.Active.Subscription"),
                        LicenseKind = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseKind.Active.Subscription")
                    };
                }
            }

            IEnumerable<LicenseInfo> licences = validLicenses.Where(l => l.IsSubscription == false && !l.IsElm() &&
                (l.LicEdition.EditionType == Edition.EditionTypes.Professional || l.LicEdition.EditionType == Edition.EditionTypes.Translator));
            // Only licenses matching both the major and the minor version of the running product
            // count, and one without a local expiry never expires.
            var perpetualLicense = licences.Any(l => l.LicVersion.Major == rentaZoVersion.Major &&
                l.LicVersion.Minor == rentaZoVersion.Minor &&
                (l.LicExpiryLocal == null || todayAtUtc <= l.LicExpiryLocal));
            if (perpetualLicense)
            {
                return new LicenseInfoMessage
                {
                    LicenseInfoLabel = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseInfoLabel.Active.Perpetual"),
                    LicenseKind = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseKind.Active.Perpetual")
                };
            }

            CALLicenseInfo calInfo = ActivationHandler.GetCALInfo();
            if (calInfo != null && calInfo.LicenseIsOK)
            {
                return new LicenseInfoMessage
                {
                    LicenseInfoLabel = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseInfoLabel.Active.CAL"),
                    LicenseKind = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseKind.Active.CAL")
                };
            }

            // ELM licenses are checked against their server expiry rather than the license expiry.
            if (validLicenses.Any(l => l.IsElm()&& todayAtUtc <= l.LicServerExpiry))
            {
                return new LicenseInfoMessage
                {
                    LicenseInfoLabel = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseInfoLabel.Active.ELM"),
                    LicenseKind = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseKind.Active.ELM")
                };
            }

            // Reaching here with a subscription means it is past its grace period and no other
            // license kind is active.
            if (subscriptionLicense != null)
            {
                return new LicenseInfoMessage
                {
                    LicenseInfoContent = subscriptionLicense.LicExpiry?.ToString(_dateTimeFormat),
                    LicenseInfoLabel = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseInfoLabel.Expired.Subscription"),
                    LicenseKind = _rentaZoResourceManager.GetString("LicensesAndUpdates.LicenseKind.Expired.Subscription"),
                    IsInError = true
                };
            }

            return new LicenseInfoMessage();
        }
    }
}
