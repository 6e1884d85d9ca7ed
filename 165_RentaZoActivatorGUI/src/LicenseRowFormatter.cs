/*
 * Turns one license record into the ordered cell texts of a license-list table row. BuildRow fills
 * a column-keyed dictionary through the private Build helpers and adds the expiry cell only when
 * the caller asks for it. Client rows also get server-expiry and URL cells. It then picks one of
 * four LicenseListSchema arrays from the two flags and projects the dictionary onto it. Texts come
 * from the injected string lookup and the current time from the injected clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;

namespace RentaZo.ActivatorGUI
{
    /// <summary>
    /// Pure-logic formatter for the license-list table rows. Owns the
    /// column-projection step: each row is built as values keyed by column
    /// and then projected through the schema of the list being shown.
    ///
    /// GUI-only translation (Edition*, Expiry*, ProductName*) is looked up
    /// through the injected getString delegate.
    /// </summary>
    public sealed class LicenseRowFormatter
    {
        private readonly Func<string, string> _getString;
        private readonly IClock _clock;
        /// <summary>
        /// Predicate that decides whether a client row's server-expiry and URL cells are filled;
        /// for any license it rejects, both cells are blank.
        /// </summary>
        private readonly Func<LicenseInfo, bool> _isElm;

        public LicenseRowFormatter(Func<string, string> getString, IClock clock, Func<LicenseInfo, bool> isElm)
        {
            // All three dependencies are required, so a null one fails here at construction rather
            // than at the first row build.
            _getString = getString ?? throw new ArgumentNullException(nameof(getString));
            _clock = clock ?? throw new ArgumentNullException(nameof(clock));
            _isElm = isElm ?? throw new ArgumentNullException(nameof(isElm));
        }

        private bool IsElm(LicenseInfo lic) => _isElm(lic);


        /// <summary>
        /// Builds the cell texts for one license, ordered by the schema
        /// of the server or client list.
        /// </summary>
        public string[] BuildRow(LicenseInfo lic, bool valid, bool showExpiry, bool serverList)
        {
            // Cells shared by server and client lists; a null description becomes an empty string,
            // so it shows as a blank cell.
            var values = new Dictionary<LicenseColumnKey, string>
            {
                [LicenseColumnKey.Product] = BuildProductName(lic),
                [LicenseColumnKey.Version] = lic.LicVersion.ToStringNoBuild(),
                [LicenseColumnKey.Edition] = ELMFunctions.EditionToString(lic.LicEdition),
                [LicenseColumnKey.Validity] = BuildValidityText(lic, valid),
                [LicenseColumnKey.Description] = lic.LicDescription ?? string.Empty,
                [LicenseColumnKey.LicensedProduct] = BuildLicensedProductText(lic)
            };

            if (showExpiry)
            {
                values[LicenseColumnKey.Expiry] = BuildExpiryText(lic);
            }

            if (serverList)
            {
                // Server rows return here, so their ServerExpiry and ELMUrl cells are never
                // computed.
                LicenseColumnKey[] schema = showExpiry ? LicenseListSchema.ServerWithExpiry : LicenseListSchema.ServerWithoutExpiry;
                return Project(schema, values);
            }

            values[LicenseColumnKey.ServerExpiry] = BuildServerExpiryText(lic);
            values[LicenseColumnKey.ELMUrl] = BuildELMUrl(lic);
            LicenseColumnKey[] clientSchema = showExpiry ? LicenseListSchema.ClientWithExpiry : LicenseListSchema.ClientWithoutExpiry;
            return Project(clientSchema, values);
        }

        private static string[] Project(IReadOnlyList<LicenseColumnKey> schema, IDictionary<LicenseColumnKey, string> values)
        {
            // A schema key with no entry, or with a null value, yields an empty cell, so the array
            // length always equals the schema length and columns never shift.
            return schema.Select(key => values.TryGetValue(key, out string v) ? v ?? string.Empty : string.Empty).ToArray();
        }

        private string BuildProductName(LicenseInfo lic)
        {
            string baseName = _getString(lic.LicProduct.ProductTypeNameKey());
            // For example, a pool size of 5 and a base name "X" give "5 x X"; a pool size of zero
            // or less shows the plain name.
            return lic.ELMPoolSize > 0 ? $"{lic.ELMPoolSize} x {baseName}" : baseName;
        }

        private string BuildValidityText(LicenseInfo lic, bool valid)
        {
            if (!valid)
            {
                return _getString("Project.ActivationForm.EditionInvalid");
            }

            DateTime now = _clock.UtcNow;
            // A license with no expiry counts as valid; one whose expiry equals the current
            // instant already counts as expired, because the comparison is strict. A false valid
            // flag overrides both cases.
            return !lic.LicExpiry.HasValue || lic.LicExpiry.Value > now
                ? _getString("Project.ActivationForm.EditionValid")
                : _getString("Project.ActivationForm.EditionExpired");
        }

        private string BuildExpiryText(LicenseInfo lic)
        {
            // Whether an expiry exists is checked on LicExpiry, but the shown text is formatted
            // from LicExpiryLocal.
            return lic.LicExpiry.HasValue
                ? ELMClientFunctions.FormatExpiry(lic.LicExpiryLocal.Value)
                : _getString("Project.ActivationForm.ExpiryNever");
        }

        private string BuildLicensedProductText(LicenseInfo lic)
        {
            // Without a pool the cell stays blank, even if the ELM fields are set.
            if (lic.ELMPoolSize == 0)
            {
                return string.Empty;
            }

            // A license can have an ELM pool > 0 with empty ELM fields.
            if (lic.ELMProduct == null || lic.ELMVersion == null || lic.ELMEdition == null)
            {
                return string.Empty;
            }

            string elmList = ELMFunctions.GetELMProdString(lic.ELMProduct, lic.ELMVersion, lic.ELMEdition);
            return $"{lic.ELMPoolSize} x {elmList}";
        }

        private string BuildServerExpiryText(LicenseInfo lic)
        {
            if (!IsElm(lic))
            {
                return string.Empty;
            }

            // A server expiry that is missing or has zero ticks (DateTime.MinValue) is shown as
            // never expiring.
            return lic.LicServerExpiry.HasValue && lic.LicServerExpiry.Value.Ticks != 0
                ? ELMClientFunctions.FormatExpiry(lic.LicServerExpiryLocal.Value)
                : _getString("Project.ActivationForm.ExpiryNever");
        }

        private string BuildELMUrl(LicenseInfo lic)
        {
            // A null URL becomes an empty string, so the cell is blank rather than null.
            return IsElm(lic) ? (lic.ELMUrl ?? string.Empty) : string.Empty;
        }
    }
}
